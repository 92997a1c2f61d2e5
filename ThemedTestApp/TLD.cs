/*
 * Builds a 128-value texture feature for an image and compares two such features. extract runs the
 * image through CStreach and CLMFEOR, scales it to 64×64 and reads its gray levels into
 * grayScales. directionality then counts each inner pixel into a bin that combines its gradient
 * angle band with the nearest of eight luminance levels, and extract divides those counts by their
 * total into histogram. calculateMy, calculateSigma, directionality and both gradient methods read
 * grayScales and the size fields, so extract must run first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging.Filters;

namespace ThemedTestApp
{
    /// <summary>
    /// Pairs a distance score with the file it was computed for.
    /// </summary>
    class RetrievalResults
    {
        public double Deviation;
        public string Filename;

        public RetrievalResults(double Deviation,string Filename)
        {
            this.Deviation = Deviation;
            this.Filename = Filename;
        }
    }

    public class TLD
    {
        /// <summary>
        /// Centres of the eight luminance classes on the 0–255 gray scale; GetLumValue picks the
        /// nearest one.
        /// </summary>
        static double[] LumClassification = {3.18,22.68,54,90.13,125.8,162.57,202.25,243.64};
        /// <summary>
        /// Gray level per pixel, indexed [x, y] and filled by extract.
        /// </summary>
        int[,] grayScales;
        int imgWidth;
        int imgHeight;
        static int MAX_IMG_HEIGHT = 64;
        public double[] histogram;

        public TLD(){}

        //compute the mean of the image
        public double calculateMy()
        {
            double my = 0;
            for(int i=0;i<imgWidth;i++)
            {
                for(int j=0;j<imgHeight;j++)
                {
                    my += (grayScales[i,j]);
                }
            }
            my/=imgWidth*imgHeight;
            return my;
        }

        //compute the standard deviation of the image
        public double calculateSigma(double mean)
        {
            double sigma=0;
            for(int i=0;i<imgWidth;i++)
            {
                for(int j=0;j<imgHeight;j++)
                {
                    sigma += Math.Pow(grayScales[i,j]-mean,2);
                }
            }
            // Divides by the pixel count, not count minus one, so this is the population
            // deviation.
            sigma/=imgWidth*imgHeight;
            return Math.Sqrt(sigma);
        }

        //compute the directionality of the image
        public double[] directionality()
        {
            // 128 bins = 16 angle bands × 8 luminance classes; a pixel's bin is band * 8 + class,
            // at most 15 * 8 + 7 = 127.
            double[] dir = new double[128];
            // Band width 0.2 rad: π/2 + atan(...) lies in [0, π], so the band runs 0 to 15 (π /
            // 0.2 ≈ 15.7).
            double phi = 3.0/15.0;
            double deltaV=0.0f,deltaH= 0.0f;
            int quantPhi=-1;
            // Border pixels are skipped because the 3×3 gradient windows need a neighbour on every
            // side; a 64×64 image gives 62 × 62 = 3844 counts.
            for( int i = 1 ; i < imgWidth-1 ; i++ )
                for( int j = 1 ; j < imgHeight-1 ; j++ )
                {
                    deltaV = calculateDeltaV(i,j);
                    deltaH = calculateDeltaH(i,j);
                    // Example: deltaV = deltaH = 10 gives atan(1) = π/4 and (π/2 + π/4) / 0.2 ≈
                    // 11.8, so band 11. When only deltaH is 0 the quotient is ±infinity, atan
                    // gives ±π/2 and the band is 0 or 15.
                    if(deltaV==0 && deltaH==0)
                        quantPhi = 0;
                    else
                        quantPhi = (int)((Math.PI/2.0+Math.Atan(deltaV/deltaH))/phi);
                    dir[((quantPhi * 8) + GetLumValue(grayScales[i,j]))]++;
                }
            return dir;
        }

        //calculate the horizontal gradient
        public double calculateDeltaH(int x, int y)
        {
            // filterH[i, j] depends only on j, the y offset, so this sums the pixel at y+1 minus
            // the one at y-1 over columns x-1 to x+1. Requires 1 ≤ x ≤ imgWidth-2 and 1 ≤ y ≤
            // imgHeight-2.
            double result=0.0f;
            for(int i=0 ; i<3; i++)
                for(int j=0 ; j<3; j++)
                    result+=grayScales[x-1+i,y-1+j]*filterH[i,j];
            return result;
        }

        //calculate the vertical gradient
        public double calculateDeltaV(int x, int y)
        {
            // filterV[i, j] depends only on i, the x offset, so this sums the pixel at x+1 minus
            // the one at x-1 over rows y-1 to y+1.
            double result=0.0f;
            for(int i=0 ; i<3; i++)
                for(int j=0 ; j<3; j++)
                    result += grayScales[x-1+i,y-1+j]*filterV[i,j];
            return result;
        }
        //calculate the distance between the the query and target images
        public double getDistance(double[] targetFeature,double[] queryFeature)
        {
            // Squared Euclidean distance with no square root, starting at index 2 so the first two
            // entries are left out; queryFeature must be at least as long as targetFeature.
            double distance=0.0f;
            for( int i = 2 ; i < targetFeature.Length ; i++ )
            {
                distance += Math.Pow(targetFeature[i]-queryFeature[i],2);
            }
            return distance;
        }

        private static double[,] filterH = {{-1,0,1},{-1,0,1},{-1,0,1}};
        private static double[,] filterV = {{-1,-1,-1},{0,0,0},{1,1,1}};
        //image resize to 64*64
        private Bitmap ResizeBitmap(Bitmap b, double nWidth, double nHeight)
        {
            double ratio=0;
            double _nWidth = 0;
            double _nHeight = 0;
            if (b.Height > b.Width)
            {
                ratio = b.Height / nHeight;
                _nHeight = Convert.ToDouble(b.Height) / ratio;
                _nWidth = Convert.ToDouble(b.Width) / ratio;
            }
            else
            {
                ratio = b.Width / nWidth;
                _nHeight = Convert.ToDouble(b.Height) / ratio;
                _nWidth = Convert.ToDouble(b.Width) / ratio;
            }

            // The returned bitmap is always MAX_IMG_HEIGHT square (64×64), a new object from the
            // Bitmap(Image, Size) constructor; b is left for the caller to dispose.
            Size s = new Size();
            s.Width = MAX_IMG_HEIGHT;
            s.Height = MAX_IMG_HEIGHT;
            Bitmap result = new Bitmap(b,s);
            return result;
        }

        //main workflow
        public void extract(Bitmap image)
        {
            // Stretching and the OR filter act on the full-size image before it is resized.
            CStreach pStretch = new CStreach();
            // The caller's image is kept; each copy made below is disposed once the next is made.
            image = pStretch.Apply(image);
            CLMFEOR pOr = new CLMFEOR(3);
            using (Bitmap stretched = image) { image = pOr.Apply(stretched); }
            histogram = new double[128];

            using (Bitmap filtered = image) { image = ResizeBitmap(filtered, MAX_IMG_HEIGHT, MAX_IMG_HEIGHT); }

            this.imgWidth = image.Width;
            this.imgHeight = image.Height;

            double[] dir;

            this.grayScales = new int[imgWidth,imgHeight];
            // A source that is not 8bpp indexed is locked as 24bpp RGB, which stores each pixel as
            // three bytes in blue, green, red order.
            PixelFormat pxf = (image.PixelFormat == PixelFormat.Format8bppIndexed) ? PixelFormat.Format8bppIndexed :PixelFormat.Format24bppRgb; 
            
            // lock bitmap data
            BitmapData imageData = image.LockBits(new Rectangle(0, 0, imgWidth, imgHeight), ImageLockMode.ReadOnly, pxf);
           //unsafe code block
            unsafe
            {
                // Stride can exceed width * 3 because rows are padded; offset is that padding,
                // skipped at the end of each row.
                int offset = imageData.Stride - imageData.Width * 3;
                byte* imageRow = (byte*)imageData.Scan0.ToPointer();
                // for each row
                for (int y = 0; y < this.imgHeight; y++)
                {
                    // for each pixel
                    for (int x = 0; x < imgWidth; x++)
                    {
                        // Luma weights applied to blue, green and red: a pixel with B = 0, G =
                        // 255, R = 0 gives 0.587 * 255 ≈ 149.7, truncated to 149.
                        int temp = (int)(0.114 * (*imageRow) + 0.587 * (*(imageRow + 1)) + 0.299 * (*(imageRow + 2)));
                        this.grayScales[x, y] = temp;
                        imageRow += 3;//cross way of image
                    }
                    imageRow += offset;   
                }
            }
            //unlock bitmap
            image.UnlockBits(imageData);
            // The resized copy is only needed for the pixel read above.
            image.Dispose();

            dir = directionality();

            for (int i=0; i < 128; i++)
            {
                histogram[i] = dir[i];

            }
            // The sum equals the number of inner pixels, one count each (3844 for 64×64), so after
            // the division the 128 values add up to 1.
            double sum = 0;

            for (int i = 0; i < 128; i++)
            {
                sum += histogram[i];
            }

            for (int i = 0; i < 128; i++)
            {
                histogram[i] = histogram[i] / sum;
            }
        }

        //apply filter
        private Bitmap ApplyFilter(IFilter filter,Bitmap image)
        {
            return filter.Apply(image);
        }

        private int GetLumValue(int Value)
        {
            // Starting at 256 lets any 0–255 value match a class; with <= a tie goes to the later
            // class. Example: 38 is 15.32 from 22.68 and 16 from 54, so class 1.
            double min_dist = 256.0f;
            int min_index = 0;
            for (int i = 0; i < 8; i++)
            {
                if (Math.Abs(LumClassification[i] - Value) <= min_dist)
                {
                    min_dist = Math.Abs(LumClassification[i] - Value);
                    min_index = i;
                }
            }
            return min_index;
        }
    }
}
