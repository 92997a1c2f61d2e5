/*
 * Filters a bitmap by setting each output pixel to the bitwise AND of every sample in a Power by
 * Power window around it, clipped to the image. Apply locks the source for reading and a new
 * destination of the same size for writing, and walks both with raw pointers row by row. It then
 * unlocks both and returns the destination. An 8bpp indexed source gives an 8bpp grayscale result;
 * any other source is read as 24bpp, and each colour channel is ANDed separately.
 */
namespace ThemedTestApp
{
    using AForge.Imaging;
    using AForge.Imaging.Filters;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class CLMFEAND : Cfilter
    {
        /// <summary>
        /// Window side length in pixels: 3 gives a 3 by 3 window of 9 samples. It must be at least
        /// 1, since entry 0 of the sample arrays is always read.
        /// </summary>
        private int Power;
        public CLMFEAND(int Power)
        {
            this.Power = Power;
        }

        public unsafe Bitmap Apply(Bitmap srcImg)
        {
            int levelWidth = srcImg.Width;
            int levelHeight = srcImg.Height;
            // Any format other than 8bpp indexed is requested from LockBits as 24bpp, so the
            // colour branch can assume three bytes per pixel.
            PixelFormat format1 = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            BitmapData srcData = srcImg.LockBits(new System.Drawing.Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadOnly, format1);
            Bitmap dstImg = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(levelWidth, levelHeight) : new Bitmap(levelWidth, levelHeight, PixelFormat.Format24bppRgb);
            BitmapData dstData = dstImg.LockBits(new System.Drawing.Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadWrite, format1);
            int stride = srcData.Stride;
            // Padding bytes at the end of each row, skipped after the last pixel. For a colour
            // image 10 pixels wide, a row holds 30 bytes of pixels and GDI+ pads the stride to 32,
            // giving 2. The destination has the same width and format, so the same offset is used
            // for it.
            int offset = stride - ((srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? levelWidth : (levelWidth * 3));
            byte[] arrayR = new byte[Power * Power];
            byte[] arrayG = new byte[Power * Power];
            byte[] arrayB = new byte[Power * Power];
            // Holds up to Power * Power samples. Only the first SampleCount entries are written and
            // read for each pixel.
            byte[] resultValue = new byte[Power * Power];
            // Half the window, rounded down, used to centre it. Power 3 gives 1, so offsets run
            // from -1 to 1. Power 4 gives 2, so they run from -2 to 1.
            int offsetPower = Power >> 1;
            if (srcImg.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
                byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
                for (int y = 0; y < levelHeight; y++)
                {
                    for (int x = 0; x < levelWidth; x++)
                    {
                        int SampleCount = 0;

                        #region Power = 3x3
                        byte Minimum = 0;
                        int i = 0;
                        // Rows above the top edge are skipped with continue, since later rows may
                        // still be inside. The first row past the bottom ends the loop, since
                        // every later row is further out. Columns are handled the same way.
                        while(i < Power)
                        {
                            int u = i - offsetPower;
                            int yPlusU = y + u;
                            if(yPlusU < 0)
                            {
                                i++;
                                continue;
                            }
                            if(yPlusU >= levelHeight)
                            {
                                break;
                            }
                            int j = 0;
                            while(j < Power)
                            {
                                int v = j - offsetPower;
                                int xPlusV = x + v;
                                if(xPlusV < 0)
                                {
                                    j++;
                                    continue;
                                }
                                if(xPlusV >= levelWidth)
                                {
                                    break;
                                }
                                // srcPtr points at the current pixel, so the neighbour u rows and
                                // v columns away is u * stride + v bytes from it.
                                resultValue[SampleCount] = srcPtr[u * stride + v];
                                SampleCount++;
                                j++;
                            }
                            i++;
                        }
                        // The centre pixel is always in the image, so SampleCount is at least 1 and
                        // entry 0 holds a value from this pixel's own window.
                        Minimum = resultValue[0];
                        // AND keeps only the bits set in every sample, so the result is never
                        // above the smallest sample; samples 200 and 100 give 64.
                        for (int b = 1; b < SampleCount; b++)
                        {
                            Minimum = (byte)(Minimum & resultValue[b]);
                        }
                        dstPtr[0] = Minimum;
                        #endregion

                        // One byte per pixel; after each row, offset moves both pointers to the
                        // start of the next row.
                        srcPtr++;
                        dstPtr++;
                    }
                    srcPtr += offset;
                    dstPtr += offset;
                }
            }
            else
            {
                int SampleCount = 0;
                int MinValueR = 0;
                int MinValueG = 0;
                int MinValueB = 0;

                #region For Color Images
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

                        #region Power = 3x3
                        int i = 0;
                        while(i < Power)
                        {
                            int u = i - offsetPower;
                            int yPlusU = y + u;
                            if(yPlusU < 0)
                            {
                                i++;
                                continue;
                            }
                            if(yPlusU >= levelHeight)
                            {
                                break;
                            }
                            int j = 0;
                            while(j < Power)
                            {
                                int v = j - offsetPower;
                                int xPlusV = x + v;
                                // Each pixel is three bytes, so a column step is 3 bytes. The
                                // address is formed before the bounds checks but is read only
                                // after both pass.
                                byte* dPtr = srcPtr + (u * stride + v * 3);
                                if(xPlusV < 0)
                                {
                                    j++;
                                    continue;
                                }
                                if(xPlusV >= levelWidth)
                                {
                                    break;
                                }
                                
                                // 24bpp data is stored blue, green, red, so red is at byte 2 and
                                // blue at byte 0.
                                arrayR[SampleCount] = *(dPtr + 2);
                                arrayG[SampleCount] = *(dPtr + 1);
                                arrayB[SampleCount] = *(dPtr + 0);
                                SampleCount++;
                                j++;
                            }
                            i++;
                        }

                        
                        // The arrays are not cleared between pixels; only the first SampleCount
                        // entries, written for this pixel, are read.
                        MinValueR = arrayR[0];
                        MinValueG = arrayG[0];
                        MinValueB = arrayB[0];
                        for (int i1 = 1; i1 < SampleCount; i1++)
                        {
                            MinValueR = MinValueR & arrayR[i1];
                            MinValueG = MinValueG & arrayG[i1];
                            MinValueB = MinValueB & arrayB[i1];
                        }

                        // AForge's RGB index constants place each channel at its byte in the
                        // destination pixel.
                        dstPtr[RGB.R] = (byte)MinValueR;
                        dstPtr[RGB.G] = (byte)MinValueG;
                        dstPtr[RGB.B] = (byte)MinValueB;
                        #endregion

                        srcPtr += 3;
                        dstPtr += 3;
                    }
                    srcPtr += offset;
                    dstPtr += offset;
                }
                #endregion

            }
            // Both bitmaps are unlocked before the destination is returned.
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);

            return dstImg;
        }
    }
}
