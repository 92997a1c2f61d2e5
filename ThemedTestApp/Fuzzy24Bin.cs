namespace ThemedTestApp
{
    /// <summary>
    /// Splits the 10 bins of Fuzzy10Bin into 24: black, grey and white, then each of red, orange,
    /// yellow, green, cyan, blue and magenta as dark, normal and light.
    /// </summary>
    class Fuzzy24Bin
    {
        /// <summary>
        /// When true, every call adds to the bins of the calls before it. When false, each call
        /// starts from zeros.
        /// </summary>
        private bool KeepPreviuesValues;
        private double[] Histogram = new double[24];

        public Fuzzy24Bin(bool KeepPreviuesValues)
        {
            this.KeepPreviuesValues = KeepPreviuesValues;
        }

        /// <summary>
        /// ColorValues holds the 10 bins of the same colour. Method 2 spreads the colour over the
        /// bins by membership; any other value adds 1 to the bin of the highest membership.
        /// </summary>
        public double[] ApplyFilter(double Hue, double Saturation, double Value, double[] ColorValues, int Method)
        {
            double[] Membership = new double[24];
            // Dark fully up to value 100 and not at all from 160. Of the rest, light (pale) fully
            // up to saturation 80 and not at all from 140, and normal otherwise.
            double Dark = Fuzzy10Bin.Ramp(160 - Value, 60);
            double Light = (1 - Dark) * Fuzzy10Bin.Ramp(140 - Saturation, 60);
            double Normal = 1 - Dark - Light;
            for (int i = 0; i < 3; i++)
            {
                Membership[i] = ColorValues[i];
            }
            for (int i = 0; i < 7; i++)
            {
                Membership[3 + 3 * i] = ColorValues[3 + i] * Dark;
                Membership[4 + 3 * i] = ColorValues[3 + i] * Normal;
                Membership[5 + 3 * i] = ColorValues[3 + i] * Light;
            }
            if (!KeepPreviuesValues) Histogram = new double[24];
            Fuzzy10Bin.AddToBins(Histogram, Membership, Method);
            return Histogram;
        }
    }
}
