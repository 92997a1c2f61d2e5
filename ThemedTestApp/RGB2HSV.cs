using System;

namespace ThemedTestApp
{
    /// <summary>
    /// Converts an RGB colour to hue 0..359 degrees, saturation 0..255 and value 0..255. Greys
    /// have no hue, so they get hue 0 and saturation 0.
    /// </summary>
    class RGB2HSV
    {
        public int[] ApplyFilter(int R, int G, int B)
        {
            int Max = Math.Max(R, Math.Max(G, B));
            int Min = Math.Min(R, Math.Min(G, B));
            int[] Results = new int[3];
            Results[2] = Max;
            if (Max == Min) return Results;

            Results[1] = (Max - Min) * 255 / Max;
            // Hue is measured from the strongest channel: red at 0, green at 120 and blue at 240,
            // moved toward the next channel by its share of the spread. Pure yellow gives 60.
            double Hue;
            if (Max == R) Hue = 60.0 * (G - B) / (Max - Min);
            else if (Max == G) Hue = 120 + 60.0 * (B - R) / (Max - Min);
            else Hue = 240 + 60.0 * (R - G) / (Max - Min);
            if (Hue < 0) Hue += 360;
            Results[0] = (int)Hue % 360;
            return Results;
        }
    }
}
