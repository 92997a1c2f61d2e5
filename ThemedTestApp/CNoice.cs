/*
 * Adds random impulse noise to a bitmap and returns a new image, leaving the source as it was. The
 * two constructor fields choose the kind of noise. 8-bit indexed input always gets random gray
 * levels on single pixels. For 24-bit input, Method 1 picks single pixels and Method 2 picks whole
 * rows, while ColorN chooses random RGB colors or black/white. Both bitmaps stay locked for the
 * whole pass and are unlocked before the result is returned.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AForge.Imaging;
using System.Drawing.Imaging;
namespace ThemedTestApp
{
   public class CNoice :Cfilter
    {
       /// <summary>
       /// True gives each noisy pixel three independent random channel values; false makes it pure
       /// black or pure white. 8-bit images ignore it.
       /// </summary>
       public   bool ColorN;
       /// <summary>
       /// 1 corrupts random single pixels and 2 corrupts random whole rows. For 24-bit input any
       /// other value writes no pixels into the result, and 8-bit input ignores it.
       /// </summary>
       public int Method;
       public CNoice(bool ColorN, int Method)
       {
           this.ColorN = ColorN;
           this.Method = Method;
       }

      /// <summary>
      /// Any pixel format other than 8-bit indexed is read as 24-bit RGB, so the result always has
      /// one of these two formats. The caller owns the returned bitmap and must dispose it.
      /// </summary>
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

          int stride = srcData.Stride;
          // Padding bytes at the end of each row, skipped after each row. Example: width 10 in
          // 24-bit is 30 bytes, the stride rounds up to 32, so offset is 2.
          int offset = srcData.Stride - ((fmt == PixelFormat.Format8bppIndexed) ? width : width * 3);

          Random rnd = new Random();
          // The channel generators are seeded from rnd rather than made with the default
          // constructor, so they don't share its time-based seed and produce different sequences.
          Random rnd2 = new Random(rnd.Next());
          Random rnd3 = new Random(rnd.Next());
          Random rnd4 = new Random(rnd.Next());
          byte* src = (byte*)srcData.Scan0.ToPointer();
          byte* dst = (byte*)dstData.Scan0.ToPointer();

          
          if (fmt == PixelFormat.Format8bppIndexed)
          {
              // for each pixel
              for (int y = 0; y < height; y++)
              {
                  for (int x = 0; x < width; x++, src++, dst++)
                  {

                      // rnd.Next(10) returns 0..9, so each pixel is replaced with probability 1 in
                      // 10. The replacement gray level is 0..254 because the upper bound of Next
                      // is exclusive.
                      if (rnd.Next(10) == 5)
                      {
                          *dst = (byte)rnd2.Next(255);
                      }
                      else {
                          *dst = *src;
                      }
                  }
                  src += offset;
                  dst += offset;
              }
          }
          else
          {
              if (Method == 1)
              {
                  // for each pixel
                  for (int y = 0; y < height; y++)
                  {
                      for (int x = 0; x < width; x++, src += 3, dst += 3)
                      {
                          if (rnd.Next(10) == 5)
                          {
                              if (ColorN)
                              {
                                  dst[RGB.R] = (byte)rnd2.Next(255);
                                  dst[RGB.G] = (byte)rnd3.Next(255);
                                  dst[RGB.B] = (byte)rnd4.Next(255);
                              }
                              else
                              {
                                  // sa is 0..254. Values 129..254 become white and 0..128 become
                                  // black, so white comes out in 126 of 255 cases and black in
                                  // 129.
                                  int sa = rnd2.Next(255);
                                  if (sa > 128) sa = 255;
                                  else sa = 0;
                                  dst[RGB.R] = (byte)sa;
                                  // Copying red into green and blue keeps the noisy pixel gray.
                                  dst[RGB.G] = dst[RGB.R];
                                  dst[RGB.B] = dst[RGB.R];
                              }
                          }
                          else
                          {
                              // Pixels that are not picked must be copied explicitly, because the
                              // new bitmap holds no copy of the source.
                              dst[RGB.R] = src[RGB.R];
                              dst[RGB.G] = src[RGB.G];
                              dst[RGB.B] = src[RGB.B];
                          }
                      }
                      src += offset;
                      dst += offset;
                  }
              }
              
              if (Method == 2)
              {
                  bool flag = false;
                  // for each pixel
                  for (int y = 0; y < height; y++)
                  {
                      // The decision is drawn once per row, before the inner loop. With
                      // probability 1 in 10 every pixel of the row becomes noise; otherwise the
                      // whole row is copied.
                      if (rnd.Next(10) == 5)
                          flag = true;
                      else
                          flag = false;
                      for (int x = 0; x < width; x++, src += 3, dst += 3)
                      {
                          if (flag)
                          {
                              if (ColorN)
                              {
                                  dst[RGB.R] = (byte)rnd2.Next(255);
                                  dst[RGB.G] = (byte)rnd3.Next(255);
                                  dst[RGB.B] = (byte)rnd4.Next(255);
                              }
                              else
                              {
                                  int sa = rnd2.Next(255);
                                  if (sa > 128) sa = 255;
                                  else sa = 0;
                                  dst[RGB.R] = (byte)sa;
                                  dst[RGB.G] = dst[RGB.R];
                                  dst[RGB.B] = dst[RGB.R];
                              }
                          }
                          else
                          {
                              dst[RGB.R] = src[RGB.R];
                              dst[RGB.G] = src[RGB.G];
                              dst[RGB.B] = src[RGB.B];
                          }
                      }
                      src += offset;
                      dst += offset;
                  }
              }
          }


          // Both locks are released before returning, because GDI+ cannot use a bitmap while it is
          // locked.
          dstImg.UnlockBits(dstData);
          srcImg.UnlockBits(srcData);

          return dstImg;
      }


    }
}
