using System.Drawing;
using System.Drawing.Imaging;

namespace ThemedTestApp
{
    /// <summary>
    /// Linear contrast stretch. Each channel, or the single 8bpp plane, maps its own min..max
    /// onto 0..255. A flat channel, where min equals max, is copied unchanged.
    /// </summary>
    public sealed class CStreach : Cfilter
    {
        unsafe public Bitmap Apply(Bitmap srcImg)
        {
            int Width = srcImg.Width;
            int Height = srcImg.Height;
            PixelFormat fmt = srcImg.PixelFormat == PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            // Bytes per pixel, and so the number of channels.
            int Channels = fmt == PixelFormat.Format8bppIndexed ? 1 : 3;

            BitmapData src_d = srcImg.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, fmt);
            Bitmap Dst = (fmt == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(Width, Height) : new Bitmap(Width, Height, fmt);
            BitmapData dst_d = Dst.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, fmt);

            byte* Src_Ptr = (byte*)src_d.Scan0.ToPointer();
            byte* Dst_Ptr = (byte*)dst_d.Scan0.ToPointer();

            int[] Min = { 255, 255, 255 };
            int[] Max = { 0, 0, 0 };
            for (int y = 0; y < Height; y++)
            {
                byte* Row = Src_Ptr + y * src_d.Stride;
                for (int x = 0; x < Width * Channels; x++)
                {
                    int c = x % Channels;
                    if (Row[x] < Min[c]) Min[c] = Row[x];
                    if (Row[x] > Max[c]) Max[c] = Row[x];
                }
            }

            for (int y = 0; y < Height; y++)
            {
                byte* Row = Src_Ptr + y * src_d.Stride;
                byte* DstRow = Dst_Ptr + y * dst_d.Stride;
                for (int x = 0; x < Width * Channels; x++)
                {
                    int c = x % Channels;
                    // With min 50 and max 150, the value 100 maps to 50 * 255 / 100 = 127.
                    DstRow[x] = (Max[c] == Min[c]) ? Row[x] : (byte)((Row[x] - Min[c]) * 255 / (Max[c] - Min[c]));
                }
            }

            Dst.UnlockBits(dst_d);
            srcImg.UnlockBits(src_d);
            return Dst;
        }
    }
}
