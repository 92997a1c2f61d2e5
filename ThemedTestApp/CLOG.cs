/*
 * Applies a logarithmic mapping, out = C * ln(1 + in), to every channel of every pixel, which
 * raises dark values more than bright ones. Indexed 8bpp input is written to a new grayscale
 * bitmap. Any other format is read as 24bpp and written to a new 24bpp bitmap of the same size,
 * and the source is only read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge;
using AForge.Imaging;



namespace ThemedTestApp
{
    public sealed class CLOG : Cfilter
    {
        unsafe public Bitmap Apply(Bitmap srcImg)
        {

                        int Width = srcImg.Width;
                        int Height = srcImg.Height;

                        PixelFormat fmt = srcImg.PixelFormat ==
				PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed :
					PixelFormat.Format24bppRgb;


                        BitmapData src_d = srcImg.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, fmt);

                        Bitmap Dst = (fmt == PixelFormat.Format8bppIndexed) ? AForge.Imaging.Image.CreateGrayscaleImage(Width, Height) : new Bitmap(Width, Height, fmt);

                        BitmapData dst_d = Dst.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, fmt);

                        int Stride = src_d.Stride;
                        // Padding bytes at the end of each row, skipped after every row in both
                        // images.
                        int Extra_B = Stride - (fmt == PixelFormat.Format8bppIndexed ? Width : (Width * 3));



                        // Scales the curve so the top input lands on the top output: 45.986 *
                        // ln(256) is about 255.0, so 255 maps to 255 and 0 maps to 0.
                        const double C = 45.986;


                        byte* Src_Ptr = (byte*)src_d.Scan0.ToPointer();
                        byte* Dst_Ptr = (byte*)dst_d.Scan0.ToPointer();


                        if (fmt == PixelFormat.Format8bppIndexed)
                        {
                            for (int yi = 0; yi < Height; ++yi)
                            {
                                // Convert.ToInt32 rounds to the nearest integer. For example,
                                // input 1 gives 45.986 * ln 2 = 31.87, which is written as 32.
                                for (int xi = 0; xi < Width; ++xi, ++Src_Ptr, ++Dst_Ptr)
                                {
                                    (*Dst_Ptr) = (byte)Convert.ToInt32((C) * Math.Log(1 + Convert.ToDouble(*Src_Ptr), Math.E));

                                }
                                Src_Ptr += Extra_B;
                                Dst_Ptr += Extra_B;
                            }

                        }
                        else
                        {
                            for (int yi = 0; yi < Height; ++yi)
                            {
                                for (int xi = 0; xi < Width; ++xi, Src_Ptr+=3, Dst_Ptr+=3)
                                {
                                    // The same curve is applied to red at offset 2, green at 1 and
                                    // blue at 0, each independently of the others.
                                    Dst_Ptr[2] = (byte)Convert.ToInt32((C) * Math.Log(1 + Convert.ToDouble(Src_Ptr[2]), Math.E));
                                    Dst_Ptr[1] = (byte)Convert.ToInt32((C) * Math.Log(1 + Convert.ToDouble(Src_Ptr[1]), Math.E));
                                    Dst_Ptr[0] = (byte)Convert.ToInt32((C) * Math.Log(1 + Convert.ToDouble(Src_Ptr[0]), Math.E));


                                }
                                Src_Ptr += Extra_B;
                                Dst_Ptr += Extra_B;
                         
                            }
                        }


                        Dst.UnlockBits(dst_d);
                        srcImg.UnlockBits(src_d);
                        
                        return Dst;

        }
    }
}
