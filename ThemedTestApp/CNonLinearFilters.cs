/*
 * Applies a power curve to every channel of a bitmap and writes a new image. Each byte v becomes
 * round(255 * (v/255)^Power), so a Power above 1 darkens mid tones and a Power below 1 lightens
 * them. 8-bit indexed input keeps its format, and every other format is processed as 24-bit RGB.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AForge.Imaging;
using System.Drawing.Imaging;
namespace ThemedTestApp
{
   public  sealed class CNonLinearFilters : Cfilter
   {
       /// <summary>
       /// Exponent of the curve. For any positive value, 0 stays 0, 255 stays 255, and every result
       /// lies in 0..255.
       /// </summary>
       private double Power;
       public CNonLinearFilters(double Power)
       {
           this.Power = Power;
       }
       public unsafe Bitmap Apply(Bitmap srcImg)
       {
           int width = srcImg.Width;
           int height = srcImg.Height;

           // format
           PixelFormat fmt =
               (srcImg.PixelFormat == PixelFormat.Format8bppIndexed) ?
               PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;

           // lock source bitmap data
           BitmapData srcData = srcImg.LockBits(
               new Rectangle(0, 0, width, height),
               ImageLockMode.ReadOnly, fmt);

           // create new image
           Bitmap dstImg = (fmt == PixelFormat.Format8bppIndexed) ?
               AForge.Imaging.Image.CreateGrayscaleImage(width, height) :
               new Bitmap(width, height, fmt);

           // lock destination bitmap data
           BitmapData dstData = dstImg.LockBits(
               new Rectangle(0, 0, width, height),
               ImageLockMode.ReadWrite, fmt);

           // Padding left after the pixel bytes of each row, skipped at each row end for both
           // pointers.
           int offset = srcData.Stride - ((fmt == PixelFormat.Format8bppIndexed) ? width : width * 3);
           byte* src = (byte*)srcData.Scan0.ToPointer();
           byte* dst = (byte*)dstData.Scan0.ToPointer();

           if (fmt == PixelFormat.Format8bppIndexed)
           {
               // for each pixel
               for (int y = 0; y < height; y++)
               {
                   // Example with Power 2: 128/255 is about 0.502, squared that is 0.252, and
                   // times 255 it is 64.25, which Convert.ToInt32 rounds to 64. With Power 0.5, an
                   // input of 64 gives 127.75, which rounds to 128.
                   for (int x = 0; x < width; x++, src++, dst++)
                   {
                       // gray
                       *dst = (byte)System.Convert.ToInt32(255 * Math.Pow(System.Convert.ToDouble(*src)/255, Power));
                   }
                   src += offset;
                   dst += offset;
               }
           }
           else
           {
               // for each pixel
               for (int y = 0; y < height; y++)
               {
                   // The three channels are mapped independently with the same curve, so their
                   // ratios change whenever Power is not 1.
                   for (int x = 0; x < width; x++, src += 3, dst += 3)
                   {
                       // red
                       dst[RGB.R] = (byte)System.Convert.ToInt32(255 * Math.Pow(System.Convert.ToDouble(src[RGB.R])/255, Power));

                       // green
                       dst[RGB.G] = (byte)System.Convert.ToInt32(255 * Math.Pow(System.Convert.ToDouble(src[RGB.G])/255, Power));

                       // blue
                       dst[RGB.B] = (byte)System.Convert.ToInt32(255 * Math.Pow(System.Convert.ToDouble(src[RGB.B])/255, Power));
                   }
                   src += offset;
                   dst += offset;
               }
           }

           // Both bitmaps are unlocked before the result is handed back.
           dstImg.UnlockBits(dstData);
           srcImg.UnlockBits(srcData);

           return dstImg;
       }
    }
}
