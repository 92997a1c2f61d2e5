/*
 * Converts a bitmap to a direct-colour layout with a single method. That method picks one of three
 * paths from the pixel format, and only the indexed path walks pixel memory itself.
 */
using System.Drawing;
using System.Drawing.Imaging;


namespace ThemedTestApp
{
    class ConverImagesTo24bpp
    {
        /// <summary>
        /// 24bpp and 32bpp ARGB inputs are returned as the same object, not copied. 8bpp indexed
        /// input is expanded through its palette, one palette byte per pixel; every other format
        /// is drawn into a 24bpp copy.
        /// </summary>
        unsafe public Bitmap CloneImage(Bitmap srcImg)
        {
            if (srcImg.PixelFormat == PixelFormat.Format24bppRgb || srcImg.PixelFormat == PixelFormat.Format32bppArgb)
            {
                return srcImg;
            }
            else if (srcImg.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                Bitmap copy = new Bitmap(srcImg.Width, srcImg.Height, PixelFormat.Format24bppRgb);
                // DrawImage gets the source's pixel width and height, so the copy is drawn one
                // pixel to one pixel whatever resolution either image reports.
                using (Graphics graphics = Graphics.FromImage(copy)) { graphics.DrawImage(srcImg, 0, 0, srcImg.Width, srcImg.Height); }
                return copy;
            }
            else
            {
                int Width = srcImg.Width;
                int Height = srcImg.Height;

                Bitmap ouput_img = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
                // The source is locked in its own indexed format, so each byte read is a palette
                // index.
                BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, srcImg.PixelFormat);
                BitmapData dstData = ouput_img.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, ouput_img.PixelFormat);

                int srcStride = srcData.Stride;
                int dstStride = dstData.Stride;

                Color cc;
                byte* StartSrcPoint = (byte*)srcData.Scan0.ToPointer();
                byte* StartDstPoint = (byte*)dstData.Scan0.ToPointer();

                for (int Y = 0; Y < Height; Y++)
                {
                    for (int X = 0; X < Width; X++)
                    {
                        // Example: a byte of 5 at (X, Y) reads palette entry 5. Each image is
                        // addressed with its own stride, so row padding never shifts the pixels.
                        cc = srcImg.Palette.Entries[(int)StartSrcPoint[X + Y * srcStride]];

                        // Written blue, green, red, which is the in-memory order of 24bpp pixels.
                        StartDstPoint[(3 * X) + (Y * dstStride)] = cc.B;
                        StartDstPoint[(3 * X) + (Y * dstStride) + 1] = cc.G;
                        StartDstPoint[(3 * X) + (Y * dstStride) + 2] = cc.R;

                    }
                }
                ouput_img.UnlockBits(dstData);
                srcImg.UnlockBits(srcData);
                return ouput_img;
            }
        }

    }
}
