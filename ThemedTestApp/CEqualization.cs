/*
 * Equalizes an image's histogram: it counts how many pixels hold each level, turns the counts into
 * running totals, and maps each pixel to 255 times its level's running total divided by the pixel
 * count. Indexed 8bpp input is treated as one gray channel and written to a new grayscale bitmap.
 * Any other format is read as 24bpp, and red, green and blue are each equalized on their own
 * histogram. The source is only read, and a new bitmap of the same size is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge;
using AForge.Imaging;




namespace ThemedTestApp
{
    public sealed class CEqualization : Cfilter
    {
        unsafe public Bitmap Apply(Bitmap srcImg)
        {
            int Width = srcImg.Width;
            int Height = srcImg.Height;

           // Every format except 8bpp indexed is requested as 24bpp, and LockBits converts it, so
           // the loops below need only two layouts.
           PixelFormat fmt = srcImg.PixelFormat ==
				PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed :
					PixelFormat.Format24bppRgb;

           BitmapData src_d = srcImg.LockBits( new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, fmt ); 
           Bitmap Dst = ( fmt == PixelFormat.Format8bppIndexed ) ? AForge.Imaging.Image.CreateGrayscaleImage( Width, Height) : new Bitmap( Width, Height, fmt ); 
           BitmapData dst_d = Dst.LockBits( new Rectangle( 0, 0, Width, Height ), ImageLockMode.ReadWrite, fmt);

           
            int Stride = src_d.Stride;
            // Padding bytes at the end of each row. For example, width 5 at 24bpp uses 15 bytes of
            // a 16-byte stride, which leaves 1 byte to skip.
            int Extra_B = Stride - ( fmt == PixelFormat.Format8bppIndexed ? Width : ( Width * 3 ) );


            
            double[] PR = new double[256];
            double[] PG = new double[256];
            double[] PB = new double[256];
            double[] PV = new double[256];

            
            // These are per-level counts. Only TPV is filled for 8bpp input and only TPR, TPG and
            // TPB for 24bpp input; the others stay zero.
            double[] TPB = new double[256];
            double[] TPG = new double[256];
            double[] TPR = new double[256];
            double[] TPV = new double[256];

            for (int Index = 0; Index < 256; Index++)
            {
                TPB[Index] = 0;
                TPG[Index] = 0;
                TPR[Index] = 0;
                TPV[Index] = 0;

            }


            byte* Src_Ptr = (byte*) src_d.Scan0.ToPointer( ); 
            byte* Dst_Ptr = (byte*) dst_d.Scan0.ToPointer( );


            int Red, Green, Blue;
            if ( fmt == PixelFormat.Format8bppIndexed)
            {
                for ( int HC = 0; HC < Height; HC++)
                {
                    for ( int WC = 0; WC < Width; WC++, Src_Ptr++)
                    {
                        TPV[(int)*Src_Ptr]++;
                    }
                    Src_Ptr = Src_Ptr + Extra_B;
                }
            }
            else
            {


                for (int HC = 0; HC < Height; HC++)
                {
                    for (int WC = 0; WC < Width; WC++, Src_Ptr += 3)
                    {

                        Red = Src_Ptr[2];
                        Green = Src_Ptr[1];
                        Blue = Src_Ptr[0];


                        TPR[Red]++;
                        TPG[Green]++;
                        TPB[Blue]++;

                    }
                    Src_Ptr = Src_Ptr + Extra_B;
                }
            }

            // Builds running totals: each index holds the number of pixels at or below that level,
            // so index 255 reaches Width times Height for every channel that was counted.
            for ( int Index = 0; Index < 256; Index++)
            {

                if (Index == 0) PR[Index] = TPR[Index];
                else PR[Index] = PR[Index - 1] + TPR[Index];



                if (Index == 0) PG[Index] = TPG[Index];
                else PG[Index] = PG[Index - 1] + TPG[Index];



                if (Index == 0) PB[Index] = TPB[Index];
                else PB[Index] = PB[Index - 1] + TPB[Index];


                if (Index == 0) PV[Index] = TPV[Index];
                else PV[Index] = PV[Index - 1] + TPV[Index];


            }

            // The counting pass left Src_Ptr at the end of the data, so both pointers restart at
            // row 0.
            Src_Ptr = (byte*)src_d.Scan0.ToPointer();
            Dst_Ptr = (byte*)dst_d.Scan0.ToPointer();

            if (fmt == PixelFormat.Format8bppIndexed)
            {
                for (int HC = 0; HC < Height; HC++)
                {
                    // Example: with 100 pixels and 50 of them at or below a level, that level maps
                    // to 255*50/100 = 127.5, which the byte cast truncates to 127. The brightest
                    // level present maps to 255.
                    for (int WC = 0; WC < Width; WC++, Src_Ptr++, Dst_Ptr++)
                    {

                        (*Dst_Ptr) = (byte)((255 * (PV[*Src_Ptr])) / (Height * Width));


                    }

                    Src_Ptr = Src_Ptr + Extra_B;
                    Dst_Ptr = Dst_Ptr + Extra_B;
                }
            }
            else
            {
                for (int HC = 0; HC < Height; HC++)
                {
                    for (int WC = 0; WC < Width; WC++, Src_Ptr += 3, Dst_Ptr += 3)
                    {

                        Dst_Ptr[2] = (byte)((255 * PR[(int)Src_Ptr[2]]) / (Height * Width));
                        Dst_Ptr[1] = (byte)((255 * PG[(int)Src_Ptr[1]]) / (Height * Width));
                        Dst_Ptr[0] = (byte)((255 * PB[(int)Src_Ptr[0]]) / (Height * Width));

                    }

                    Src_Ptr = Src_Ptr + Extra_B;
                    Dst_Ptr = Dst_Ptr + Extra_B;
                }

            }
            Dst.UnlockBits(dst_d);
            srcImg.UnlockBits(src_d);

            return Dst;

        }

    }
}
