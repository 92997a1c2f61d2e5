/*
 * Builds a 256x256 24bpp image from four rows of colour values, Inputs[k, channel, position], with
 * each row filling one of four triangles that meet at the centre. The triangles are painted into
 * Map one after another, and later ones overwrite the diagonals they share with earlier ones. Map
 * is then copied out using its second index as the output column. Inputs must be at least 4 by 3
 * by 256.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
namespace Encryption
{
    class ArtificialImage
    {
        unsafe public Bitmap GetArtificialImageScheme1(int[, ,] Inputs)
        {
            int[, ,] Map = new int[3, 256, 256];

            Int32 Start = 0;
            Int32 End = 255;

            // Triangle taken from row 1 of Inputs. Each step in YY narrows the XX range by one at
            // both ends, so the range is empty once YY passes 127.
            for (int YY = 0; YY <= 255; YY++)
            {
                for (int XX = Start; XX <= End; XX++)
                {
                    Map[0, YY, XX] = Inputs[1, 0, XX];
                    Map[1, YY, XX] = Inputs[1, 1, XX];
                    Map[2, YY, XX] = Inputs[1, 2, XX];
                }
                Start += 1;
                End -= 1;
            }

            Start = 0;
            End = 255;
            for (int XX = 0; XX <= 255; XX++)
            {
                for (int YY = Start; YY <= End; YY++)
                {
                    Map[0, YY, XX] = Inputs[2, 0, YY];
                    Map[1, YY, XX] = Inputs[2, 1, YY];
                    Map[2, YY, XX] = Inputs[2, 2, YY];
                }
                Start += 1;
                End -= 1;
            }

            // Triangle taken from row 3, growing outward from the centre: a single YY at XX 128,
            // three at XX 129, up to YY 1..255 at XX 255.
            Start = 128;
            End = 128;
            for (int XX = 128; XX <= 255; XX++)
            {

                for (int YY = Start; YY <= End; YY++)
                {

                    Map[0, YY, XX] = Inputs[3, 0, YY];
                    Map[1, YY, XX] = Inputs[3, 1, YY];
                    Map[2, YY, XX] = Inputs[3, 2, YY];
                }
                Start -= 1;
                End += 1;
            }

            // Triangle taken from row 0. Start falls to 126 at XX 128 and climbs back to 253 at XX
            // 255, while End stays at 255.
            Start = 255;
            End = 255;
            for (int XX = 0; XX <= 255; XX++)
            {
                if (XX <= 128)
                    Start -= 1;

                if (XX > 128)
                    Start += 1;

                for (int YY = Start; YY <= End; YY++)
                {

                    Map[0, YY, XX] = Inputs[0, 0, XX];
                    Map[1, YY, XX] = Inputs[0, 1, XX];
                    Map[2, YY, XX] = Inputs[0, 2, XX];

                }
            }


            Bitmap newImage = new Bitmap(256, 256, PixelFormat.Format24bppRgb);
            BitmapData bitmapData = newImage.LockBits(new Rectangle(0, 0, 256, 256), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            int nOffset = bitmapData.Stride - bitmapData.Width * 3;

            byte* scan0 = (byte*)bitmapData.Scan0.ToPointer();
            for (int yi = 0; yi < 256; ++yi)
            {
                for (int xi = 0; xi < 256; ++xi)
                {
                    // Map channel 0 becomes red, 1 green and 2 blue. Each value is cast to byte,
                    // which keeps only its low 8 bits.
                    scan0[2] = (byte)Map[0, xi, yi];
                    scan0[1] = (byte)Map[1, xi, yi];
                    scan0[0] = (byte)Map[2, xi, yi];
                    scan0 += 3;
                }
                scan0 += nOffset;
            }
            newImage.UnlockBits(bitmapData);
            return newImage;
        }
    }
}
