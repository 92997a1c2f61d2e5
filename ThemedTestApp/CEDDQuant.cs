using System;

namespace ThemedTestApp
{
    /// <summary>
    /// Maps each of 144 CEDD bins to an index 0..7: the nearest entry of the table for its group
    /// of 24 bins. The groups use the tables of the first six FCTH groups.
    /// </summary>
    class CEDDQuant
    {
        public double[] Apply(double[] CEDDHistogram)
        {
            // FCTHQuant reads 192 bins. The 48 padding bins are quantized too and then dropped.
            double[] Padded = new double[192];
            Array.Copy(CEDDHistogram, Padded, 144);
            double[] result = new double[144];
            Array.Copy(new FCTHQuant().Apply(Padded), result, 144);
            return result;
        }
    }
}
