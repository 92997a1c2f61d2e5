using System;

namespace ThemedTestApp
{
    /// <summary>
    /// Fuzzy colour linking of an HSV colour (hue 0..359, saturation and value 0..255) into 10
    /// bins: black, grey, white, red, orange, yellow, green, cyan, blue and magenta.
    /// </summary>
    class Fuzzy10Bin
    {
        // Each colour's hue membership is a triangle from its left foot through its peak to its
        // right foot. Neighbouring triangles cross at one half, so the hue memberships sum to 1.
        private static double[] HueLeft = { -60, 0, 30, 60, 120, 180, 240 };
        private static double[] HuePeak = { 0, 30, 60, 120, 180, 240, 300 };
        private static double[] HueRight = { 30, 60, 120, 180, 240, 300, 360 };

        /// <summary>
        /// When true, every call adds to the bins of the calls before it. When false, each call
        /// starts from zeros.
        /// </summary>
        private bool KeepPreviuesValues;
        private double[] Histogram = new double[10];

        public Fuzzy10Bin(bool KeepPreviuesValues)
        {
            this.KeepPreviuesValues = KeepPreviuesValues;
        }

        /// <summary>
        /// Method 2 spreads the colour over the bins by membership, adding 1 in all. Any other
        /// value adds 1 to the bin of the highest membership.
        /// </summary>
        public double[] ApplyFilter(double Hue, double Saturation, double Value, int Method)
        {
            double[] Membership = new double[10];
            // Dark colours are black whatever their hue: fully up to value 40, not at all from 80.
            double Black = Ramp(80 - Value, 40);
            // The chromatic share of the rest: none up to saturation 40, all of it from 80.
            double Colour = (1 - Black) * Ramp(Saturation - 40, 40);
            double Achromatic = 1 - Black - Colour;
            Membership[0] = Black;
            Membership[2] = Achromatic * Ramp(Value - 150, 80);
            Membership[1] = Achromatic - Membership[2];
            for (int i = 0; i < 7; i++)
            {
                // Red also takes the hues just below 360, so 350 counts mostly as red.
                double Share = Math.Max(Triangle(Hue, i), Triangle(Hue - 360, i));
                Membership[3 + i] = Colour * Share;
            }
            if (!KeepPreviuesValues) Histogram = new double[10];
            AddToBins(Histogram, Membership, Method);
            return Histogram;
        }

        private static double Triangle(double Hue, int i)
        {
            if (Hue <= HueLeft[i] || Hue >= HueRight[i]) return 0;
            if (Hue <= HuePeak[i]) return (Hue - HueLeft[i]) / (HuePeak[i] - HueLeft[i]);
            return (HueRight[i] - Hue) / (HueRight[i] - HuePeak[i]);
        }

        /// <summary>
        /// X / Width clamped to 0..1.
        /// </summary>
        internal static double Ramp(double X, double Width)
        {
            return Math.Min(1, Math.Max(0, X / Width));
        }

        internal static void AddToBins(double[] Histogram, double[] Membership, int Method)
        {
            int Strongest = 0;
            for (int i = 0; i < Membership.Length; i++)
            {
                if (Method == 2) Histogram[i] += Membership[i];
                if (Membership[i] > Membership[Strongest]) Strongest = i;
            }
            if (Method != 2) Histogram[Strongest] += 1;
        }
    }
}
