using System.Drawing;
using System.Drawing.Imaging;

namespace ThemedTestApp
{
    /// <summary>
    /// Replaces each pixel with the bitwise OR of every in-image pixel in a Power by Power square
    /// centred on it, separately per colour channel for 24 bpp images. The OR twin of CLMFEAND.
    /// </summary>
    public class CLMFEOR : Cfilter
    {
        /// <summary>
        /// Side of the square neighbourhood. An odd value keeps the square centred.
        /// </summary>
        private int Power;
        public CLMFEOR(int Power)
        {
            this.Power = Power;
        }

        public unsafe Bitmap Apply(Bitmap srcImg)
        {
            int levelWidth = srcImg.Width;
            int levelHeight = srcImg.Height;
            PixelFormat format1 = (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            // Bytes per pixel: one grey byte, or blue, green and red.
            int Channels = (format1 == PixelFormat.Format8bppIndexed) ? 1 : 3;
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadOnly, format1);
            Bitmap dstImg = (format1 == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(levelWidth, levelHeight) : new Bitmap(levelWidth, levelHeight, PixelFormat.Format24bppRgb);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, levelWidth, levelHeight), ImageLockMode.ReadWrite, format1);
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
            // Half-width of the window. For Power 3 the rows and columns run from -1 to 1.
            int offsetPower = Power >> 1;

            for (int y = 0; y < levelHeight; y++)
            {
                for (int x = 0; x < levelWidth; x++)
                {
                    for (int c = 0; c < Channels; c++)
                    {
                        int Maximum = 0;
                        // Rows and columns outside the image are left out, so a corner pixel
                        // with Power 3 ORs only 4 values.
                        for (int u = y - offsetPower; u < y - offsetPower + Power; u++)
                        {
                            for (int v = x - offsetPower; v < x - offsetPower + Power; v++)
                            {
                                if (u >= 0 && u < levelHeight && v >= 0 && v < levelWidth)
                                {
                                    // OR can only set bits, so the result is never smaller than
                                    // any sample. For example, 0xF0 | 0x3C = 0xFC.
                                    Maximum |= srcPtr[u * srcData.Stride + v * Channels + c];
                                }
                            }
                        }
                        dstPtr[y * dstData.Stride + x * Channels + c] = (byte)Maximum;
                    }
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);

            return dstImg;
        }
    }
}
