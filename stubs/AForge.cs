// Stand-in for the AForge.NET imaging library, which no package registry serves here. It holds
// only the members this project calls, written from those calls: the filter interface, the
// 8bpp grey to 24bpp converter, the grey-palette image factory and the channel offsets.
using System.Drawing;
using System.Drawing.Imaging;

namespace AForge.Imaging
{
    /// <summary>
    /// Byte offsets of the channels inside a 24bpp pixel, which GDI+ stores blue, green, red.
    /// </summary>
    public static class RGB
    {
        public const short R = 2;
        public const short G = 1;
        public const short B = 0;
    }

    public static class Image
    {
        /// <summary>
        /// Returns an 8bpp indexed bitmap whose palette maps index i to the grey (i, i, i).
        /// </summary>
        public static Bitmap CreateGrayscaleImage(int width, int height)
        {
            Bitmap image = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = image.Palette;
            for (int i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            image.Palette = palette;
            return image;
        }
    }
}

namespace AForge.Imaging.Filters
{
    public interface IFilter
    {
        Bitmap Apply(Bitmap image);
    }

    /// <summary>
    /// Copies each byte of an 8bpp grey image into the three channels of a new 24bpp image.
    /// </summary>
    public class GrayscaleToRGB : IFilter
    {
        public unsafe Bitmap Apply(Bitmap image)
        {
            int width = image.Width;
            int height = image.Height;
            Rectangle rect = new Rectangle(0, 0, width, height);
            Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData srcData = image.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            BitmapData dstData = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
            {
                byte* src = (byte*)srcData.Scan0 + y * srcData.Stride;
                byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
                for (int x = 0; x < width; x++, dst += 3)
                {
                    dst[RGB.R] = dst[RGB.G] = dst[RGB.B] = src[x];
                }
            }
            result.UnlockBits(dstData);
            image.UnlockBits(srcData);
            return result;
        }
    }
}
