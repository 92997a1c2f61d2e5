/*
 * Filters a colour image by replacing each channel of every pixel with the k-th largest value
 * among the Power * Power slots of its window, where k is Combinations. It finds that value by
 * brute force. The CalcCombinationsFor method for k lists every k-element subset of the slots,
 * each subset is reduced to its minimum, and the largest of those minima is kept. 8bpp sources are
 * first turned into 24bpp with AForge's GrayscaleToRGB, so all work is on three-byte pixels.
 * PossibleCombinations sizes the subset arrays once per call, and they are reused for every pixel.
 */
namespace ThemedTestApp
{
    using AForge.Imaging;
    using AForge.Imaging.Filters;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class COSFilterEntire : Cfilter
    {
        /// <summary>
        /// Window side length; the window has Power * Power slots, for example 9 when Power is 3.
        /// </summary>
        private int Power;
        /// <summary>
        /// Subset size k. Only values from 2 to 8 select a branch in Apply; for any other value
        /// every output channel stays 0.
        /// </summary>
        private int Combinations;
        public COSFilterEntire(int Power, int Combinations)
        {
            this.Power = Power;
            this.Combinations = Combinations;
        }

        public unsafe Bitmap Apply(Bitmap srcImg)
        {
            int levelWidth = srcImg.Width;
            int levelHeight = srcImg.Height;
            PixelFormat format1 = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            if (format1 == PixelFormat.Format8bppIndexed)
            {
                // GrayscaleToRGB returns a new 24bpp bitmap and srcImg now refers to it, so the
                // rest of Apply only meets three-byte pixels. In this case the caller's bitmap is
                // never locked.
                srcImg = ApplyFilter(new GrayscaleToRGB(),(srcImg));
            }
            // Recomputed from the converted bitmap, so the lock below uses its format.
            format1 = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            BitmapData srcData = srcImg.LockBits(new System.Drawing.Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadOnly, format1);
            // After the conversion above, srcImg is 24bpp here, so the destination is a new 24bpp
            // bitmap of the same size.
            Bitmap dstImg = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(levelWidth, levelHeight) : new Bitmap(levelWidth, levelHeight, PixelFormat.Format24bppRgb);
            BitmapData dstData = dstImg.LockBits(new System.Drawing.Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadWrite, format1);
            int stride = srcData.Stride;
            // Padding bytes per row beyond the pixel data, added to both pointers after each row;
            // the destination has the same width and format.
            int offset = stride - ((srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? levelWidth : (levelWidth * 3));
            byte[] arrayR = new byte[Power * Power];
            byte[] arrayG = new byte[Power * Power];
            byte[] arrayB = new byte[Power * Power];
            byte[] resultValue = new byte[Power * Power];
            // Half the window, rounded down; with Power 3 the neighbour offsets run from -1 to 1.
            int offsetPower = Power >> 1;

            // Number of k-element subsets of the window slots, which is also how many entries each
            // CalcCombinationsFor call writes. With Power 3 and Combinations 3 it is 84. The count
            // grows fast: Power 5 and Combinations 8 give 1,081,575 entries of 8 bytes in each of
            // the three arrays, about 26 MB, and every entry is rebuilt for each pixel.
            long PossibleCombination = PossibleCombinations(Power, Combinations);
            // Allocated once. Each CalcCombinationsFor call overwrites every entry, so no clearing
            // is needed between pixels.
            Combine[] CombinationsR = new Combine[PossibleCombination];
            Combine[] CombinationsG = new Combine[PossibleCombination];
            Combine[] CombinationsB = new Combine[PossibleCombination];

            int SampleCount = 0;
            int MinValueR = 0;
            int MinValueG = 0;
            int MinValueB = 0;

            #region For Color Images
            // Both pointers start at the first pixel and move in step, so the destination byte
            // always matches the source pixel being read.
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            for (int y = 0; y < levelHeight; y++)
            {
                for (int x = 0; x < levelWidth; x++)
                {
                    SampleCount = 0;
                    MinValueR = 0;
                    MinValueG = 0;
                    MinValueB = 0;
                    // Cells outside the image leave their slots at 0, not at the previous pixel's values.
                    Array.Clear(arrayR, 0, arrayR.Length);
                    Array.Clear(arrayG, 0, arrayG.Length);
                    Array.Clear(arrayB, 0, arrayB.Length);

                    #region Power = 3x3
                    // Gathers the in-image neighbours in row-major order, as in the AND filter.
                    // SampleCount ends as the count of samples actually written this pixel.
                    int i = 0;
                    while (i < Power)
                    {
                        int u = i - offsetPower;
                        int yPlusU = y + u;
                        if (yPlusU < 0)
                        {
                            i++;
                            continue;
                        }
                        // Rows only increase with i, so the first row below the image ends the
                        // loop. Rows above the top are skipped instead, since later rows may be
                        // inside. Columns are handled the same way.
                        if (yPlusU >= levelHeight)
                        {
                            break;
                        }
                        int j = 0;
                        while (j < Power)
                        {
                            int v = j - offsetPower;
                            int xPlusV = x + v;
                            // Three bytes per pixel, so a column step is 3 bytes; the address is
                            // read only after both bounds checks pass.
                            byte* dPtr = srcPtr + (u * stride + v * 3);
                            if (xPlusV < 0)
                            {
                                j++;
                                continue;
                            }
                            if (xPlusV >= levelWidth)
                            {
                                break;
                            }

                            // Bytes are stored blue, green, red, so red is at byte 2.
                            arrayR[SampleCount] = *(dPtr + 2);
                            arrayG[SampleCount] = *(dPtr + 1);
                            arrayB[SampleCount] = *(dPtr + 0);
                            SampleCount++;
                            j++;
                        }
                        i++;
                    }

                    
                    // The largest subset minimum equals the k-th largest slot. The k largest slots
                    // form a subset whose minimum is the k-th largest, and no subset has a higher
                    // minimum. With k 2 and slots 50, 90 and 70 followed by zeros, the pair 90 and
                    // 70 wins with 70. The zeros left for cells outside the image count as slots,
                    // so a pixel with fewer than k in-image samples gets 0. For example, a corner
                    // with Power 3 has 4 samples, so k 5 gives 0.
                    if (Combinations == 2)
                    {
                        //R
                        CalcCombinationsFor2(arrayR, CombinationsR);
                        // Starts from the first subset's minimum, not from 0; each later subset
                        // replaces it only when its own minimum is larger.
                        MinValueR = Math.Min(CombinationsR[0].Combine1, CombinationsR[0].Combine2);
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            // A tie keeps the earlier value, which gives the same result.
                            if (Math.Min(CombinationsR[b].Combine1, CombinationsR[b].Combine2) > MinValueR)
                            {
                                MinValueR = Math.Min(CombinationsR[b].Combine1, CombinationsR[b].Combine2);
                            }
                        }
                        //G
                        CalcCombinationsFor2(arrayG, CombinationsG);
                        // The G and B passes repeat the R pass on their own arrays; channels never
                        // mix.
                        MinValueG = Math.Min(CombinationsG[0].Combine1, CombinationsG[0].Combine2);
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            if (Math.Min(CombinationsG[b].Combine1, CombinationsG[b].Combine2) > MinValueG)
                            {
                                MinValueG = Math.Min(CombinationsG[b].Combine1, CombinationsG[b].Combine2);
                            }
                        }
                        //B
                        CalcCombinationsFor2(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, CombinationsB[0].Combine2);
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            if (Math.Min(CombinationsB[b].Combine1, CombinationsB[b].Combine2) > MinValueB)
                            {
                                MinValueB = Math.Min(CombinationsB[b].Combine1, CombinationsB[b].Combine2);
                            }
                        }
                    }

                    // Same search with subsets of three, reduced with nested Math.Min calls; with
                    // Power 3 there are 84 subsets per channel.
                    if (Combinations == 3)
                    {
                        //R
                        CalcCombinationsFor3(arrayR, CombinationsR);
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, CombinationsR[0].Combine3));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            // Calc is this subset's smallest value. For slots 90, 70 and 50
                            // followed by zeros, the largest Calc is 50, the third largest slot.
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, CombinationsR[b].Combine3));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor3(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, CombinationsG[0].Combine3));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, CombinationsG[b].Combine3));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor3(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, CombinationsB[0].Combine3));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, CombinationsB[b].Combine3));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Subsets of four, 126 per channel with Power 3. For slots 90, 70 and 50
                    // followed by zeros, every four-slot subset holds a 0, so the result is 0.
                    if (Combinations == 4)
                    {
                        //R
                        CalcCombinationsFor4(arrayR, CombinationsR);
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, Math.Min(CombinationsR[0].Combine3, CombinationsR[0].Combine4)));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, Math.Min(CombinationsR[b].Combine3, CombinationsR[b].Combine4)));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor4(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, Math.Min(CombinationsG[0].Combine3, CombinationsG[0].Combine4)));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, Math.Min(CombinationsG[b].Combine3, CombinationsG[b].Combine4)));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor4(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, Math.Min(CombinationsB[0].Combine3, CombinationsB[0].Combine4)));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, Math.Min(CombinationsB[b].Combine3, CombinationsB[b].Combine4)));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Subsets of five, also 126 with Power 3, since choosing 5 of 9 mirrors
                    // choosing the 4 left out.
                    if (Combinations == 5)
                    {
                        //R
                        CalcCombinationsFor5(arrayR, CombinationsR);
                        // On an image edge, away from the corners, Power 3 gives 6 samples and 3
                        // zero slots, so the result is the fifth largest of the 6 samples.
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, Math.Min(CombinationsR[0].Combine3, Math.Min(CombinationsR[0].Combine4, CombinationsR[0].Combine5))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, Math.Min(CombinationsR[b].Combine3, Math.Min(CombinationsR[b].Combine4, CombinationsR[b].Combine5))));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor5(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, Math.Min(CombinationsG[0].Combine3, Math.Min(CombinationsG[0].Combine4, CombinationsG[0].Combine5))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, Math.Min(CombinationsG[b].Combine3, Math.Min(CombinationsG[b].Combine4, CombinationsG[b].Combine5))));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor5(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, Math.Min(CombinationsB[0].Combine3, Math.Min(CombinationsB[0].Combine4, CombinationsB[0].Combine5))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, Math.Min(CombinationsB[b].Combine3, Math.Min(CombinationsB[b].Combine4, CombinationsB[b].Combine5))));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Subsets of six: 84 per channel with Power 3.
                    if (Combinations == 6)
                    {
                        //R
                        CalcCombinationsFor6(arrayR, CombinationsR);
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, Math.Min(CombinationsR[0].Combine3, Math.Min(CombinationsR[0].Combine4, Math.Min(CombinationsR[0].Combine5, CombinationsR[0].Combine6)))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, Math.Min(CombinationsR[b].Combine3, Math.Min(CombinationsR[b].Combine4, Math.Min(CombinationsR[b].Combine5, CombinationsR[b].Combine6)))));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor6(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, Math.Min(CombinationsG[0].Combine3, Math.Min(CombinationsG[0].Combine4, Math.Min(CombinationsG[0].Combine5, CombinationsG[0].Combine6)))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, Math.Min(CombinationsG[b].Combine3, Math.Min(CombinationsG[b].Combine4, Math.Min(CombinationsG[b].Combine5, CombinationsG[b].Combine6)))));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor6(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, Math.Min(CombinationsB[0].Combine3, Math.Min(CombinationsB[0].Combine4, Math.Min(CombinationsB[0].Combine5, CombinationsB[0].Combine6)))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, Math.Min(CombinationsB[b].Combine3, Math.Min(CombinationsB[b].Combine4, Math.Min(CombinationsB[b].Combine5, CombinationsB[b].Combine6)))));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Subsets of seven: 36 per channel with Power 3.
                    if (Combinations == 7)
                    {
                        //R
                        CalcCombinationsFor7(arrayR, CombinationsR);
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, Math.Min(CombinationsR[0].Combine3, Math.Min(CombinationsR[0].Combine4, Math.Min(CombinationsR[0].Combine5, Math.Min(CombinationsR[0].Combine6, CombinationsR[0].Combine7))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            // With Power 3 the seventh largest of nine slots is the third
                            // smallest, so inside the image the result is the third smallest of
                            // the nine samples.
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, Math.Min(CombinationsR[b].Combine3, Math.Min(CombinationsR[b].Combine4, Math.Min(CombinationsR[b].Combine5, Math.Min(CombinationsR[b].Combine6, CombinationsR[b].Combine7))))));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor7(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, Math.Min(CombinationsG[0].Combine3, Math.Min(CombinationsG[0].Combine4, Math.Min(CombinationsG[0].Combine5, Math.Min(CombinationsG[0].Combine6, CombinationsG[0].Combine7))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, Math.Min(CombinationsG[b].Combine3, Math.Min(CombinationsG[b].Combine4, Math.Min(CombinationsG[b].Combine5, Math.Min(CombinationsG[b].Combine6, CombinationsG[b].Combine7))))));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor7(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, Math.Min(CombinationsB[0].Combine3, Math.Min(CombinationsB[0].Combine4, Math.Min(CombinationsB[0].Combine5, Math.Min(CombinationsB[0].Combine6, CombinationsB[0].Combine7))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, Math.Min(CombinationsB[b].Combine3, Math.Min(CombinationsB[b].Combine4, Math.Min(CombinationsB[b].Combine5, Math.Min(CombinationsB[b].Combine6, CombinationsB[b].Combine7))))));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Subsets of eight, the most Combine can hold. With Power 3 there are 9, each
                    // leaving out one slot, so the result is the second smallest slot.
                    if (Combinations == 8)
                    {
                        //R
                        CalcCombinationsFor8(arrayR, CombinationsR);
                        MinValueR = Math.Min(CombinationsR[0].Combine1, Math.Min(CombinationsR[0].Combine2, Math.Min(CombinationsR[0].Combine3, Math.Min(CombinationsR[0].Combine4, Math.Min(CombinationsR[0].Combine5, Math.Min(CombinationsR[0].Combine6, Math.Min(CombinationsR[0].Combine7, CombinationsR[0].Combine8)))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsR[b].Combine1, Math.Min(CombinationsR[b].Combine2, Math.Min(CombinationsR[b].Combine3, Math.Min(CombinationsR[b].Combine4, Math.Min(CombinationsR[b].Combine5, Math.Min(CombinationsR[b].Combine6, Math.Min(CombinationsR[b].Combine7, CombinationsR[b].Combine8)))))));
                            if (Calc > MinValueR)
                                MinValueR = Calc;
                        }
                        //G
                        CalcCombinationsFor8(arrayG, CombinationsG);
                        MinValueG = Math.Min(CombinationsG[0].Combine1, Math.Min(CombinationsG[0].Combine2, Math.Min(CombinationsG[0].Combine3, Math.Min(CombinationsG[0].Combine4, Math.Min(CombinationsG[0].Combine5, Math.Min(CombinationsG[0].Combine6, Math.Min(CombinationsG[0].Combine7, CombinationsG[0].Combine8)))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsG[b].Combine1, Math.Min(CombinationsG[b].Combine2, Math.Min(CombinationsG[b].Combine3, Math.Min(CombinationsG[b].Combine4, Math.Min(CombinationsG[b].Combine5, Math.Min(CombinationsG[b].Combine6, Math.Min(CombinationsG[b].Combine7, CombinationsG[b].Combine8)))))));
                            if (Calc > MinValueG)
                                MinValueG = Calc;
                        }
                        //B
                        CalcCombinationsFor8(arrayB, CombinationsB);
                        MinValueB = Math.Min(CombinationsB[0].Combine1, Math.Min(CombinationsB[0].Combine2, Math.Min(CombinationsB[0].Combine3, Math.Min(CombinationsB[0].Combine4, Math.Min(CombinationsB[0].Combine5, Math.Min(CombinationsB[0].Combine6, Math.Min(CombinationsB[0].Combine7, CombinationsB[0].Combine8)))))));
                        for (int b = 1; b < PossibleCombination; b++)
                        {
                            byte Calc = Math.Min(CombinationsB[b].Combine1, Math.Min(CombinationsB[b].Combine2, Math.Min(CombinationsB[b].Combine3, Math.Min(CombinationsB[b].Combine4, Math.Min(CombinationsB[b].Combine5, Math.Min(CombinationsB[b].Combine6, Math.Min(CombinationsB[b].Combine7, CombinationsB[b].Combine8)))))));
                            if (Calc > MinValueB)
                                MinValueB = Calc;
                        }
                    }

                    // Writes the three results at the AForge RGB byte indexes of the current
                    // destination pixel.
                    dstPtr[RGB.R] = (byte)MinValueR;
                    dstPtr[RGB.G] = (byte)MinValueG;
                    dstPtr[RGB.B] = (byte)MinValueB;
                    #endregion

                    // Moves both pointers one pixel; after each row the padding offset takes them
                    // to the next row's start.
                    srcPtr += 3;
                    dstPtr += 3;
                }
                srcPtr += offset;
                dstPtr += offset;
            }
            #endregion

            // Both bitmaps are unlocked before returning. When the source was 8bpp, srcImg is the
            // converted copy, which is not handed back.
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);

            return dstImg;
        }

        /// <summary>
        /// Returns C(n, k) with n = Power * Power. a is n! / (n - k)!, built from n-k+1 to n. b is
        /// k!. The result of a / b is exact. For example, n 9 and k 3 gives 504 / 6 = 84. a has
        /// only k factors, so it stays in the long range for a window of five and more.
        /// </summary>
        private long PossibleCombinations(int Power, int CombinationsOf)
        {
            long a = 1;
            long b = 1;
            // For n 9 and k 2, i starts at 8, a becomes 8 * 9 = 72 and b becomes 2, giving 36.
            int i = (Power * Power) - CombinationsOf + 1;
            // If k equals n, a is n! and b is k!, which gives C(n, n) = 1.
            while (i <= Power * Power)
            {
                a = a * i;
                i++;
            }
            i = 1;
            while (i <= CombinationsOf)
            {
                b = b * i;
                i++;
            }
            // If k exceeds n, i starts at 0 or below, so a takes a factor of 0 and the count is 0.
            return a /b;
        }

        /// <summary>
        /// Lists every pair of slot indexes i &lt; j over all Power * Power slots in lexicographic
        /// order, storing the two slot values in Combine1 and Combine2 of successive entries. With
        /// 9 slots that is 36 pairs, from (0, 1) to (7, 8), matching PossibleCombinations(3, 2), so
        /// k ends equal to the array length. It reads all slots, including the zeros past
        /// SampleCount.
        /// </summary>
        private void CalcCombinationsFor2(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            // i stops before the last slot so that at least one index remains for j.
            for (int i = 0; i < Power * Power - 1; i++)
                for (int j = i + 1; j < Power * Power; j++)
                {
                    Channel[k].Combine1 = Input[i];
                    Channel[k].Combine2 = Input[j];
                    k++;
                }
        }

        /// <summary>
        /// Same scheme with three strictly increasing indexes i &lt; j &lt; l. Each loop stops
        /// early enough to leave room for the indexes after it, so every 3-subset is written once.
        /// With 9 slots the first entry takes slots 0, 1 and 2 and the 84th takes 6, 7 and 8.
        /// </summary>
        private void CalcCombinationsFor3(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 2; i++)
                for (int j = i + 1; j < Power * Power - 1; j++)
                    for (int l = j + 1; l < Power * Power; l++)
                    {
                        Channel[k].Combine1 = Input[i];
                        Channel[k].Combine2 = Input[j];
                        Channel[k].Combine3 = Input[l];
                        k++;
                    }
        }

        /// <summary>
        /// Four increasing indexes, filling Combine1 to Combine4; the other fields are left as they
        /// are and not read for k 4.
        /// </summary>
        private void CalcCombinationsFor4(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 3; i++)
                for (int j = i + 1; j < Power * Power - 2; j++)
                    for (int l = j + 1; l < Power * Power - 1; l++)
                        for (int f = l + 1; f < Power * Power; f++)
                        {
                            Channel[k].Combine1 = Input[i];
                            Channel[k].Combine2 = Input[j];
                            Channel[k].Combine3 = Input[l];
                            Channel[k].Combine4 = Input[f];
                            k++;
                        }
        }

        /// <summary>
        /// Five increasing indexes; with 9 slots this writes 126 entries.
        /// </summary>
        private void CalcCombinationsFor5(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 4; i++)
                for (int j = i + 1; j < Power * Power - 3; j++)
                    for (int l = j + 1; l < Power * Power - 2; l++)
                        for (int f = l + 1; f < Power * Power - 1; f++)
                            for (int g = f + 1; g < Power * Power; g++)
                            {
                                Channel[k].Combine1 = Input[i];
                                Channel[k].Combine2 = Input[j];
                                Channel[k].Combine3 = Input[l];
                                Channel[k].Combine4 = Input[f];
                                Channel[k].Combine5 = Input[g];
                                k++;
                            }
        }

        /// <summary>
        /// Six increasing indexes, filling Combine1 to Combine6; with 9 slots this writes 84
        /// entries.
        /// </summary>
        private void CalcCombinationsFor6(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 5; i++)
                for (int j = i + 1; j < Power * Power - 4; j++)
                    for (int l = j + 1; l < Power * Power - 3; l++)
                        for (int f = l + 1; f < Power * Power - 2; f++)
                            for (int g = f + 1; g < Power * Power - 1; g++)
                                for (int h = g + 1; h < Power * Power; h++)
                                {
                                    Channel[k].Combine1 = Input[i];
                                    Channel[k].Combine2 = Input[j];
                                    Channel[k].Combine3 = Input[l];
                                    Channel[k].Combine4 = Input[f];
                                    Channel[k].Combine5 = Input[g];
                                    Channel[k].Combine6 = Input[h];
                                    k++;
                                }
        }

        /// <summary>
        /// Seven increasing indexes; with 9 slots there are 36 entries, from slots 0 to 6 through
        /// slots 2 to 8.
        /// </summary>
        private void CalcCombinationsFor7(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 6; i++)
                for (int j = i + 1; j < Power * Power - 5; j++)
                    for (int l = j + 1; l < Power * Power - 4; l++)
                        for (int f = l + 1; f < Power * Power - 3; f++)
                            for (int g = f + 1; g < Power * Power - 2; g++)
                                for (int h = g + 1; h < Power * Power - 1; h++)
                                    for (int ğ = h + 1; ğ < Power * Power; ğ++)
                                    {
                                        Channel[k].Combine1 = Input[i];
                                        Channel[k].Combine2 = Input[j];
                                        Channel[k].Combine3 = Input[l];
                                        Channel[k].Combine4 = Input[f];
                                        Channel[k].Combine5 = Input[g];
                                        Channel[k].Combine6 = Input[h];
                                        Channel[k].Combine7 = Input[ğ];
                                        k++;
                                    }
        }

        /// <summary>
        /// Eight increasing indexes, the most Combine holds. With 9 slots entry 0 leaves out slot 8
        /// and the last of the 9 entries leaves out slot 0.
        /// </summary>
        private void CalcCombinationsFor8(byte[] Input, Combine[] Channel)
        {
            int k = 0;
            for (int i = 0; i < Power * Power - 7; i++)
                for (int j = i + 1; j < Power * Power - 6; j++)
                    for (int l = j + 1; l < Power * Power - 5; l++)
                        for (int f = l + 1; f < Power * Power - 4; f++)
                            for (int g = f + 1; g < Power * Power - 3; g++)
                                for (int h = g + 1; h < Power * Power - 2; h++)
                                    for (int ğ = h + 1; ğ < Power * Power - 1; ğ++)
                                        for (int u = ğ + 1; u < Power * Power; u++)
                                        {
                                            Channel[k].Combine1 = Input[i];
                                            Channel[k].Combine2 = Input[j];
                                            Channel[k].Combine3 = Input[l];
                                            Channel[k].Combine4 = Input[f];
                                            Channel[k].Combine5 = Input[g];
                                            Channel[k].Combine6 = Input[h];
                                            Channel[k].Combine7 = Input[ğ];
                                            Channel[k].Combine8 = Input[u];
                                            k++;
                                        }
        }

        /// <summary>
        /// Runs an AForge filter and returns the image it produces; IFilter.Apply gives a new
        /// bitmap and leaves the input unchanged.
        /// </summary>
        private Bitmap ApplyFilter(IFilter filter, Bitmap image)
        {
            Bitmap target = filter.Apply(image);
            return target;
        }

        /// <summary>
        /// Holds one k-element subset of a channel's slot values. Combine1 to Combinek are filled
        /// and the rest keep their default 0; its eight fields cap k at 8.
        /// </summary>
        public struct Combine
        {
            public byte Combine1;
            public byte Combine2;
            public byte Combine3;
            public byte Combine4;
            public byte Combine5;
            public byte Combine6;
            public byte Combine7;
            public byte Combine8;
        }
    }
}
