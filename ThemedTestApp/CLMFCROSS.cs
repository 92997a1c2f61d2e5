/*
 * Filters a bitmap by sampling a small cross of pixels around each pixel and, per colour channel,
 * setting each output bit when enough of the cross samples share it. Apply converts indexed input
 * to RGB, locks both images and walks every pixel with raw pointers. For each pixel it gathers up
 * to five samples from the cross, fills the reused Combine arrays through the CalcCombinationsFor
 * helper matching Combinations, ANDs every subset and ORs the results. PossibleCombinations sizes
 * those arrays to C(5, Combinations), which matches how many entries each helper writes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;
using AForge;

namespace ThemedTestApp
{
    /// <summary>
    /// A rank-style bitwise filter: with five sample slots and Combinations = R, an output bit is 1
    /// exactly when at least R of the slots have that bit set, so R = 3 gives a per-bit majority.
    /// </summary>
    public class CLMFCROSS : Cfilter
    {
        /// <summary>
        /// Side length of the sample grid; it sizes the sample buffers (Power * Power) and sets the
        /// arm lengths. The combination helpers read slots 0 to 4, so Power * Power must be at
        /// least 5, which means Power 3 or more.
        /// </summary>
        private int Power;
        /// <summary>
        /// How many of the five samples are ANDed together in each subset; only 2, 3 and 4 match a
        /// case in Apply, and any other value leaves every written pixel 0.
        /// </summary>
        private int Combinations;

        /// <summary>
        /// Stores both settings as given; no range check happens here, so bad values surface only
        /// when Apply runs.
        /// </summary>
        public CLMFCROSS(int Power, int Combinations)
        {
            this.Power = Power;
            this.Combinations = Combinations;
        }
        
        /// <summary>
        /// Returns a new bitmap; the source is only locked read-only. For an 8bpp indexed input the
        /// work runs on the converted RGB copy, which is the bitmap locked and unlocked below.
        /// </summary>
        public Bitmap Apply(Bitmap srcImg)
        {
            // get source image size
            int width = srcImg.Width;
            int height = srcImg.Height;

            // dependent on bit per pixel 24/32 bits etc. make sure we are able to set the right Mode
            PixelFormat SrcFormat = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);

            // Indexed grayscale is expanded to RGB first so the 3-byte pixel walk below can read
            // it.
            if (SrcFormat == PixelFormat.Format8bppIndexed) // convert indexed to RGB
            {
                srcImg = ApplyFilter(new GrayscaleToRGB(), srcImg);
            }

            // Recomputed because srcImg may now be the converted bitmap; this value decides the
            // lock format of both images.
            SrcFormat = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);

            BitmapData SrcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, SrcFormat);

            Bitmap dstImg = (SrcFormat == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(width, height) : new Bitmap(width, height, SrcFormat);
            BitmapData DstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, SrcFormat);

            int SrcStride = SrcData.Stride;
            // Bytes of padding at the end of each source row: stride minus the bytes the pixels
            // use. E.g. width 5 in 24bpp uses 15 bytes; with a stride of 16 the offset is 1, added
            // after each row to land on the next row's first pixel.
            int SrcOffset = SrcStride - ((SrcFormat == PixelFormat.Format8bppIndexed) ? width : width * 3);

            #region local variables

            // coordinates
            int i, j, x, y;

            // pixel char value as byte group
            byte[] SourceByte_Red = new byte[Power * Power], SourceByte_Green = new byte[Power * Power],
                    SourceByte_Blue = new byte[Power * Power];

            // half power
            int halfPower = Power >> 1;

            // get all raster combinations
            long count = this.PossibleCombinations(Combinations);

            // combined bytes
            Combine[] Red = new Combine[count], Green = new Combine[count], Blue = new Combine[count];

            #endregion

            // SrcPtr and DstPtr always point at the current pixel; neighbours are reached by
            // signed offsets from SrcPtr, so the bounds checks below must pass before any
            // neighbour byte is read.
            unsafe
            {
                // move pointers to the upper left corner of the input image
                byte* SrcPtr = (byte*)SrcData.Scan0.ToPointer();

                // move pointers to the upper left corner of the output image
                byte* DstPtr = (byte*)DstData.Scan0.ToPointer();

                // for each line
                for(int row = 0; row < height; ++row)
                {
                    // for each pixel
                    for(int col = 0; col < width; ++col)
                    {
                        #region core filter logic

                        /////////////////////////////////////////////////
                        ///
                        /// Function starts here
                        ///
                        /////////////////////////////////////////////////
                        
                        // prepare and set union byte
                        byte UnitedByte_Red, UnitedByte_Green, UnitedByte_Blue;
                        // clear value
                        UnitedByte_Red = 0;
                        UnitedByte_Green = 0;
                        UnitedByte_Blue = 0;

                        // char matrix dimensions for calculations: Power position of the central point is => Power >> 1

                        // create counter of each processed pixel for each iteration
                        int Counter = 0;
                        // Cells outside the image leave their slots at 0, not at the previous pixel's values.
                        System.Array.Clear(SourceByte_Red, 0, SourceByte_Red.Length);
                        System.Array.Clear(SourceByte_Green, 0, SourceByte_Green.Length);
                        System.Array.Clear(SourceByte_Blue, 0, SourceByte_Blue.Length);

                        // horizontal line of the cross
                        j = 1;
                        
                        // resolve only with use of sparse char matrix points < Power
                        y = j - halfPower;
                        // For Power 3, halfPower is 1 and y is 0, so this arm lies on the current
                        // row and the check always passes; the whole sample, combine and store
                        // step runs only inside this block.
                        if (row + y >= 0) // check how many rows exists
                        {
                            if (row + y >= height)
                                break;

                            i = 0;
                            // Walks x from -halfPower to Power - 1 - halfPower, e.g. -1, 0, 1 for
                            // Power 3, giving the left, centre and right cells.
                            while (i < Power)
                            {
                                x = i - halfPower;

                                byte* pixel_ptr = &SrcPtr[y * SrcStride + x * 3];
                                ////
                                // do not process if line exists but 1 column of the pixel is not inside of source buffer
                                if (col + x >= 0 && col + x < width)
                                {


                                    // Counter advances only for cells inside the image, so
                                    // in-range samples pack into the leading slots; a left-edge
                                    // pixel with Power 3 fills slots 0 and 1 from this arm. In
                                    // 24bpp memory the bytes are blue, green, red, hence indices
                                    // 2, 1, 0.
                                    SourceByte_Red[Counter] = pixel_ptr[2];
                                    SourceByte_Green[Counter] = pixel_ptr[1];
                                    SourceByte_Blue[Counter] = pixel_ptr[0];

                                    Counter++;
                                }
                                i = i + 1;
                            }

                            // vertical line of the cross
                            j = 0;
                            // The vertical arm walks the same offsets in rows while keeping one
                            // fixed column offset, and skips the cell the horizontal arm took (j = 1).
                            while (j < Power)
                            {
                                // resolve only with use of sparse char matrix points < Power
                                y = j - halfPower;
                                // With Power 3 the rows visited are y = -1 and y = 1; the top
                                // image row skips -1 and the bottom row breaks at 1, so edge
                                // pixels get three or four samples and the rest of the five slots
                                // stay 0.
                                if (row + y >= 0 && j != 1) // check how many rows exists
                                {
                                    if (row + y >= height)
                                        break;

                                    i = 1;
                                    // x is 0 for Power 3, so this arm runs through the current
                                    // column.
                                    x = i - halfPower;

                                    byte* pixel_ptr = &SrcPtr[y * SrcStride + x * 3];
                                    ////
                                    // do not process if line exists but 1 column of the pixel is not inside of source buffer
                                    if(col + x >= 0 && col + x < width)
                                    {


                                        SourceByte_Red[Counter] = pixel_ptr[2];
                                        SourceByte_Green[Counter] = pixel_ptr[1];
                                        SourceByte_Blue[Counter] = pixel_ptr[0];

                                        Counter++;
                                    }
                                }
                                j = j + 1;
                            }

                            // Only slots 0 to 4 enter the combinations; with Power above 3 the
                            // arms gather 2 * Power - 1 samples and the later ones are not read. A
                            // Combinations value outside 2 to 4 matches no case and the united
                            // bytes stay 0.
                            switch(this.Combinations)
                            {
                                // A bit survives when it is set in at least two of the five slots.
                                // E.g. red samples 0x0F, 0x03, 0x00, 0x00, 0x00: only the pair
                                // (0x0F, 0x03) gives a nonzero AND, 0x03, so the red output is
                                // 0x03.
                                case 2:
                                    // combine all bytes together one from another without repetition or construction
                                    this.CalcCombinationsFor2(SourceByte_Red, Red);
                                    this.CalcCombinationsFor2(SourceByte_Green, Green);
                                    this.CalcCombinationsFor2(SourceByte_Blue, Blue);

                                    // AND logical operator of 1st value initialize
                                    UnitedByte_Red = (byte)(Red[0].Combine1 & Red[0].Combine2);
                                    UnitedByte_Green = (byte)(Green[0].Combine1 & Green[0].Combine2);
                                    UnitedByte_Blue = (byte)(Blue[0].Combine1 & Blue[0].Combine2);

                                    

                                    // start with 2-nd value an OR it with 1st one and store in 1st byte
                                    for(int c = 1; c < count; c++)
                                    {
                                        // Each pass ORs in one more pair's AND; seeding with entry
                                        // 0 and then ORing entries 1 to count - 1 covers all 10
                                        // pairs, so a bit is set exactly when some pair shares it.
                                        UnitedByte_Red = (byte)(UnitedByte_Red | (byte)(Red[c].Combine1 & Red[c].Combine2));
                                        UnitedByte_Green = (byte)(UnitedByte_Green | (byte)(Green[c].Combine1 & Green[c].Combine2));
                                        UnitedByte_Blue = (byte)(UnitedByte_Blue | (byte)(Blue[c].Combine1 & Blue[c].Combine2));
                                    }
                                    break;

                                // With three of five, a bit is set when at least three slots carry
                                // it, a per-bit majority. E.g. samples 12, 10, 9, 0, 15 (1100,
                                // 1010, 1001, 0000, 1111): bit 3 appears in four samples and
                                // stays; bits 2, 1 and 0 appear in two each and clear, so the
                                // result is 8.
                                case 3:
                                    this.CalcCombinationsFor3(SourceByte_Red, Red);
                                    this.CalcCombinationsFor3(SourceByte_Green, Green);
                                    this.CalcCombinationsFor3(SourceByte_Blue, Blue);

                                    UnitedByte_Red = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3);
                                    UnitedByte_Green = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3);
                                    UnitedByte_Blue = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3);

                                    for (int c = 1; c < count; c++)
                                    {
                                        UnitedByte_Red = (byte)(UnitedByte_Red | (byte)(Red[c].Combine1 & Red[c].Combine2 & Red[c].Combine3));
                                        UnitedByte_Green = (byte)(UnitedByte_Green | (byte)(Green[c].Combine1 & Green[c].Combine2 & Green[c].Combine3));
                                        UnitedByte_Blue = (byte)(UnitedByte_Blue | (byte)(Blue[c].Combine1 & Blue[c].Combine2 & Blue[c].Combine3));
                                    }
                                    break;

                                // Needs a bit in at least four of the five slots; only five
                                // quadruples exist, so count is 5 here. At a corner the two zero
                                // slots put a zero in every quadruple, so the pixel becomes 0.
                                case 4:
                                    this.CalcCombinationsFor4(SourceByte_Red, Red);
                                    this.CalcCombinationsFor4(SourceByte_Green, Green);
                                    this.CalcCombinationsFor4(SourceByte_Blue, Blue);

                                    UnitedByte_Red = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4);
                                    UnitedByte_Green = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4);
                                    UnitedByte_Blue = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4);

                                    for (int c = 1; c < count; c++)
                                    {
                                        UnitedByte_Red = (byte)(UnitedByte_Red | (byte)(Red[c].Combine1 & Red[c].Combine2 & Red[c].Combine3 & Red[c].Combine4));
                                        UnitedByte_Green = (byte)(UnitedByte_Green | (byte)(Green[c].Combine1 & Green[c].Combine2 & Green[c].Combine3 & Green[c].Combine4));
                                        UnitedByte_Blue = (byte)(UnitedByte_Blue | (byte)(Blue[c].Combine1 & Blue[c].Combine2 & Blue[c].Combine3 & Blue[c].Combine4));
                                    }
                                    break;
                            }
                            
                            // store in target image
                            DstPtr[2] = (byte)(UnitedByte_Red);
                            // The results go to the current destination pixel in the same blue,
                            // green, red byte order they were read in.
                            DstPtr[1] = (byte)(UnitedByte_Green);
                            DstPtr[0] = (byte)(UnitedByte_Blue);
                        }

                        /////////////////////////////////////////////////
                        ///
                        /// Function ends here
                        ///
                        /////////////////////////////////////////////////
                        
                        #endregion
                        // increment pointers
                        SrcPtr += 3;
                        // Both pointers step one 3-byte pixel, keeping DstPtr on the same pixel as
                        // SrcPtr.
                        DstPtr += 3;
                    }
                    SrcPtr += SrcOffset;
                    // The destination is stepped with the source's row padding, which assumes
                    // equal strides; both bitmaps share width and lock format.
                    DstPtr += SrcOffset; // operating on GRAY / RGB same
                }
            }

            // unlock image
            dstImg.UnlockBits(DstData);
            // Both locks are released before returning; dstImg goes back to the caller unlocked.
            srcImg.UnlockBits(SrcData);

            return dstImg;
        }

        /// <summary>
        /// Computes C(5, CombinationsOf) as the product CombinationsOf + 1 through 5 divided by (5
        /// - CombinationsOf)!. E.g. 3 gives (4 * 5) / 2 = 10; 2 gives (3 * 4 * 5) / 6 = 10; 4 gives
        /// 5 / 1 = 5. The 5 matches the five sample slots the helpers read.
        /// </summary>
        private long PossibleCombinations(int CombinationsOf)
        {
            long Numerator = 1;
            long Denominator = 1;

            // N! / (N-R)! * R!

            // 5! / R!
            for (int i = CombinationsOf + 1; i <= 5; i++)
            {
                Numerator = Numerator * i;
            }
            // (5 - R)!
            for (int i = 1; i <= (5 - CombinationsOf); i++)
            {
                Denominator = Denominator * (i);
            }

            return Numerator / Denominator;
        }

        /// <summary>
        /// Holds one subset of samples; the helper for R fills Combine1 to CombineR and the
        /// matching case reads only those fields, so unused fields keep their default 0.
        /// </summary>
        public struct Combine
        {
            public byte Combine1;
            public byte Combine2;
            public byte Combine3;
            public byte Combine4;
        };

        #region Get combinations for N elements value

        /// <summary>
        /// Writes all 10 index pairs j &lt; k from 0 to 4 in lexicographic order, (0,1), (0,2)
        /// through (3,4), into Channel[0..9]. Every entry is overwritten on each call, so reusing
        /// the same array for every pixel carries nothing over.
        /// </summary>
        private void CalcCombinationsFor2(byte[] Input, Combine[] Channel)
        {
            int counter = 0;
            for (int j = 0; j < 4; j++)
            {
                for (int k = j + 1; k < 5; k++)
                {
                    Channel[counter].Combine1 = Input[j];
                    Channel[counter].Combine2 = Input[k];


                    counter++;
                }
            }
        }

        /// <summary>
        /// Writes the 10 triples j &lt; k &lt; l from 0 to 4, (0,1,2) through (2,3,4); the loop
        /// limits 3, 4 and 5 leave room for the later indices, so counter ends at 10, equal to
        /// PossibleCombinations(3).
        /// </summary>
        private void CalcCombinationsFor3(byte[] Input, Combine[] Channel)
        {
            int counter = 0;
            for (int j = 0; j < 3; j++)
            {
                for (int k = j + 1; k < 4; k++)
                {
                    for (int l = k + 1; l < 5; l++)
                    {
                        Channel[counter].Combine1 = Input[j];
                        Channel[counter].Combine2 = Input[k];
                        Channel[counter].Combine3 = Input[l];


                        counter++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the 5 quadruples from 0 to 4, each leaving out a single index, from (0,1,2,3) to
        /// (1,2,3,4); Channel must have at least 5 entries.
        /// </summary>
        private void CalcCombinationsFor4(byte[] Input, Combine[] Channel)
        {
            int counter = 0;
            for (int j = 0; j < 2; j++)
            {
                for (int k = j + 1; k < 3; k++)
                {
                    for (int l = k + 1; l < 4; l++)
                    {
                        for (int m = l + 1; m < 5; m++)
                        {
                            Channel[counter].Combine1 = Input[j];
                            Channel[counter].Combine2 = Input[k];
                            Channel[counter].Combine3 = Input[l];
                            Channel[counter].Combine4 = Input[m];
                            
                            counter++;
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Runs an AForge filter and returns its output bitmap, which Apply then uses in place of
        /// the original input.
        /// </summary>
        private Bitmap ApplyFilter(IFilter filter, Bitmap image)
        {
            return filter.Apply(image);
        }
    }
}
