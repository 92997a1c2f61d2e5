/*
 * Builds a new 24-bit image in which, for Combinations from 2 to 8, each colour channel of every
 * pixel is a bitwise threshold over a square neighbourhood: an output bit is set when at least
 * Combinations of the Power×Power grid values have that bit set. Apply converts an 8-bit indexed
 * source to RGB, locks both bitmaps and walks the source pixel by pixel. For each pixel it gathers
 * the grid into three per-channel byte arrays. The matching CalcCombinationsForN method lists
 * every Combinations-sized subset into a Combine array sized by PossibleCombinations, and Apply
 * ANDs within each subset and ORs across subsets.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace ThemedTestApp
{
    // LMFC filter
    public class CLMFC : Cfilter
    {
        // grid power
        private int Power;
        // combinations
        private int Combinations;

        // Constructor
        public CLMFC(int Power, int Combinations)
        {
            // No range check is made here; Power sets the grid side (Power² cells) and
            // Combinations the subset size, and only values 2 to 8 reach a branch in Apply.
            this.Power = Power;
            this.Combinations = Combinations;
        }

        // Process the filter
        public Bitmap Apply(Bitmap srcImg)
        {
            // get source image size
            int width = srcImg.Width;
            // Width and height are read before any conversion and used for both bitmaps, so the
            // converted image is assumed to keep the same size.
            int height = srcImg.Height;
            // An 8-bit indexed image is kept as such, and every other pixel format is locked as
            // 24bpp RGB, which has GDI+ convert the pixels on LockBits.
            PixelFormat format = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;

            if (format == PixelFormat.Format8bppIndexed)
            {
                // The grayscale source is replaced by an RGB copy, so the 3-byte-per-pixel walk
                // below reads real colour triplets.
                srcImg = ApplyFilter(new GrayscaleToRGB(), srcImg);
            }

            // Recomputed after the conversion, so for an image converted above this now selects
            // 24bpp and the destination is created as RGB.
            format = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;

            // lock source bitmap data
            BitmapData srcData = srcImg.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, format);

            // create new image
            Bitmap dstImg = (format == PixelFormat.Format8bppIndexed) ?
                AForge.Imaging.Image.CreateGrayscaleImage(width, height) :
                new Bitmap(width, height, format);

            // lock destination bitmap data
            BitmapData dstData = dstImg.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, format);

            // line size
            int srcStride = srcData.Stride;
            // Offset is the padding at the end of each row; for example width 5 gives 15 pixel
            // bytes, and with a stride of 16 the offset is 1.
            int offset = srcStride - ((format == PixelFormat.Format8bppIndexed) ? width : width * 3);

            // grid ribs
            int i, j, k, x, y, column;
            // Each array holds up to Power² neighbourhood values in row-major order; slots for
            // cells outside the image remain 0.
            byte[] red = new byte[Power * Power];
            byte[] green = new byte[Power * Power];
            byte[] blue = new byte[Power * Power];
            byte DestPixelR, DestPixelG, DestPixelB;
            // Grid offsets run from -MidPower to Power-1-MidPower: Power 3 gives -1..1, while an
            // even Power such as 4 gives -2..1, one more cell above and to the left.
            int MidPower = Power / 2;
            // number of combinations
            long count = PossibleCombinations(Power, Combinations);
            // These three arrays are allocated once per Apply call and fully overwritten for each
            // pixel by the CalcCombinationsForN call in use.
            Combine[] Red = new Combine[count];
            Combine[] Green = new Combine[count];
            Combine[] Blue = new Combine[count];
            

            unsafe
            {
                byte* src = (byte*)srcData.Scan0.ToPointer();
                byte* dst = (byte*)dstData.Scan0.ToPointer();

                for (int v = 0; v < height; v++)
                {
                    // Both pointers advance 3 bytes per pixel, matching the 24bpp layout.
                    for (int u = 0; u < width; u++, src += 3, dst += 3)
                    {
                        // LMFC

                        k = 0;
                        // If Combinations is outside 2 to 8, none of the branches below runs and
                        // the pixel is written as 0 in every channel.
                        DestPixelR = 0;
                        DestPixelG = 0;
                        DestPixelB = 0;
                        // Cells outside the image leave their slots at 0, not at the previous pixel's values.
                        System.Array.Clear(red, 0, red.Length);
                        System.Array.Clear(green, 0, green.Length);
                        System.Array.Clear(blue, 0, blue.Length);

                        // The grid rows are visited top to bottom; x is the row offset from the
                        // current pixel and stays valid for the inner column loop.
                        for (i = 0; i < Power; i++)
                        {
                            // calculate y
                            x = i - MidPower;
                            // Here y is the absolute image row and decides whether this grid row
                            // lies inside the image.
                            y = v + x;

                            if (y < 0)
                                continue; // rows above the top of the image are skipped...
                            else if (y >= height) break; //...and rows below the bottom too break off the cycle
                            else
                            { // in the case where the rows are in the image

                                for (j = 0; j < Power; j++)
                                {
                                    // Y is reused as the column offset, so from this point x is
                                    // the row offset and y the column offset.
                                    y = j - MidPower;
                                    column = u + y;

                                    // The address is formed relative to the current source pixel
                                    // before the column check, but it is dereferenced only when
                                    // the column is inside the image.
                                    byte* p = &src[x * srcStride + y * 3];

                                    if (column < 0) { continue; } // there also columns to the left of the image ignored
                                    else if (column >= width) { break; } // the columns to the right too break off the cycle
                                    else // when the columns are inside the image
                                    { // in filling the grid
                                        // 24bpp pixels are stored blue, green, red, so red is at
                                        // +2 and blue at +0.
                                        red[k] = *(p + 2);
                                        green[k] = *(p + 1);
                                        blue[k] = *p;
                                        // K counts only in-image cells, so they are packed at the
                                        // front; for a corner pixel with Power 3, four cells are
                                        // filled and the other five slots stay 0 and count as
                                        // values with no bits set.
                                        k++;
                                    }
                                }
                            }
                        }
                        // Each subset value is the AND of its members, and the pixel is the OR
                        // over all subsets, so a bit survives when some Combinations values all
                        // share it. For example, with values 5, 3, 1 and the rest 0, bit 0 is set
                        // in three values and survives, while bits 1 and 2 each appear once,
                        // giving 1.
                        if (Combinations == 2)
                        {
                            CalcCombinationsFor2(red, Red);
                            CalcCombinationsFor2(green, Green);
                            CalcCombinationsFor2(blue, Blue);
                            // The first subset seeds the result, and the loop ORs in the remaining
                            // count-1 subsets.
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2);
                            }
                        }
                        // The same threshold is used with three values per subset, so a bit needs
                        // to be present in at least three grid values.
                        if (Combinations == 3)
                        {
                            CalcCombinationsFor3(red, Red);
                            CalcCombinationsFor3(green, Green);
                            CalcCombinationsFor3(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3);
                            }
                        }
                        // With four values per subset, C(Power², 4) entries are filled and scanned
                        // for every channel of every pixel.
                        if (Combinations == 4)
                        {
                            CalcCombinationsFor4(red, Red);
                            CalcCombinationsFor4(green, Green);
                            CalcCombinationsFor4(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3 & Red[i].Combine4);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3 & Green[i].Combine4);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3 & Blue[i].Combine4);
                            }
                        }
                        // With five values per subset, the work per pixel grows with C(Power², 5).
                        if (Combinations == 5)
                        {
                            CalcCombinationsFor5(red, Red);
                            CalcCombinationsFor5(green, Green);
                            CalcCombinationsFor5(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4 & Red[0].Combine5);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4 & Green[0].Combine5);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4 & Blue[0].Combine5);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3 & Red[i].Combine4 & Red[i].Combine5);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3 & Green[i].Combine4 & Green[i].Combine5);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3 & Blue[i].Combine4 & Blue[i].Combine5);
                            }
                        }
                        // With six values per subset, the fields Combine1 to Combine6 are the only
                        // ones written and read.
                        if (Combinations == 6)
                        {
                            CalcCombinationsFor6(red, Red);
                            CalcCombinationsFor6(green, Green);
                            CalcCombinationsFor6(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4 & Red[0].Combine5 & Red[0].Combine6);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4 & Green[0].Combine5 & Green[0].Combine6);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4 & Blue[0].Combine5 & Blue[0].Combine6);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3 & Red[i].Combine4 & Red[i].Combine5 & Red[i].Combine6);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3 & Green[i].Combine4 & Green[i].Combine5 & Green[i].Combine6);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3 & Blue[i].Combine4 & Blue[i].Combine5 & Blue[i].Combine6);
                            }
                        }
                        // With seven values per subset, the threshold is seven grid values sharing
                        // a bit.
                        if (Combinations == 7)
                        {
                            CalcCombinationsFor7(red, Red);
                            CalcCombinationsFor7(green, Green);
                            CalcCombinationsFor7(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4 & Red[0].Combine5 & Red[0].Combine6 & Red[0].Combine7);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4 & Green[0].Combine5 & Green[0].Combine6 & Green[0].Combine7);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4 & Blue[0].Combine5 & Blue[0].Combine6 & Blue[0].Combine7);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3 & Red[i].Combine4 & Red[i].Combine5 & Red[i].Combine6 & Red[i].Combine7);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3 & Green[i].Combine4 & Green[i].Combine5 & Green[i].Combine6 & Green[i].Combine7);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3 & Blue[i].Combine4 & Blue[i].Combine5 & Blue[i].Combine6 & Blue[i].Combine7);
                            }
                        }
                        // Eight is the largest subset the Combine struct can hold; for Power 5
                        // this means C(25, 8) = 1,081,575 entries per channel, about 8.6 MB each,
                        // all evaluated for every pixel.
                        if (Combinations == 8)
                        {
                            CalcCombinationsFor8(red, Red);
                            CalcCombinationsFor8(green, Green);
                            CalcCombinationsFor8(blue, Blue);
                            DestPixelR = (byte)(Red[0].Combine1 & Red[0].Combine2 & Red[0].Combine3 & Red[0].Combine4 & Red[0].Combine5 & Red[0].Combine6 & Red[0].Combine7 & Red[0].Combine8);
                            DestPixelG = (byte)(Green[0].Combine1 & Green[0].Combine2 & Green[0].Combine3 & Green[0].Combine4 & Green[0].Combine5 & Green[0].Combine6 & Green[0].Combine7 & Green[0].Combine8);
                            DestPixelB = (byte)(Blue[0].Combine1 & Blue[0].Combine2 & Blue[0].Combine3 & Blue[0].Combine4 & Blue[0].Combine5 & Blue[0].Combine6 & Blue[0].Combine7 & Blue[0].Combine8);
                            for (i = 1; i < count; i++)
                            {
                                DestPixelR |= (byte)(Red[i].Combine1 & Red[i].Combine2 & Red[i].Combine3 & Red[i].Combine4 & Red[i].Combine5 & Red[i].Combine6 & Red[i].Combine7 & Red[i].Combine8);
                                DestPixelG |= (byte)(Green[i].Combine1 & Green[i].Combine2 & Green[i].Combine3 & Green[i].Combine4 & Green[i].Combine5 & Green[i].Combine6 & Green[i].Combine7 & Green[i].Combine8);
                                DestPixelB |= (byte)(Blue[i].Combine1 & Blue[i].Combine2 & Blue[i].Combine3 & Blue[i].Combine4 & Blue[i].Combine5 & Blue[i].Combine6 & Blue[i].Combine7 & Blue[i].Combine8);
                            }
                        }
                        *(dst + 2) = DestPixelR;
                        *(dst + 1) = DestPixelG;
                        *dst = DestPixelB;
                    }
                    // The row padding is skipped so that both pointers start the next row at its
                    // first pixel.
                    src += offset;
                    dst += offset;
                }
            }

            // unlock both images
            dstImg.UnlockBits(dstData);
            // Both bitmaps are unlocked before returning, and the caller receives the new
            // destination image.
            srcImg.UnlockBits(srcData);

            return dstImg;
        }

        //structure for combinations
        public struct Combine
        {
            /// <summary>
            /// Slot n holds the nth member of a subset; only the first Combinations slots are
            /// written by the CalcCombinationsForN call and read in Apply.
            /// </summary>
            public byte Combine1;
            public byte Combine2;
            public byte Combine3;
            public byte Combine4;
            public byte Combine5;
            public byte Combine6;
            public byte Combine7;
            public byte Combine8;
        }

        //calculate the number of combinations
        private long PossibleCombinations(int Power, int CombinationsOf)
        {
            // Computes C(n, k) with n = Power² as n·(n-1)…(n-k+1) / k!.
            long Numerator = 1;
            long Denominator = 1;

            // The numerator is the product n-k+1 .. n, k factors, so it stays in the long range:
            // for Power 5 (n = 25) and k 8 it is 25!/17!, about 4.3e10.
            for (int i = Power * Power - CombinationsOf + 1; i <= Power * Power; i++) { Numerator *= i; }

            // The denominator is k!.
            for (int i = 1; i <= CombinationsOf; i++) { Denominator *= i; }

            // The division is exact because the product of k consecutive integers is divisible by
            // k!; for example Power 3 and k 3 give 7·8·9 = 504, and 504/6 = 84.
            return Numerator / Denominator;

        }
        
        /// <summary>
        /// Writes every index pair i&lt;j in lexicographic order, so Channel must hold at least
        /// C(Power², 2) entries; for Power 3 the loops give 8+7+…+1 = 36.
        /// </summary>
        private void CalcCombinationsFor2(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            // The outer bound stops one short of Power² so that the inner index always has at
            // least one value left.
            for (int i = 0; i < Power * Power - 1; i++)
            {
                for (int j = i + 1; j < Power * Power; j++)
                {
                    Channel[g].Combine1 = Input[i];
                    Channel[g].Combine2 = Input[j];
                    g++;
                }
            }
        }

        /// <summary>
        /// Writes every index triple i&lt;j&lt;k in lexicographic order, filling exactly C(Power²,
        /// 3) entries.
        /// </summary>
        private void CalcCombinationsFor3(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            // Each loop bound is lowered by the number of deeper indices, so all nested loops
            // still have room to run.
            for (int i = 0; i < Power * Power - 2; i++)
            {
                for (int j = i + 1; j < Power * Power - 1; j++)
                {
                    for (int k = j + 1; k < Power * Power; k++)
                    {
                        Channel[g].Combine1 = Input[i];
                        Channel[g].Combine2 = Input[j];
                        Channel[g].Combine3 = Input[k];
                        g++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes every four-index subset in lexicographic order, filling C(Power², 4) entries; the
        /// fields from Combine5 onward are left as they were.
        /// </summary>
        private void CalcCombinationsFor4(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            for (int i = 0; i < Power * Power - 3; i++)
            {
                for (int j = i + 1; j < Power * Power - 2; j++)
                {
                    for (int k = j + 1; k < Power * Power - 1; k++)
                    {
                        for (int l = k + 1; l < Power * Power; l++)
                        {
                            Channel[g].Combine1 = Input[i];
                            Channel[g].Combine2 = Input[j];
                            Channel[g].Combine3 = Input[k];
                            Channel[g].Combine4 = Input[l];
                            g++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every five-index subset in lexicographic order, filling C(Power², 5) entries.
        /// </summary>
        private void CalcCombinationsFor5(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            for (int i = 0; i < Power * Power - 4; i++)
            {
                for (int j = i + 1; j < Power * Power - 3; j++)
                {
                    for (int k = j + 1; k < Power * Power - 2; k++)
                    {
                        for (int l = k + 1; l < Power * Power - 1; l++)
                        {
                            for (int m = l + 1; m < Power * Power; m++)
                            {
                                Channel[g].Combine1 = Input[i];
                                Channel[g].Combine2 = Input[j];
                                Channel[g].Combine3 = Input[k];
                                Channel[g].Combine4 = Input[l];
                                Channel[g].Combine5 = Input[m];
                                g++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every six-index subset in lexicographic order, filling C(Power², 6) entries.
        /// </summary>
        private void CalcCombinationsFor6(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            for (int i = 0; i < Power * Power - 5; i++)
            {
                for (int j = i + 1; j < Power * Power - 4; j++)
                {
                    for (int k = j + 1; k < Power * Power - 3; k++)
                    {
                        for (int l = k + 1; l < Power * Power - 2; l++)
                        {
                            for (int m = l + 1; m < Power * Power - 1; m++)
                            {
                                for (int n = m + 1; n < Power * Power; n++)
                                {
                                    Channel[g].Combine1 = Input[i];
                                    Channel[g].Combine2 = Input[j];
                                    Channel[g].Combine3 = Input[k];
                                    Channel[g].Combine4 = Input[l];
                                    Channel[g].Combine5 = Input[m];
                                    Channel[g].Combine6 = Input[n];
                                    g++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every seven-index subset in lexicographic order, filling C(Power², 7) entries.
        /// </summary>
        private void CalcCombinationsFor7(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            for (int i = 0; i < Power * Power - 6; i++)
            {
                for (int j = i + 1; j < Power * Power - 5; j++)
                {
                    for (int k = j + 1; k < Power * Power - 4; k++)
                    {
                        for (int l = k + 1; l < Power * Power - 3; l++)
                        {
                            for (int m = l + 1; m < Power * Power - 2; m++)
                            {
                                for (int n = m + 1; n < Power * Power - 1; n++)
                                {
                                    for (int o = n + 1; o < Power * Power; o++)
                                    {
                                        Channel[g].Combine1 = Input[i];
                                        Channel[g].Combine2 = Input[j];
                                        Channel[g].Combine3 = Input[k];
                                        Channel[g].Combine4 = Input[l];
                                        Channel[g].Combine5 = Input[m];
                                        Channel[g].Combine6 = Input[n];
                                        Channel[g].Combine7 = Input[o];
                                        g++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every eight-index subset in lexicographic order, filling C(Power², 8) entries, so
        /// Power must be at least 3 for any entry to be produced.
        /// </summary>
        private void CalcCombinationsFor8(byte[] Input, Combine[] Channel)
        {
            int g = 0;

            for (int i = 0; i < Power * Power - 7; i++)
            {
                for (int j = i + 1; j < Power * Power - 6; j++)
                {
                    for (int k = j + 1; k < Power * Power - 5; k++)
                    {
                        for (int l = k + 1; l < Power * Power - 4; l++)
                        {
                            for (int m = l + 1; m < Power * Power - 3; m++)
                            {
                                for (int n = m + 1; n < Power * Power - 2; n++)
                                {
                                    for (int o = n + 1; o < Power * Power - 1; o++)
                                    {
                                        for (int p = o + 1; p < Power * Power; p++)
                                        {
                                            Channel[g].Combine1 = Input[i];
                                            Channel[g].Combine2 = Input[j];
                                            Channel[g].Combine3 = Input[k];
                                            Channel[g].Combine4 = Input[l];
                                            Channel[g].Combine5 = Input[m];
                                            Channel[g].Combine6 = Input[n];
                                            Channel[g].Combine7 = Input[o];
                                            Channel[g].Combine8 = Input[p];
                                            g++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Apply another filter to the bitmap
        private Bitmap ApplyFilter(IFilter filter, Bitmap image)
        {
            // Returns the image produced by the given AForge filter; Apply uses this result in
            // place of its source.
            return filter.Apply(image);
        }
    }
}
