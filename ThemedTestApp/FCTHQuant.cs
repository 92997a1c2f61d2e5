/*
 * Turns a histogram of real values into 3-bit codes by replacing each of the first 192 bins with
 * the index 0..7 of the nearest of eight reference levels. The bins are handled in eight
 * consecutive groups of 24, and each group is compared against its own table. The tables hold
 * levels scaled by a million, so every level is divided by 1,000,000 before the comparison. The
 * returned array has the same length as the input, and any bins past 192 stay 0.
 */
using System;

namespace ThemedTestApp
{
    class FCTHQuant
    {
        /// <summary>
        /// Levels for bins 0..23. Divided by a million they run from about 0.00013 to 0.224. This
        /// table is static, while the other seven belong to each instance.
        /// </summary>
        private static double[] QuantTable = { 130.0887781556944,
            9317.31301788632, 22434.355689233365, 43120.54860272206,
            83168.64016590505, 101430.52589975641, 174840.65838706805,
            224480.41479670047 };

        /// <summary>
        /// Levels for bins 24..47. They differ from QuantTable only in the sixth entry.
        /// </summary>
        private double[] QuantTable2 = { 130.0887781556944,
            9317.31301788632, 22434.355689233365, 43120.54860272206,
            83168.64016590505, 151430.5258997564, 174840.65838706805,
            224480.41479670047 };

        /// <summary>
        /// Levels for bins 48..71. QuantTable4, 5 and 6 hold the same eight values and serve bins
        /// 72..143.
        /// </summary>
        private double[] QuantTable3 = { 239.769468748322, 17321.70431233569,
        39113.643180734696, 69333.51209387438, 79122.46400035513, 90980.3325940354,
        161795.93301552488, 184729.98648386425 };

        private double[] QuantTable4 = { 239.769468748322, 17321.70431233569,
        39113.643180734696, 69333.51209387438, 79122.46400035513, 90980.3325940354,
        161795.93301552488, 184729.98648386425 };

        private double[] QuantTable5 = { 239.769468748322, 17321.70431233569,
        39113.643180734696, 69333.51209387438, 79122.46400035513, 90980.3325940354,
        161795.93301552488, 184729.98648386425 };

        private double[] QuantTable6 = { 239.769468748322, 17321.70431233569,
        39113.643180734696, 69333.51209387438, 79122.46400035513, 90980.3325940354,
        161795.93301552488, 184729.98648386425 };

        /// <summary>
        /// Levels for bins 144..167. QuantTable8 repeats these values for bins 168..191.
        /// </summary>
        private double[] QuantTable7 = { 180.19686541079636, 23730.024499150866,
        41457.152912541605, 53918.55437576842, 69122.46400035513, 81980.3325940354,
        91795.93301552488, 124729.98648386425 };

        private double[] QuantTable8 = { 180.19686541079636, 23730.024499150866,
        41457.152912541605, 53918.55437576842, 69122.46400035513, 81980.3325940354,
        91795.93301552488, 124729.98648386425 };

        /// <summary>
        /// The input needs at least 192 entries, or the loops index past its end. Each group
        /// repeats the same nearest-level search, changing only the table.
        /// </summary>
        public double[] Apply(double[] Local_Edge_Histogram)
        {

            double[] result = new double[Local_Edge_Histogram.Length];
            double[] temp = new double[8];
            // min starts at 1, so a level is taken only when its distance is below 1. If all eight
            // distances are 1 or more, the bin keeps code 0.
            double min = 1;
            for (int i = 0; i < 24; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    // Example for a bin of 0.05: the scaled levels are about 0.00013, 0.0093,
                    // 0.0224, 0.0431, 0.0832 and so on. The distances are 0.0499, 0.0407, 0.0276,
                    // 0.0069, 0.0332 and so on, so the bin becomes 3.
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable[j] / 1000000);
                }
                // Reset for every bin so that the previous bin's best distance does not carry
                // over.
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    // The test is strict, so when two levels are equally close the lower index
                    // wins.
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 24; i < 48; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable2[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }
            for (int i = 48; i < 72; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable3[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 72; i < 96; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable4[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 96; i < 120; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable5[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 120; i < 144; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable6[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 144; i < 168; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable7[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }

            for (int i = 168; i < 192; i++) // Last 24 FCTH Histogram
            {
                result[i] = 0;
                for (int j = 0; j < 8; j++)
                {
                    temp[j] = Math.Abs(Local_Edge_Histogram[i] - QuantTable8[j] / 1000000);
                }
                min = 1;
                for (int j = 0; j < 8; j++)
                {
                    if (temp[j] < min)
                    {
                        min = temp[j];
                        result[i] = j;
                    }
                }
            }
            // Codes are stored as doubles 0..7 in the same positions as the values they replace.
            return result;
        }
    }
}
