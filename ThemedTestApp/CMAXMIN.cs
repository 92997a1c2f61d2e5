/*
 * Replaces each channel value with the minimum or the maximum of its 3x3 neighbourhood, whichever
 * is closer to the original value. Neighbours that fall outside the image are left out, so border
 * pixels use a smaller window. Indexed 8bpp input is filtered as one channel into a new grayscale
 * bitmap. Other formats are read as 24bpp, with red, green and blue each filtered on its own. The
 * window is always read from the unchanged source, so results written earlier never feed into
 * later pixels.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge;
using AForge.Imaging;


namespace ThemedTestApp
{
    public class CMAXMIN : Cfilter 
    {
        public CMAXMIN()
        { }
        unsafe public Bitmap Apply(Bitmap srcImg)
        {
              int Width = srcImg.Width;
              int Height = srcImg.Height;
               
                PixelFormat fmt = srcImg.PixelFormat ==
				PixelFormat.Format8bppIndexed ? PixelFormat.Format8bppIndexed :
					PixelFormat.Format24bppRgb;

        
           BitmapData src_d = srcImg.LockBits( new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, fmt ); 
           Bitmap Dst = ( fmt == PixelFormat.Format8bppIndexed ) ? AForge.Imaging.Image.CreateGrayscaleImage( Width, Height) : new Bitmap( Width, Height, fmt ); 
           BitmapData dst_d = Dst.LockBits( new Rectangle( 0, 0, Width, Height ), ImageLockMode.ReadWrite, fmt); 

        
           int Stride = src_d.Stride;
           int Extra_B = Stride - ( fmt == PixelFormat.Format8bppIndexed ? Width : ( Width * 3 ) ); 
           int i, j, x, y, Dx, Dy, Row, Col;
           byte Min_Blue = 255, Min_Green = 255, Min_Red = 255;
           byte Max_Blue = 0, Max_Green = 0, Max_Red = 0;
           // The loops fix the window at 3 by 3; Radius only turns the loop counters 0..2 into
           // offsets -1..1.
           int Radius = 1;
                

          // Src_Ptr tracks the current pixel. Each neighbour is reached from it by Dy rows times
          // Stride plus Dx pixels.
          byte* Src_Ptr = (byte*) src_d.Scan0.ToPointer( ); 
          byte* Dst_Ptr = (byte*) dst_d.Scan0.ToPointer( );

            byte* PixPtr;
         
       if ( fmt == PixelFormat.Format8bppIndexed) 
       {
       for ( y = 0; y < Height; y++)
       {
       for (x = 0; x < Width; x++, Src_Ptr++, Dst_Ptr++)
                {
                    // Reset for every pixel so that values from the previous window do not carry
                    // over.
                    Min_Blue = 255;
                    Max_Blue = 0;
        for (j = 0; j < 3; j++)
        {
                        Dy = j - Radius;
                        Row = y + Dy;
                        // A row above the image is skipped. A row below the image ends the window,
                        // because every later row is further down.
                        if (Row < 0)
                            continue;
                        if (Row >= Height) break;
                        for (i = 0; i < 3; i++)
                        {
                            Dx = i - Radius;
                            Col = x + Dx;
                            // Columns outside the image are skipped, but the rest of the row is
                            // still scanned.
                            if (Col < 0) continue;
                            else if (Col >= Width) continue;
                        

                        if (Src_Ptr[Dy * Stride + Dx] <= Min_Blue)
                                Min_Blue = Src_Ptr[Dy * Stride + Dx];
                        if (Src_Ptr[Dy * Stride + Dx] >= Max_Blue)
                                Max_Blue = Src_Ptr[Dy * Stride + Dx];
                        }
                    }
          // Ties go to the maximum. Example: for value 100 with window min 90 and max 120, 20 <=
          // 10 is false, so 90 is written. With max 110 the test is 10 <= 10, so 110 is written.
          if ( Max_Blue - *Src_Ptr <= *Src_Ptr - Min_Blue ) *Dst_Ptr = Max_Blue;
          else *Dst_Ptr = Min_Blue;



                }
                Src_Ptr = Src_Ptr + Extra_B;
                Dst_Ptr = Dst_Ptr + Extra_B;
       }
            }
           
   
      
       else if ( fmt == PixelFormat.Format24bppRgb )
       {
        for ( y = 0; y < Height; y++)
        {
	for ( x = 0; x < Width; x++, Src_Ptr += 3, Dst_Ptr += 3 ) 
	{
            Min_Red = 255;
            Min_Green = 255;
            Min_Blue = 255;

            Max_Red = 0;
            Max_Green = 0;
            Max_Blue = 0;



        for (j = 0; j < 3; j++)
        {
                        Dy = j - Radius;
                        Row = y + Dy;
                        if (Row < 0)
                            continue;
                        if (Row >= Height) break;
                        for (i = 0; i < 3; i++)
                        {
                            Dx = i - Radius;
                            Col = x + Dx;
                            // Only the address is computed here; it is dereferenced only after the
                            // column checks below pass.
                            PixPtr = &Src_Ptr[Dy * Stride + Dx * 3];
                            if (Col < 0) continue;
                            else if (Col >= Width) continue;
              
              if ( PixPtr[2] <= Min_Red )
                                Min_Red = PixPtr[2];
              if ( PixPtr[1] <= Min_Green )
                                Min_Green = PixPtr[1];
              if ( PixPtr[0] <= Min_Blue )
                                Min_Blue = PixPtr[0];

              if ( PixPtr[2] >= Max_Red)
                                Max_Red = PixPtr[2];
              if (PixPtr[1] >= Max_Green)
                                Max_Green = PixPtr[1];
              if (PixPtr[0] >= Max_Blue)
                                Max_Blue = PixPtr[0];
                        }
          }
          // Makes the same nearer-extreme choice as the gray branch, separately for each channel.
          if ( Max_Red - Src_Ptr[2] <= Src_Ptr[2] - Min_Red ) Dst_Ptr[2] = Max_Red;
          else Dst_Ptr[2] = Min_Red;

          if ( Max_Green - Src_Ptr[1] <= Src_Ptr[1] - Min_Green ) Dst_Ptr[1] = Max_Green;
          else Dst_Ptr[1] = Min_Green;

          if ( Max_Blue - Src_Ptr[0] <= Src_Ptr[0] - Min_Blue ) Dst_Ptr[0] = Max_Blue;
          else Dst_Ptr[0] = Min_Blue;

         }

        // Skips the source's row padding in both images.
        Src_Ptr = Src_Ptr + Extra_B;
        Dst_Ptr = Dst_Ptr + Extra_B;
        }
         }
        
      Dst.UnlockBits( dst_d ); 
      srcImg.UnlockBits( src_d );
      return Dst;
        }
    }
}
