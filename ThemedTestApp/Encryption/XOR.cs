/*
 * Runs a 3x3 XOR filter over a 24bpp copy of an image. Each output channel value is the XOR of the
 * nine values in the 3x3 block around it, and the image wraps at its edges, so the left column
 * neighbours the right one and the top row neighbours the bottom one. ApplyFilter copies the
 * pixels into the ImageTable field, fills FiltedImageTable in three passes (interior, edge strips,
 * corners), and then writes that table into a new bitmap. Both tables are instance fields, so each
 * call overwrites the data of the previous call.
 */
using System.Drawing.Imaging;
using System.Drawing;

namespace Encryption
{
    class XOR
    {
        /// <summary>
        /// Returns a new bitmap and only reads the source. A source wider or taller than 256 pixels
        /// does not fit ImageTable and fails with an index error while it is copied in.
        /// </summary>
        unsafe public Bitmap ApplyFilter(Bitmap bmpimg, int Repeat)
        {
            // Requesting Format24bppRgb makes LockBits return three bytes per pixel in blue,
            // green, red order, whatever the source format is.
            BitmapData bitmapData = bmpimg.LockBits(new Rectangle(0, 0, bmpimg.Width, bmpimg.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            byte* scan0 = (byte*)bitmapData.Scan0;
            // Padding bytes at the end of each row. For example, width 10 needs 30 bytes, and a
            // stride of 32 leaves 2 to skip.
            int nOffset = bitmapData.Stride - bitmapData.Width * 3;
            int red = 0, green = 0, blue = 0;
            for (int yi = 0; yi < bitmapData.Height; ++yi)
            {
                for (int xi = 0; xi < bitmapData.Width; ++xi)
                {
                    red = scan0[2];
                    green = scan0[1];
                    blue = scan0[0];

                    // Stored as [channel, x, y] with x first; every later index in this method
                    // follows that order.
                    ImageTable[0, xi, yi] = red;
                    ImageTable[1, xi, yi] = green;
                    ImageTable[2, xi, yi] = blue;

                    scan0 += 3;
                }
                scan0 += nOffset;
            }
            // Unlocked right after the copy, because the filter reads only ImageTable from here
            // on.
            bmpimg.UnlockBits(bitmapData);


            // t is the height and w the width; each wraps its own index.
            int t = bitmapData.Height;
            // bitmapData is already unlocked, but its Width and Height are plain values kept in
            // the object, so they can still be read.
            int w = bitmapData.Width;

            // t1 is the last row index and t2 the one before it, w1 and w2 the same for columns.
            // With t = 256 these are 255 and 254. Wrapped neighbours index these directly.
            int t1 = bitmapData.Height - 1;
            int t2 = bitmapData.Height - 2;
            int w1 = w - 1;
            int w2 = w - 2;

            // This handles the interior only, with rows 1..t2 and columns 1..w2. The outer ring is
            // filled by the wrap-around blocks that follow, so every cell of the w x t output is
            // written before it is copied out.
            for (int y = 1; y <= t2; y++)
                for (int x = 1; x <= w2; ++x)
                {
                    // XOR of the nine red values. Example: in a flat area where all nine are 200,
                    // the result is 200, because eight of the copies cancel in pairs. The XOR of
                    // byte values never exceeds 255, so the later byte cast loses nothing.
                    FiltedImageTable[0, x, y] = ImageTable[0, x - 1, y - 1] ^ ImageTable[0, x - 1, y] ^ ImageTable[0, x - 1, y + 1] ^
                                 ImageTable[0, x, y - 1] ^ ImageTable[0, x, y] ^ ImageTable[0, x, y + 1] ^
                                 ImageTable[0, x + 1, y - 1] ^ ImageTable[0, x + 1, y] ^ ImageTable[0, x + 1, y + 1];

                    // Green and blue repeat the red pattern on channels 1 and 2.
                    FiltedImageTable[1, x, y] = ImageTable[1, x - 1, y - 1] ^ ImageTable[1, x - 1, y] ^ ImageTable[1, x - 1, y + 1] ^
                                                     ImageTable[1, x, y - 1] ^ ImageTable[1, x, y] ^ ImageTable[1, x, y + 1] ^
                                                     ImageTable[1, x + 1, y - 1] ^ ImageTable[1, x + 1, y] ^ ImageTable[1, x + 1, y + 1];

                    FiltedImageTable[2, x, y] = ImageTable[2, x - 1, y - 1] ^ ImageTable[2, x - 1, y] ^ ImageTable[2, x - 1, y + 1] ^
                                                   ImageTable[2, x, y - 1] ^ ImageTable[2, x, y] ^ ImageTable[2, x, y + 1] ^
                                                   ImageTable[2, x + 1, y - 1] ^ ImageTable[2, x + 1, y] ^ ImageTable[2, x + 1, y + 1];

                }


            // These are the edge strips, excluding the corners. Column 0 takes its left neighbour
            // from column w1, and column w1 takes its right neighbour from column 0. Rows 0 and t1
            // do the same vertically. The loop runs to the longer side: past the shorter one it
            // writes only corner cells, which the corner blocks below set again, or cells outside
            // the output.
            for (int y = 1; y <= System.Math.Max(t2, w2); y++)
            {
                // Column 0 combines columns w1, 1 and 0 over rows y-1, y and y+1. The order of XOR
                // terms does not change the result.
                FiltedImageTable[0, 0, y] = ImageTable[0, w1, y - 1] ^ ImageTable[0, w1, y] ^ ImageTable[0, w1, y + 1] ^
                                                        ImageTable[0, 1, y - 1] ^ ImageTable[0, 1, y] ^ ImageTable[0, 1, y + 1] ^
                                                        ImageTable[0, 0, y - 1] ^ ImageTable[0, 0, y] ^ ImageTable[0, 0, y + 1];


                FiltedImageTable[1, 0, y] = ImageTable[1, w1, y - 1] ^ ImageTable[1, w1, y] ^ ImageTable[1, w1, y + 1] ^
                                                        ImageTable[1, 1, y - 1] ^ ImageTable[1, 1, y] ^ ImageTable[1, 1, y + 1] ^
                                                        ImageTable[1, 0, y - 1] ^ ImageTable[1, 0, y] ^ ImageTable[1, 0, y + 1];


                FiltedImageTable[2, 0, y] = ImageTable[2, w1, y - 1] ^ ImageTable[2, w1, y] ^ ImageTable[2, w1, y + 1] ^
                                                      ImageTable[2, 1, y - 1] ^ ImageTable[2, 1, y] ^ ImageTable[2, 1, y + 1] ^
                                                      ImageTable[2, 0, y - 1] ^ ImageTable[2, 0, y] ^ ImageTable[2, 0, y + 1];

                // Here y serves as the column: this is row 0 at column y, taking its upper
                // neighbours from row t1.
                FiltedImageTable[0, y, 0] = ImageTable[0, y - 1, t1] ^ ImageTable[0, y - 1, 0] ^ ImageTable[0, y - 1, 1] ^
                                                       ImageTable[0, y, t1] ^ ImageTable[0, y, 0] ^ ImageTable[0, y, 1] ^
                                                       ImageTable[0, y + 1, t1] ^ ImageTable[0, y + 1, 0] ^ ImageTable[0, y + 1, 1];

                FiltedImageTable[1, y, 0] = ImageTable[1, y - 1, t1] ^ ImageTable[1, y - 1, 0] ^ ImageTable[1, y - 1, 1] ^
                                                       ImageTable[1, y, t1] ^ ImageTable[1, y, 0] ^ ImageTable[1, y, 1] ^
                                                       ImageTable[1, y + 1, t1] ^ ImageTable[1, y + 1, 0] ^ ImageTable[1, y + 1, 1];


                FiltedImageTable[2, y, 0] = ImageTable[2, y - 1, t1] ^ ImageTable[2, y - 1, 0] ^ ImageTable[2, y - 1, 1] ^
                                                      ImageTable[2, y, t1] ^ ImageTable[2, y, 0] ^ ImageTable[2, y, 1] ^
                                                      ImageTable[2, y + 1, t1] ^ ImageTable[2, y + 1, 0] ^ ImageTable[2, y + 1, 1];



                // Column w1 combines columns w2 and w1 with column 0 as its right neighbour.
                FiltedImageTable[0, w1, y] = ImageTable[0, w2, y - 1] ^ ImageTable[0, w2, y] ^ ImageTable[0, w2, y + 1] ^
                                              ImageTable[0, w1, y - 1] ^ ImageTable[0, w1, y] ^ ImageTable[0, w1, y + 1] ^
                                              ImageTable[0, 0, y - 1] ^ ImageTable[0, 0, y] ^ ImageTable[0, 0, y + 1];


                FiltedImageTable[1, w1, y] = ImageTable[1, w2, y - 1] ^ ImageTable[1, w2, y] ^ ImageTable[1, w2, y + 1] ^
                                             ImageTable[1, w1, y - 1] ^ ImageTable[1, w1, y] ^ ImageTable[1, w1, y + 1] ^
                                             ImageTable[1, 0, y - 1] ^ ImageTable[1, 0, y] ^ ImageTable[1, 0, y + 1];


                FiltedImageTable[2, w1, y] = ImageTable[2, w2, y - 1] ^ ImageTable[2, w2, y] ^ ImageTable[2, w2, y + 1] ^
                                             ImageTable[2, w1, y - 1] ^ ImageTable[2, w1, y] ^ ImageTable[2, w1, y + 1] ^
                                             ImageTable[2, 0, y - 1] ^ ImageTable[2, 0, y] ^ ImageTable[2, 0, y + 1];

                // Row t1 at column y combines rows t2 and t1 with row 0 as its lower neighbour.
                FiltedImageTable[0, y, t1] = ImageTable[0, y - 1, t2] ^ ImageTable[0, y - 1, t1] ^ ImageTable[0, y - 1, 0] ^
                                             ImageTable[0, y, t2] ^ ImageTable[0, y, t1] ^ ImageTable[0, y, 0] ^
                                             ImageTable[0, y + 1, t2] ^ ImageTable[0, y + 1, t1] ^ ImageTable[0, y + 1, 0];


                FiltedImageTable[1, y, t1] = ImageTable[1, y - 1, t2] ^ ImageTable[1, y - 1, t1] ^ ImageTable[1, y - 1, 0] ^
                                             ImageTable[1, y, t2] ^ ImageTable[1, y, t1] ^ ImageTable[1, y, 0] ^
                                             ImageTable[1, y + 1, t2] ^ ImageTable[1, y + 1, t1] ^ ImageTable[1, y + 1, 0];


                FiltedImageTable[2, y, t1] = ImageTable[2, y - 1, t2] ^ ImageTable[2, y - 1, t1] ^ ImageTable[2, y - 1, 0] ^
                                            ImageTable[2, y, t2] ^ ImageTable[2, y, t1] ^ ImageTable[2, y, 0] ^
                                             ImageTable[2, y + 1, t2] ^ ImageTable[2, y + 1, t1] ^ ImageTable[2, y + 1, 0];

            }

            // The four corners wrap in both directions at once. For example, (0,0) combines
            // columns w1, 0 and 1 with rows t1, 0 and 1.
            FiltedImageTable[0, 0, 0] = ImageTable[0, w1, t1] ^ ImageTable[0, w1, 0] ^ ImageTable[0, w1, 1] ^
                                         ImageTable[0, 0, t1] ^ ImageTable[0, 0, 0] ^ ImageTable[0, 0, 1] ^
                                         ImageTable[0, 1, t1] ^ ImageTable[0, 1, 0] ^ ImageTable[0, 1, 1];


            FiltedImageTable[1, 0, 0] = ImageTable[1, w1, t1] ^ ImageTable[1, w1, 0] ^ ImageTable[1, w1, 1] ^
                                             ImageTable[1, 0, t1] ^ ImageTable[1, 0, 0] ^ ImageTable[1, 0, 1] ^
                                             ImageTable[1, 1, t1] ^ ImageTable[1, 1, 0] ^ ImageTable[1, 1, 1];


            FiltedImageTable[2, 0, 0] = ImageTable[2, w1, t1] ^ ImageTable[2, w1, 0] ^ ImageTable[2, w1, 1] ^
                                            ImageTable[2, 0, t1] ^ ImageTable[2, 0, 0] ^ ImageTable[2, 0, 1] ^
                                            ImageTable[2, 1, t1] ^ ImageTable[2, 1, 0] ^ ImageTable[2, 1, 1];




            // Top-right corner: columns w2, w1 and the wrapped column 0, over the wrapped row t1
            // and rows 0 and 1.
            FiltedImageTable[0, w1, 0] = ImageTable[0, w2, t1] ^ ImageTable[0, w2, 0] ^ ImageTable[0, w2, 1] ^
                                        ImageTable[0, w1, t1] ^ ImageTable[0, w1, 0] ^ ImageTable[0, w1, 1] ^
                                        ImageTable[0, 0, t1] ^ ImageTable[0, 0, 0] ^ ImageTable[0, 0, 1];


            FiltedImageTable[1, w1, 0] = ImageTable[1, w2, t1] ^ ImageTable[1, w2, 0] ^ ImageTable[1, w2, 1] ^
                                          ImageTable[1, w1, t1] ^ ImageTable[1, w1, 0] ^ ImageTable[1, w1, 1] ^
                                          ImageTable[1, 0, t1] ^ ImageTable[1, 0, 0] ^ ImageTable[1, 0, 1];


            FiltedImageTable[2, w1, 0] = ImageTable[2, w2, t1] ^ ImageTable[2, w2, 0] ^ ImageTable[2, w2, 1] ^
                                         ImageTable[2, w1, t1] ^ ImageTable[2, w1, 0] ^ ImageTable[2, w1, 1] ^
                                         ImageTable[2, 0, t1] ^ ImageTable[2, 0, 0] ^ ImageTable[2, 0, 1];

            // Bottom-left corner: the wrapped column w1 and columns 0 and 1, over rows t2 and t1
            // and the wrapped row 0.
            FiltedImageTable[0, 0, t1] = ImageTable[0, w1, t2] ^ ImageTable[0, w1, t1] ^ ImageTable[0, w1, 0] ^
                                        ImageTable[0, 0, t2] ^ ImageTable[0, 0, t1] ^ ImageTable[0, 0, 0] ^
                                         ImageTable[0, 1, t2] ^ ImageTable[0, 1, t1] ^ ImageTable[0, 1, 0];


            FiltedImageTable[1, 0, t1] = ImageTable[1, w1, t2] ^ ImageTable[1, w1, t1] ^ ImageTable[1, w1, 0] ^
                                           ImageTable[1, 0, t2] ^ ImageTable[1, 0, t1] ^ ImageTable[1, 0, 0] ^
                                           ImageTable[1, 1, t2] ^ ImageTable[1, 1, t1] ^ ImageTable[1, 1, 0];


            FiltedImageTable[2, 0, t1] = ImageTable[2, w1, t2] ^ ImageTable[2, w1, t1] ^ ImageTable[2, w1, 0] ^
                                          ImageTable[2, 0, t2] ^ ImageTable[2, 0, t1] ^ ImageTable[2, 0, 0] ^
                                          ImageTable[2, 1, t2] ^ ImageTable[2, 1, t1] ^ ImageTable[2, 1, 0];


            // Bottom-right corner: columns w2, w1 and 0 over rows t2, t1 and 0, wrapping in both
            // directions.
            FiltedImageTable[0, w1, t1] = ImageTable[0, w2, t2] ^ ImageTable[0, w2, t1] ^ ImageTable[0, w2, 0] ^
                                           ImageTable[0, w1, t2] ^ ImageTable[0, w1, t1] ^ ImageTable[0, w1, 0] ^
                                            ImageTable[0, 0, t2] ^ ImageTable[0, 0, t1] ^ ImageTable[0, 0, 0];


            FiltedImageTable[1, w1, t1] = ImageTable[1, w2, t2] ^ ImageTable[1, w2, t1] ^ ImageTable[1, w2, 0] ^
                                           ImageTable[1, w1, t2] ^ ImageTable[1, w1, t1] ^ ImageTable[1, w1, 0] ^
                                            ImageTable[1, 0, t2] ^ ImageTable[1, 0, t1] ^ ImageTable[1, 0, 0];


            FiltedImageTable[2, w1, t1] = ImageTable[2, w2, t2] ^ ImageTable[2, w2, t1] ^ ImageTable[2, w2, 0] ^
                                           ImageTable[2, w1, t2] ^ ImageTable[2, w1, t1] ^ ImageTable[2, w1, 0] ^
                                            ImageTable[2, 0, t2] ^ ImageTable[2, 0, t1] ^ ImageTable[2, 0, 0];


            // The output is w x t, the source size. Only the inner w x t of the 258x258
            // FiltedImageTable is written here.
            Bitmap newImage = new Bitmap(w, t, PixelFormat.Format24bppRgb);
            // Locked for writing, so the pixels written through the pointer are kept on UnlockBits.
            bitmapData = newImage.LockBits(new Rectangle(0, 0, w, t), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Padding bytes at the end of each row of the new bitmap, skipped after every row.
            nOffset = bitmapData.Stride - bitmapData.Width * 3;

            scan0 = (byte*)bitmapData.Scan0.ToPointer();
            // Reads FiltedImageTable[c, xi, yi], which matches the x-first layout used when
            // filling it.
            for (int yi = 0; yi < t; ++yi)
            {
                for (int xi = 0; xi < w; ++xi)
                {
                    // Channel 0 goes to the red byte at offset 2 and channel 2 to the blue byte at
                    // offset 0, which reverses the mapping used when reading.
                    scan0[2] = (byte)FiltedImageTable[0, xi, yi];
                    scan0[1] = (byte)FiltedImageTable[1, xi, yi];
                    scan0[0] = (byte)FiltedImageTable[2, xi, yi];
                    scan0 += 3;
                }
                scan0 += nOffset;
            }
            newImage.UnlockBits(bitmapData);

            return newImage;
        }


        /// <summary>
        /// Copy of the source in [channel, x, y] order, 256 per side, which limits the input to 256
        /// by 256.
        /// </summary>
        int[,,] ImageTable = new int[3, 256, 256];
        /// <summary>
        /// Filtered values in the same [channel, x, y] layout, 258 per side. The output loop reads
        /// them back for x below w and y below t.
        /// </summary>
        int[,,] FiltedImageTable = new int[3, 256 + 2, 256 + 2];
    }
}
