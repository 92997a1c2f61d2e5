/*
 * Loads an image, measures each color channel on a block-averaged and box-filtered copy of it, and
 * uses those measurements to build per-level correction curves that a background worker applies to
 * the full-resolution pixels. button1_Click_1 fills R, G, B, imsize_x and imsize_y, along with the
 * shared statistics meanR to maxB, sdR to sdB, mR, mG, mB and degree, and then enables the run
 * button. button2_Click starts backgroundWorker1, whose DoWork reads those fields and the method
 * radio buttons. DoWork builds two results for every pixel: one through a curve blended with the
 * identity by degree percent, and one through the full curve, optionally followed by a luminance
 * stretch to [0,255]. The DesignImage methods turn channel arrays into bitmaps for the picture
 * boxes, and SaveImage writes either result on request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ThemedTestApp
{
    public partial class Adaptivefiltering : Form
    {
        #region Definition of Global Variables

        // Input Image //
        private System.Drawing.Bitmap Test;
        // Output Images //
        private byte[,] R;
        /// <summary>
        /// G and B, like R, hold the loaded image's channels indexed [row, column]. button1_Click_1
        /// fills all three together, and the worker reads them as the input to both corrections and
        /// as the reference for the Lab distances.
        /// </summary>
        private byte[,] G;
        private byte[,] B;
        /// <summary>
        /// Height and width in pixels of the loaded image. The worker sizes every one of its arrays
        /// from these, so they must always match R, G and B, which button1_Click_1 sets in the same
        /// pass.
        /// </summary>
        int imsize_y, imsize_x;
        #endregion

        #region Definitions

        /// <summary>
        /// Builds the controls and wires their events. The run button and both save items start
        /// disabled; an analysed image enables the first, and a finished run enables the others.
        /// </summary>
        public Adaptivefiltering()
        {
            InitializeComponent();

        }


        #endregion

        #region Image Designers

        /// <summary>
        /// Copies three channel arrays, indexed [row, column] and at least Height by Width, into a
        /// new 24-bit bitmap and shows it in pictureBox2, the full-correction view. Format24bppRgb
        /// stores each pixel as blue, green, red, so red goes to offset 2. The method touches a
        /// control, so it must run on the UI thread; the worker reaches it only through Invoke.
        /// </summary>
        private unsafe void DesignImage1(byte[,] R, byte[,] G, byte[,] B, int Width, int Height)
        {

            System.Drawing.Bitmap Output = new System.Drawing.Bitmap(Width, Height);

            System.Drawing.Imaging.BitmapData Datao = Output.LockBits(
               new System.Drawing.Rectangle(0, 0, Output.Width, Output.Height),
               System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // Dinamik Fotoğrafın(byte) başlangıç pointerı //
            byte* pixelo = (byte*)(void*)Datao.Scan0;
            // Dinamik Fotoğrafın byte başına düşen alan //
            int padingo = Datao.Stride - Datao.Width * 3;

            for (int y = 0; y < Datao.Height; y++)
            {
                for (int x = 0; x < Datao.Width; x++)
                {

                    pixelo[2] = R[y, x];
                    pixelo[1] = G[y, x];
                    pixelo[0] = B[y, x];

                    // Steps to the next pixel; each pixel in this format is exactly three bytes.
                    pixelo += 3;

                }
                // Stride rounds each row up to a multiple of four bytes. For example, width 5
                // gives 15 data bytes and a stride of 16, so padingo is 1 and the pointer skips
                // that byte to reach the start of the next row.
                pixelo += padingo;
            }

            // tüm byte ları verilen degerlere göre üretip belleğe boşalt //
            Output.UnlockBits(Datao);
            pictureBox2.Image = Output;
        }

        /// <summary>
        /// Same copy as DesignImage1, but the bitmap goes to pictureBox3, the "Adaptive Method"
        /// box, which shows the blended result the worker passes in.
        /// </summary>
        private unsafe void DesignImage2(byte[,] R, byte[,] G, byte[,] B, int Width, int Height)
        {
            System.Drawing.Bitmap Output = new System.Drawing.Bitmap(Width, Height);

            System.Drawing.Imaging.BitmapData Datao = Output.LockBits(
               new System.Drawing.Rectangle(0, 0, Output.Width, Output.Height),
               System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // Dinamik Fotoğrafın(byte) başlangıç pointerı //
            byte* pixelo = (byte*)(void*)Datao.Scan0;
            // Dinamik Fotoğrafın byte başına düşen alan //
            int padingo = Datao.Stride - Datao.Width * 3;

            for (int y = 0; y < Datao.Height; y++)
            {
                for (int x = 0; x < Datao.Width; x++)
                {
                    
                    pixelo[2] = R[y, x];
                    pixelo[1] = G[y, x];
                    pixelo[0] = B[y, x];

                    pixelo += 3;

                }
                pixelo += padingo;
            }

            // tüm byte ları verilen degerlere göre üretip belleğe boşalt //
            Output.UnlockBits(Datao);
            pictureBox3.Image = Output;
        }

        /// <summary>
        /// Same copy again, for pictureBox5 on the "Low passed" tab. button1_Click_1 calls it with
        /// the box-filtered image, which is smaller than the original by the block factor N in each
        /// direction.
        /// </summary>
        private unsafe void DesignImage3(byte[,] R, byte[,] G, byte[,] B, int Width, int Height)
        {
            System.Drawing.Bitmap Output = new System.Drawing.Bitmap(Width, Height);

            System.Drawing.Imaging.BitmapData Datao = Output.LockBits(
               new System.Drawing.Rectangle(0, 0, Output.Width, Output.Height),
               System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // Dinamik Fotoğrafın(byte) başlangıç pointerı //
            byte* pixelo = (byte*)(void*)Datao.Scan0;
            // Dinamik Fotoğrafın byte başına düşen alan //
            int padingo = Datao.Stride - Datao.Width * 3;

            for (int y = 0; y < Datao.Height; y++)
            {
                for (int x = 0; x < Datao.Width; x++)
                {

                    pixelo[2] = R[y, x];
                    pixelo[1] = G[y, x];
                    pixelo[0] = B[y, x];

                    pixelo += 3;

                }
                pixelo += padingo;
            }

            // tüm byte ları verilen degerlere göre üretip belleğe boşalt //
            Output.UnlockBits(Datao);
            pictureBox5.Image = Output;
        }

        /// <summary>
        /// Styles a ZedGraph control as a plain bar histogram. Point values show on hover; grids,
        /// title and legend are hidden; and the x axis is fixed to 0..Length. Previous curves are
        /// cleared before the single dark-gray bar series from CenterPoints is added, so repeated
        /// calls replace the chart instead of stacking bars. AxisChange then recomputes the axis
        /// ranges from the new data, and Invalidate repaints the control.
        /// </summary>
        private void FormatingBHDiagrams(ZedGraph.ZedGraphControl PaneL, ZedGraph.PointPairList CenterPoints, int Length)
        {
            PaneL.IsShowPointValues = true;
            PaneL.GraphPane.Fill.Color = Color.Gainsboro;
            PaneL.GraphPane.YAxis.MajorGrid.IsVisible = false;
            PaneL.GraphPane.XAxis.MajorGrid.IsVisible = false;
            PaneL.GraphPane.Title.IsVisible = false;
            PaneL.GraphPane.Legend.IsVisible = false;

            PaneL.GraphPane.XAxis.Scale.Max = Length;
            PaneL.GraphPane.XAxis.Scale.Min = 0;

            PaneL.GraphPane.Title.Text = "";


            PaneL.GraphPane.CurveList.Clear();
            ZedGraph.BarItem MyCurve = PaneL.GraphPane.AddBar("", CenterPoints, Color.DarkGray);
            MyCurve.Bar.Border.Width = 0.01f;

            PaneL.AxisChange();
            PaneL.Invalidate();
        }
        #endregion

        /// <summary>
        /// Runs whenever radioButton1 turns on or off, but only the turning-off case acts. All
        /// three buttons share groupBox5, so turning off means another one was chosen. If that is
        /// not radioButton3, the code takes radioButton2 and names the full-correction box after
        /// the Bipolar method; otherwise it names the box after White Patch. When radioButton1
        /// itself is chosen, the handler of the button being turned off sets the title.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButton1.Checked && radioButton3.Checked != true)
            {
                radioButton2.Checked = true;
                groupBox2.Text = "Grey World + Bipolar";

            }
            else if (!radioButton1.Checked && radioButton3.Checked)
            {
                // radioButton3 is already checked in this branch, so the assignment changes
                // nothing, and only the title update matters.
                radioButton3.Checked = true;
                groupBox2.Text = "Grey World + White Patch Correction";
            }
        }

        /// <summary>
        /// Same pattern for radioButton2: when it turns off, the title follows radioButton3 if that
        /// is checked, and falls back to plain Grey World otherwise.
        /// </summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButton2.Checked && radioButton3.Checked != true)
            {
                radioButton1.Checked = true;
                groupBox2.Text = "Grey World Correction";

            }
            else if (!radioButton2.Checked && radioButton3.Checked)
            {
                radioButton3.Checked = true;
                groupBox2.Text = "Grey World + White Patch Correction";
            }
        }

        /// <summary>
        /// Same pattern for radioButton3: when it turns off, the title follows radioButton2 if that
        /// is checked, and otherwise plain Grey World.
        /// </summary>
        private void radioButton3_CheckedChanged_1(object sender, EventArgs e)
        {
            if (!radioButton3.Checked && radioButton2.Checked != true)
            {
                radioButton1.Checked = true;
                groupBox2.Text = "Grey World Correction";

            }
            else if (!radioButton3.Checked && radioButton2.Checked)
            {
                radioButton2.Checked = true;
                groupBox2.Text = "Grey World + Bipolar";
            }
        }


        /// <summary>
        /// Resets the progress overlay to 0% and shows it before starting the worker. panel1 was
        /// added first to headerControl2, so it sits in front of the load and run buttons and the
        /// method choices while the work runs. RunWorkerAsync returns at once; DoWork then runs on
        /// a pool thread with the statistics of the most recently loaded image.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {

            progressBar1.Value = 0;
            label13.Text = "0%";
            panel1.Visible = true;

            backgroundWorker1.RunWorkerAsync();
        }

        private void Form1_Load_1(object sender, EventArgs e)
        {
            // The worker reads the radio buttons and the check box from its own thread. Its writes
            // to the label, the progress bar, the picture boxes and the menu items go through
            // Invoke, so they run on the UI thread.
            Control.CheckForIllegalCrossThreadCalls = false;

            // Gives the header control, which frames the input area with the buttons, method
            // choices and image tabs, the Office 2003 blue renderer.
            headerControl2.SetActiveRenderer(new TD.Eyefinder.Rendering.Office2003Renderer(TD.Eyefinder
                .Rendering.Office2003ColorScheme.Blue));
        }

        /// <summary>
        /// Builds 256-entry lookup tables per channel from the shared statistics and the chosen
        /// method. Every pixel goes through a blended table (Table1, shown in pictureBox3) and a
        /// full table (Table2, shown in pictureBox2), and the code measures how far each result
        /// moves from the original in CIE Lab. With checkBox1, a second pass replaces each result's
        /// luminance with a stretched one. Sums, ranges and histograms of both results become means
        /// and deviations at the end. An exception ends the run and reaches the completion handler
        /// as e.Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
           
            // Outputs of the blended curve; the luminance stretch later overwrites them in place.
            byte[,] rR = new byte[imsize_y, imsize_x];
            byte[,] rG = new byte[imsize_y, imsize_x];
            byte[,] rB = new byte[imsize_y, imsize_x];

            // Aggressive //
            byte[,] rrR1 = new byte[imsize_y, imsize_x];
            // Green and blue outputs of the full curve, paired with rrR1.
            byte[,] rrG1 = new byte[imsize_y, imsize_x];
            byte[,] rrB1 = new byte[imsize_y, imsize_x];

            // Luminance of the full-curve result, computed as 0.23 R + 0.661 G + 0.109 B. The
            // weights add up to 1, so a white pixel gives 255 and the value always fits in a byte.
            byte[,] YIQR = new byte[imsize_y, imsize_x];
            
            // The same luminance for the blended result. Both luminance arrays feed the stretch
            // tables and the second pass.
            byte[,] YIQL = new byte[imsize_y, imsize_x];

            // Table1 maps an input level to the blended output, ((100 - degree) * i + degree *
            // curve(i)) / 100.
            byte[] Table1R = new byte[256];
            byte[] Table1G = new byte[256];
            byte[] Table1B = new byte[256];

            // Table2 maps an input level straight to the full curve(i), clamped to [0,255].
            byte[] Table2R = new byte[256];
            byte[] Table2G = new byte[256];
            byte[] Table2B = new byte[256];

            // Luminance stretch tables, built only when checkBox1 is checked: Table3L for the
            // blended result, Table3R for the full one.
            byte[] Table3L = new byte[256];
            byte[] Table3R = new byte[256];


            // Histograms of the blended results (no suffix) and the full results (suffix 1),
            // counted as doubles.
            double[] ExpR, ExpR1, ExpG, ExpG1, ExpB, ExpB1;
            ExpR = new double[256];
            ExpR1 = new double[256];
            ExpG = new double[256];
            ExpG1 = new double[256];
            ExpB = new double[256];
            ExpB1 = new double[256];

            int i, j, k, ms, difL, difL1, r, s, t, cb, cr, nR, nG, nB;
            double szR, epsR, cpr1R, cv3R, cv4R;
            double szG, epsG, cpr1G;
            double szB, epsB, cpr1B;

            double aa1, ax, ax1, ay, az, sz;
            double dif1, dif2, difs;
            double cv0, cv1, cv2;

            // Running sums of the per-pixel Lab distance from the original to the blended result
            // (Avgr1) and to the full result (Avgr2).
            double Avgr1 = 0.0, Avgr2 = 0.0;

            // Low starts at 255 and high at 0, so the first pixel sets both.
            int SumR = 0, LowR = 255, HiR = 0;
            double DevR = 0.0;
            int SumG = 0, LowG = 255, HiG = 0;
            double DevG = 0.0;
            int SumB = 0, LowB = 255, HiB = 0;
            double DevB = 0.0;

            int SumR1 = 0, LowR1 = 255, HiR1 = 0;
            double DevR1 = 0.0;
            int SumG1 = 0, LowG1 = 255, HiG1 = 0;
            double DevG1 = 0.0;
            int SumB1 = 0, LowB1 = 255, HiB1 = 0;
            double DevB1 = 0.0;

            // Luminance range of the blended (L) and full (L1) results; it defines the stretch
            // tables.
            int LowL = 255, HiL = 0;
            int LowL1 = 255, HiL1 = 0;


            // Slope for levels above the mean: 128 / (max - mean) takes the span mean..max onto
            // 127..255. For example, meanR 100 and maxR 228 give 128 / 128 = 1, so level 228 maps
            // to 1 * 128 + 127 = 255. A difference of exactly 0, which happens only when every
            // value equals the maximum, is replaced by 1 so the division is defined.
            aa1 = maxR - meanR;
            if (aa1 == 0) aa1++;

            ax = maxG - meanG;
            if (ax == 0) ax++;

            ax1 = maxB - meanB;
            if (ax1 == 0) ax1++;


            aa1 = 128 / aa1;
            ax = 128 / ax;
            ax1 = 128 / ax1;

            // Slope for levels at or below the mean: 128 / (mean - min) takes min..mean onto
            // 0..128. With meanR 100 and minR 20 the slope is 1.6, so level 50 maps to 1.6 * 30 =
            // 48. The same zero guard applies.
            dif1 = meanR - minR;
            if (dif1 == 0) dif1++;
            dif2 = meanG - minG;
            if (dif2 == 0) dif2++;
            difs = meanB - minB;
            if (difs == 0) difs++;

            dif1 = 128 / dif1;
            dif2 = 128 / dif2;
            difs = 128 / difs;

           
            // degree comes from button1_Click_1 and runs from 0 to 100. It acts as the percentage
            // of the full curve in the blended table, and all three channels share it.
            epsR = degree;
            epsG = epsR;
            epsB = epsR;

            // Grey-world offsets: subtracting (int)mean - 128 moves each channel's mean to 128.
            // With meanR 150 the offset is 22, so level 200 becomes 178 and level 10 becomes -12,
            // which is clamped to 0.
            r = (int)meanR - 128;
            s = (int)meanG - 128;
            t = (int)meanB - 128;


            // Fills all three tables for every input level. The branch depends on the method
            // buttons, which are read here from the worker thread.
            for (i = 0; i < 256; i++)
            {
                if (radioButton2.Checked)
                {
                    // Bipolar: two linear pieces that meet near 128 at the mean. They stretch the
                    // levels above the mean toward 255 and the levels from the minimum up to the
                    // mean toward 0..128.
                    if (i > meanR) szR = aa1 * (i - meanR) + 127;
                    else
                        szR = dif1 * (i - minR);
                    // Clamping keeps levels outside [min, max], and any overshoot, from wrapping
                    // when cast to byte.
                    if (szR > 255) szR = 255; else if (szR < 0) szR = 0;

                    // Blend in percent. With degree 30 and the slopes above, level 50 gives (70 *
                    // 50 + 30 * 48) / 100 = 49.4, stored as 49 because the byte cast truncates.
                    cpr1R = ((100 - epsR) * i + epsR * szR) / 100;
                    Table1R[i] = (byte)cpr1R;
                    Table2R[i] = (byte)szR;

                    if (i > meanG) szG = ax * (i - meanG) + 127;
                    else
                        szG = dif2 * (i - minG);
                    if (szG > 255) szG = 255; else if (szG < 0) szG = 0;

                    cpr1G = ((100 - epsG) * i + epsG * szG) / 100;
                    Table1G[i] = (byte)cpr1G;
                    Table2G[i] = (byte)szG;


                    if (i > meanB) szB = ax1 * (i - meanB) + 127;
                    else
                        szB = difs * (i - minB);
                    if (szB > 255) szB = 255; else if (szB < 0) szB = 0;

                    cpr1B = ((100 - epsB) * i + epsB * szB) / 100;
                    Table1B[i] = (byte)cpr1B;
                    Table2B[i] = (byte)szB;
                }
                else if (radioButton1.Checked)
                {

                    // Grey World: a pure shift by the channel offset, clamped, so each channel's
                    // mean lands on 128.
                    szR = i - r;
                    if (szR > 255) szR = 255; else if (szR < 0) szR = 0;
                    cpr1R = ((100 - epsR) * i + epsR * szR) / 100;
                    Table1R[i] = (byte)cpr1R;
                    Table2R[i] = (byte)szR;

                    szG = i - s;
                    if (szG > 255) szG = 255; else if (szG < 0) szG = 0;
                    cpr1G = ((100 - epsG) * i + epsG * szG) / 100;
                    Table1G[i] = (byte)cpr1G;
                    Table2G[i] = (byte)szG;

                    szB = i - t;
                    if (szB > 255) szB = 255; else if (szB < 0) szB = 0;
                    cpr1B = ((100 - epsB) * i + epsB * szB) / 100;
                    Table1B[i] = (byte)cpr1B;
                    Table2B[i] = (byte)szB;

                }
                else // Grey World + White Patch
                {

                    // White Patch variant: above the mean it stretches as in Bipolar; at or below
                    // the mean it shifts as in Grey World.
                    if (i > meanR) szR = aa1 * (i - meanR) + 127;
                    else
                        szR = i - r;
                    if (szR > 255) szR = 255; else if (szR < 0) szR = 0;

                    cpr1R = ((100 - epsR) * i + epsR * szR) / 100;

                    Table1R[i] = (byte)cpr1R;
                    Table2R[i] = (byte)szR;

                    if (i > meanG) szG = ax * (i - meanG) + 127;
                    else
                        szG = i - s;
                    if (szG > 255) szG = 255; else if (szG < 0) szG = 0;
                    cpr1G = ((100 - epsG) * i + epsG * szG) / 100;

                    Table1G[i] = (byte)cpr1G;
                    Table2G[i] = (byte)szG;

                    
                    if (i > meanB) szB = ax1 * (i - meanB) + 127;
                    else
                        szB = i - t;
                    if (szB > 255) szB = 255; else if (szB < 0) szB = 0;
                    cpr1B = ((100 - epsB) * i + epsB * szB) / 100;

                    Table1B[i] = (byte)cpr1B;
                    Table2B[i] = (byte)szB;



                }
            }

            // The delegates below capture counterr. Invoke waits until the UI thread has run them,
            // so they always show the value of the current row.
            int counterr = 0;
            // Constants of the Lab conversion: the gamma exponent 2.4, the cube-root exponent 1/3,
            // and 16/116 as the offset of the linear segment.
            ay = 2.4;
            az = 0.3333333333;
            sz = 0.137931;

            // First pass over the rows. Progress spans 0-100%, or 0-50% when the stretch pass
            // follows.
            for (i = 0; i < imsize_y; i++)
            {

                // Example: with 1000 rows and the stretch on, row 500 reports 500 * 50 / 1000 =
                // 25%.
                if (checkBox1.Checked)
                    counterr = i * 50 / imsize_y;
                else
                    counterr = i * 100 / imsize_y;

                Invoke((MethodInvoker)delegate { label13.Text = counterr + "%"; progressBar1.Value = counterr; });

                // A Cancel request leaves the row loop. The steps after the loop still run; rows
                // not reached keep their initial zeros in every output array.
                if (backgroundWorker1.CancellationPending)
                {
                    break;
                }
                for (j = 0; j < imsize_x; j++)
                {
                    // Adaptive (blended) curve
                    rR[i, j] = Table1R[R[i, j]];
                    // Histogram, sum and range of the blended red result; the same bookkeeping
                    // follows for green and blue.
                    ExpR[rR[i, j]]++;
                    SumR += rR[i, j];

                    if (LowR > rR[i, j]) LowR = rR[i, j];
                    if (HiR < rR[i, j]) HiR = rR[i, j];

                    rG[i, j] = Table1G[G[i, j]];
                    ExpG[rG[i, j]]++;
                    SumG += rG[i, j];

                    if (LowG > rG[i, j]) LowG = rG[i, j];
                    if (HiG < rG[i, j]) HiG = rG[i, j];

                    rB[i, j] = Table1B[B[i, j]];
                    ExpB[rB[i, j]]++;
                    SumB += rB[i, j];

                    if (LowB > rB[i, j]) LowB = rB[i, j];
                    if (HiB < rB[i, j]) HiB = rB[i, j];

                    // Luminance of the blended pixel. Convert.ToByte rounds to the nearest whole
                    // value, with ties to even, unlike the truncating casts elsewhere.
                    difs = 0.23 * rR[i, j] + 0.661 * rG[i, j] + 0.109 * rB[i, j];
                    YIQL[i, j] = System.Convert.ToByte(difs);

                    if (LowL > YIQL[i, j]) LowL = YIQL[i, j];
                    if (HiL < YIQL[i, j]) HiL = YIQL[i, j];

                    // Full correction curve
                    rrR1[i, j] = Table2R[R[i, j]];
                    // Same bookkeeping for the full-curve result.
                    ExpR1[rrR1[i, j]]++;
                    SumR1 += rrR1[i, j];

                    if (LowR1 > rrR1[i, j]) LowR1 = rrR1[i, j];
                    if (HiR1 < rrR1[i, j]) HiR1 = rrR1[i, j];

                    rrG1[i, j] = Table2G[G[i, j]];
                    ExpG1[rrG1[i, j]]++;
                    SumG1 += rrG1[i, j];

                    if (LowG1 > rrG1[i, j]) LowG1 = rrG1[i, j];
                    if (HiG1 < rrG1[i, j]) HiG1 = rrG1[i, j];

                    rrB1[i, j] = Table2B[B[i, j]];
                    ExpB1[rrB1[i, j]]++;
                    SumB1 += rrB1[i, j];

                    if (LowB1 > rrB1[i, j]) LowB1 = rrB1[i, j];
                    if (HiB1 < rrB1[i, j]) HiB1 = rrB1[i, j];

                    // Luminance of the full result, using the same weights.
                    difs = 0.23 * rrR1[i, j] + 0.661 * rrG1[i, j] + 0.109 * rrB1[i, j];
                    YIQR[i, j] = System.Convert.ToByte(difs);
                    if (LowL1 > YIQR[i, j]) LowL1 = YIQR[i, j];
                    if (HiL1 < YIQR[i, j]) HiL1 = YIQR[i, j];

                    // Lab distance of both results to the original

                    cv0 = rR[i, j];
                    // Converts the blended pixel to CIE Lab. Each 0..1 value is linearised:
                    // divided by 12.92 at or below 0.03928, otherwise raised as ((c + 0.055) /
                    // 1.055)^2.4. The values are then mixed into X, Y and Z with rows that each
                    // sum to 1, so white gives 1, 1, 1. Finally each passes through a cube root,
                    // or through 7.787 t + 16/116 for small t.
                    cv1 = rG[i, j];
                    cv2 = rB[i, j];

                    cv0 = cv0 / 255; cv1 = cv1 / 255; cv2 = cv2 / 255;
                    if (cv0 > 0.03928)
                    {
                        cv0 = (cv0 + 0.055) / 1.055;
                        cv0 = System.Math.Pow(cv0, ay);
                    }
                    else
                        cv0 = cv0 / 12.92;

                    if (cv1 > 0.03928)
                    {
                        cv1 = (cv1 + 0.055) / 1.055;
                        cv1 = System.Math.Pow(cv1, ay);
                    }
                    else
                        cv1 = cv1 / 12.92;

                    if (cv2 > 0.03928)
                    {
                        cv2 = (cv2 + 0.055) / 1.055;
                        cv2 = System.Math.Pow(cv2, ay);
                    }
                    else
                        cv2 = cv2 / 12.92;

                    
                    // cv3R holds X, cv4R holds Y and Zr1 holds Z for this pixel, before the
                    // cube-root step.
                    cv3R = 0.4339 * cv0 + 0.3762 * cv1 + 0.1899 * cv2;
                    cv4R = 0.2126 * cv0 + 0.7152 * cv1 + 0.0722 * cv2;
                    double Zr1 = 0.0177 * cv0 + 0.1094 * cv1 + 0.8729 * cv2;

                    if (cv3R > 0.008856) cv3R = System.Math.Pow(cv3R, az);
                    else cv3R = 7.787 * cv3R + sz;

                    if (cv4R > 0.008856) cv4R = System.Math.Pow(cv4R, az);
                    else cv4R = 7.787 * cv4R + sz;

                    if (Zr1 > 0.008856) Zr1 = System.Math.Pow(Zr1, az);
                    else Zr1 = 7.787 * Zr1 + sz;


                    // L = 116 f(Y) - 16, a = 500 (f(X) - f(Y)), b = 200 (f(Y) - f(Z)). A pixel
                    // with equal channels gives equal X, Y and Z, so its a and b are 0.
                    double L1R = 116 * cv4R - 16;
                    double a1R = 500 * (cv3R - cv4R);
                    double b1R = 200 * (cv4R - Zr1);

                    // Same conversion for the full-curve pixel, into L2R, a2R and b2R.
                    cv0 = rrR1[i, j];
                    cv1 = rrG1[i, j];
                    cv2 = rrB1[i, j];

                    cv0 = cv0 / 255; cv1 = cv1 / 255; cv2 = cv2 / 255;
                    if (cv0 > 0.03928)
                    {
                        cv0 = (cv0 + 0.055) / 1.055;
                        cv0 = System.Math.Pow(cv0, ay);
                    }
                    else
                        cv0 = cv0 / 12.92;

                    if (cv1 > 0.03928)
                    {
                        cv1 = (cv1 + 0.055) / 1.055;
                        cv1 = System.Math.Pow(cv1, ay);
                    }
                    else
                        cv1 = cv1 / 12.92;

                    if (cv2 > 0.03928)
                    {
                        cv2 = (cv2 + 0.055) / 1.055;
                        cv2 = System.Math.Pow(cv2, ay);
                    }
                    else
                        cv2 = cv2 / 12.92;

                    
                    cv3R = 0.4339 * cv0 + 0.3762 * cv1 + 0.1899 * cv2;
                    cv4R = 0.2126 * cv0 + 0.7152 * cv1 + 0.0722 * cv2;
                    Zr1 = 0.0177 * cv0 + 0.1094 * cv1 + 0.8729 * cv2;

                    if (cv3R > 0.008856) cv3R = System.Math.Pow(cv3R, az);
                    else cv3R = 7.787 * cv3R + sz;

                    if (cv4R > 0.008856) cv4R = System.Math.Pow(cv4R, az);
                    else cv4R = 7.787 * cv4R + sz;

                    if (Zr1 > 0.008856) Zr1 = System.Math.Pow(Zr1, az);
                    else Zr1 = 7.787 * Zr1 + sz;


                    double L2R = 116 * cv4R - 16;
                    double a2R = 500 * (cv3R - cv4R);
                    double b2R = 200 * (cv4R - Zr1);

                    // Same conversion for the original pixel, which is the reference for both
                    // distances.
                    cv0 = R[i, j];
                    cv1 = G[i, j];
                    cv2 = B[i, j];

                    cv0 = cv0 / 255; cv1 = cv1 / 255; cv2 = cv2 / 255;
                    if (cv0 > 0.03928)
                    {
                        cv0 = (cv0 + 0.055) / 1.055;
                        cv0 = System.Math.Pow(cv0, ay);
                    }
                    else
                        cv0 = cv0 / 12.92;

                    if (cv1 > 0.03928)
                    {
                        cv1 = (cv1 + 0.055) / 1.055;
                        cv1 = System.Math.Pow(cv1, ay);
                    }
                    else
                        cv1 = cv1 / 12.92;

                    if (cv2 > 0.03928)
                    {
                        cv2 = (cv2 + 0.055) / 1.055;
                        cv2 = System.Math.Pow(cv2, ay);
                    }
                    else
                        cv2 = cv2 / 12.92;

                    
                    cv3R = 0.4339 * cv0 + 0.3762 * cv1 + 0.1899 * cv2;
                    cv4R = 0.2126 * cv0 + 0.7152 * cv1 + 0.0722 * cv2;
                    Zr1 = 0.0177 * cv0 + 0.1094 * cv1 + 0.8729 * cv2;

                    if (cv3R > 0.008856) cv3R = System.Math.Pow(cv3R, az);
                    else cv3R = 7.787 * cv3R + sz;

                    if (cv4R > 0.008856) cv4R = System.Math.Pow(cv4R, az);
                    else cv4R = 7.787 * cv4R + sz;

                    if (Zr1 > 0.008856) Zr1 = System.Math.Pow(Zr1, az);
                    else Zr1 = 7.787 * Zr1 + sz;


                    double L3R = 116 * cv4R - 16;
                    double a3R = 500 * (cv3R - cv4R);
                    double b3R = 200 * (cv4R - Zr1);

                    // Euclidean distance in Lab between the original and the blended result; for
                    // example, differences of 3, 4 and 0 give 5.
                    cv0 = L3R - L1R;
                    cv0 *= cv0;
                    cv1 = a3R - a1R;
                    cv1 *= cv1;
                    cv2 = b3R - b1R;
                    cv2 *= cv2;

                    cv0 = cv0 + cv1 + cv2;
                    cv0 = System.Math.Sqrt(cv0);

                    Avgr1 += cv0;

                    // Same distance for the full result, summed into Avgr2.
                    cv0 = L3R - L2R;
                    cv0 *= cv0;
                    cv1 = a3R - a2R;
                    cv1 *= cv1;
                    cv2 = b3R - b2R;
                    cv2 *= cv2;

                    cv0 = cv0 + cv1 + cv2;
                    cv0 = System.Math.Sqrt(cv0);

                    Avgr2 += cv0;

                }
            }


            // Pixel count; it turns both distance sums into per-pixel means, and later the channel
            // sums into means.
            ms = imsize_y * imsize_x;
            Avgr2 /= ms;
            Avgr1 /= ms;

            // Optional second pass. It stretches the luminance of each result to [0,255] while
            // keeping that result's chroma, then recounts every statistic from the new values,
            // which is why they are all reset first.
            if (checkBox1.Checked)
            {
                SumR = 0;
                LowR = 255;
                HiR = 0;
                DevR = 0.0;

                SumG = 0;
                LowG = 255;
                HiG = 0;
                DevG = 0.0;

                SumB = 0;
                LowB = 255;
                HiB = 0;
                DevB = 0.0;

                SumR1 = 0;
                LowR1 = 255;
                HiR1 = 0;
                DevR1 = 0.0;

                SumG1 = 0;
                LowG1 = 255;
                HiG1 = 0;
                DevG1 = 0.0;

                SumB1 = 0;
                LowB1 = 255;
                HiB1 = 0;
                DevB1 = 0.0;

                // Luminance span of the blended result. A flat result with span 0 uses 1 instead,
                // so the table division is defined.
                difL = HiL - LowL;
                if (difL == 0) difL++;

                difL1 = HiL1 - LowL1;
                if (difL1 == 0) difL1++;

                // Stretch tables map level Low to 0 and High to 255. With LowL 30 and HiL 200,
                // level 115 gives 85 * 255 / 170 = 127 after integer division. Entries below Low
                // come out negative and wrap in the byte cast, but only levels from Low to High
                // are ever looked up.
                for (i = 0; i < 256; i++)
                {
                    k = (i - LowL) * 255 / difL;
                    Table3L[i] = (byte)k;

                    k = (i - LowL1) * 255 / difL1;
                    Table3R[i] = (byte)k;

                    // Histograms are cleared so they describe only the stretched results.
                    ExpR[i] = 0;
                    ExpG[i] = 0;
                    ExpB[i] = 0;

                    ExpR1[i] = 0;
                    ExpG1[i] = 0;
                    ExpB1[i] = 0;

                }


                // The second pass reports 50-100%; row 500 of 1000 gives 25 + 50 = 75%.
                for (i = 0; i < imsize_y; i++)
                {
                    counterr = i * 50 / imsize_y;
                    counterr = counterr + 50;
                    Invoke((MethodInvoker)delegate { label13.Text = counterr + "%"; progressBar1.Value = counterr; });
                    if (backgroundWorker1.CancellationPending)
                    {
                        break;
                    }
                    for (j = 0; j < imsize_x; j++)
                    {
                        // New luma of the blended pixel, taken from its stretched luminance.
                        k = Table3L[YIQL[i, j]];

                        // Chroma of the blended pixel, centred on 128. Each row of weights sums to
                        // 0, so a pixel with equal channels gets a cb and cr of about 128.
                        cb = (int)(-(0.101 * rR[i, j]) - (0.338 * rG[i, j]) + (0.439 * rB[i, j]) + 128);
                        cr = (int)((0.439 * rR[i, j]) - (0.399 * rG[i, j]) - (0.04 * rB[i, j]) + 128);

                        // Rebuilds RGB from the stretched luma k and the pixel's own chroma. When
                        // cb and cr are 128, each channel becomes 1.084 k, so k = 200 gives 216.8,
                        // which is cast to 216.
                        nR = (int)((1.084 * k) + 1.793 * (cr - 128));
                        nG = (int)((1.084 * k) - (0.534 * (cr - 128)) - (0.213 * (cb - 128)));
                        nB = (int)((1.084 * k) + 2.115 * (cb - 128));

                        // Clamp before the byte cast; 1.084 * 255 alone already exceeds 255, and
                        // strong chroma can push values below 0.
                        if (nR > 255) nR = 255; else if (nR < 0) nR = 0;
                        if (nG > 255) nG = 255; else if (nG < 0) nG = 0;
                        if (nB > 255) nB = 255; else if (nB < 0) nB = 0;

                        rR[i, j] = (byte)nR; rG[i, j] = (byte)nG; rB[i, j] = (byte)nB;

                        ExpR[rR[i, j]]++;
                        SumR += rR[i, j];
                        if (LowR > rR[i, j]) LowR = rR[i, j];
                        if (HiR < rR[i, j]) HiR = rR[i, j];

                        ExpG[rG[i, j]]++;
                        SumG += rG[i, j];
                        if (LowG > rG[i, j]) LowG = rG[i, j];
                        if (HiG < rG[i, j]) HiG = rG[i, j];

                        ExpB[rB[i, j]]++;
                        SumB += rB[i, j];
                        if (LowB > rB[i, j]) LowB = rB[i, j];
                        if (HiB < rB[i, j]) HiB = rB[i, j];

                        // Same rebuild for the full result, using its own stretch table and
                        // luminance.
                        k = Table3R[YIQR[i, j]];

                        cb = (int)(-(0.101 * rrR1[i, j]) - (0.338 * rrG1[i, j]) + (0.439 * rrB1[i, j]) + 128);
                        cr = (int)((0.439 * rrR1[i, j]) - (0.399 * rrG1[i, j]) - (0.04 * rrB1[i, j]) + 128);

                        nR = (int)((1.084 * k) + 1.793 * (cr - 128));
                        nG = (int)((1.084 * k) - (0.534 * (cr - 128)) - (0.213 * (cb - 128)));
                        nB = (int)((1.084 * k) + 2.115 * (cb - 128));


                        if (nR > 255) nR = 255; else if (nR < 0) nR = 0;
                        if (nG > 255) nG = 255; else if (nG < 0) nG = 0;
                        if (nB > 255) nB = 255; else if (nB < 0) nB = 0;

                        rrR1[i, j] = (byte)nR; rrG1[i, j] = (byte)nG; rrB1[i, j] = (byte)nB;

                        ExpR1[rrR1[i, j]]++;
                        SumR1 += rrR1[i, j];
                        if (LowR1 > rrR1[i, j]) LowR1 = rrR1[i, j];
                        if (HiR1 < rrR1[i, j]) HiR1 = rrR1[i, j];

                        ExpG1[rrG1[i, j]]++;
                        SumG1 += rrG1[i, j];
                        if (LowG1 > rrG1[i, j]) LowG1 = rrG1[i, j];
                        if (HiG1 < rrG1[i, j]) HiG1 = rrG1[i, j];

                        ExpB1[rrB1[i, j]]++;
                        SumB1 += rrB1[i, j];
                        if (LowB1 > rrB1[i, j]) LowB1 = rrB1[i, j];
                        if (HiB1 < rrB1[i, j]) HiB1 = rrB1[i, j];

                    }
                }
            }

            // Shows both results on the UI thread: the blended one in pictureBox3 and the full one
            // in pictureBox2. Test's size equals imsize_x by imsize_y, which is the size of these
            // arrays.
            Invoke((MethodInvoker)delegate { DesignImage2(rR, rG, rB, Test.Width, Test.Height); DesignImage1(rrR1, rrG1, rrB1, Test.Width, Test.Height); });

            // Integer division turns each sum into a mean truncated to a whole level; these means
            // are the centres of the deviations below.
            SumR /= ms;
            SumG /= ms;
            SumB /= ms;

            SumR1 /= ms;
            SumG1 /= ms;
            SumB1 /= ms;

            ZedGraph.PointPairList CenterPoints = new ZedGraph.PointPairList();
            ZedGraph.PointPairList CenterPoints1 = new ZedGraph.PointPairList();
            ZedGraph.PointPairList CenterPoints2 = new ZedGraph.PointPairList();
            ZedGraph.PointPairList CenterPoints3 = new ZedGraph.PointPairList();
            ZedGraph.PointPairList CenterPoints4 = new ZedGraph.PointPairList();
            ZedGraph.PointPairList CenterPoints5 = new ZedGraph.PointPairList();

            for (i = 0; i < 256; i++)
            {
                CenterPoints.Add(i, ExpR[i]);
                CenterPoints1.Add(i, ExpG[i]);
                CenterPoints2.Add(i, ExpB[i]);
                CenterPoints3.Add(i, ExpR1[i]);
                CenterPoints4.Add(i, ExpG1[i]);
                CenterPoints5.Add(i, ExpB1[i]);



                // Deviation from the histogram: each level's squared distance from the mean,
                // weighted by its count. For example, 2 pixels at level 10 and 2 at level 14 with
                // mean 12 give (4 * 2 + 4 * 2) / 4 = 4, so the deviation is 2.
                k = SumR - i; k *= k; DevR += k * ExpR[i];
                k = SumG - i; k *= k; DevG += k * ExpG[i];
                k = SumB - i; k *= k; DevB += k * ExpB[i];
                k = SumR1 - i; k *= k; DevR1 += k * ExpR1[i];
                k = SumG1 - i; k *= k; DevG1 += k * ExpG1[i];
                k = SumB1 - i; k *= k; DevB1 += k * ExpB1[i];


            }
            DevR /= ms; DevG /= ms; DevB /= ms;
            DevR = System.Math.Sqrt(DevR); DevG = System.Math.Sqrt(DevG); DevB = System.Math.Sqrt(DevB);


            DevR1 /= ms; DevG1 /= ms; DevB1 /= ms;
            DevR1 = System.Math.Sqrt(DevR1); DevG1 = System.Math.Sqrt(DevG1); DevB1 = System.Math.Sqrt(DevB1);

            // Both save items start disabled and are enabled here, once both result boxes hold an
            // image.
            Invoke((MethodInvoker)delegate { saveImageToolStripMenuItem.Enabled = true; saveImageToolStripMenuItem1.Enabled = true; });

        }

        /// <summary>
        /// CancelAsync only sets CancellationPending, and the worker checks it at the start of its
        /// next row. The overlay is hidden at once, before the worker has actually stopped.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            backgroundWorker1.CancelAsync();
            panel1.Visible = false;
        }

        /// <summary>
        /// Runs on the UI thread when DoWork returns, throws, or stops after a cancel. It hides the
        /// overlay and shows the message of any exception raised in DoWork.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted_1(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            panel1.Visible = false;
            if (e.Error != null) { MessageBox.Show(this, e.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        /// <summary>
        /// Loads a chosen image and derives everything the worker needs. It copies the pixels into
        /// R, G and B while summing them into N-by-N blocks, averages the blocks, and pads the
        /// block grid by mirroring. It then box-filters the grid with a (2f+1)-square window, shows
        /// the result on the Low passed tab, and takes each channel's mean, minimum, maximum,
        /// deviation and a median-like level from it. These figures give degree. Any exception
        /// disables the run button.
        /// </summary>
        private unsafe void button1_Click_1(object sender, EventArgs e)
        {
            // Histograms indexed by level: first of the original pixels, then reused for the
            // filtered image.
            double[] ExpR, ExpG, ExpB;
            ExpR = new double[256];
            ExpG = new double[256];
            ExpB = new double[256];

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Reset only once a file is chosen, so a cancelled dialog keeps the statistics of
                // the image loaded before.
                meanR = 0.0;
                minR = 255;
                maxR = 0;
                sdR = 0.0;

                meanG = 0.0;
                minG = 255;
                maxG = 0;
                sdG = 0.0;

                meanB = 0.0;
                minB = 255;
                maxB = 0;
                sdB = 0.0;

                try
                {
                    // Any failure from here on, such as an unreadable file, lands in the catch
                    // below.
                    Test = new System.Drawing.Bitmap(openFileDialog1.FileName);

                    int i, j, k, N, blkSz, h, v, a, b, d, margin, f, r, g, p, l, m, stR, stG, stB, cnt1R, buf1R,
                    buf2R, cnt1G, buf1G, buf2G, cnt1B, buf1B, buf2B, sumR, sumG, sumB, rowR, rowG, rowB, avgR, avgG, avgB;

                    double y, d1, d2, d3;

                    // Channel arrays indexed [row, column], replaced on each load.
                    R = new byte[Test.Height, Test.Width];
                    G = new byte[Test.Height, Test.Width];
                    B = new byte[Test.Height, Test.Width];

                    // Locks the bits as 24-bit, so every pixel is three bytes in blue, green, red
                    // order whatever the file's own format.
                    System.Drawing.Imaging.BitmapData Datai = Test.LockBits(
                               new System.Drawing.Rectangle(0, 0, Test.Width, Test.Height),
                               System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                    imsize_y = Datai.Height;
                    imsize_x = Datai.Width;

                    // Block size N is one more than the whole part of the square root of the pixel
                    // count in millions. A 640x480 image (0.31 million) gives N = 1; a 2000x2000
                    // image (4 million) gives a root of 2 and N = 3.
                    y = imsize_y * imsize_x;
                    y /= 1000000;
                    d1 = y;
                    d1 = System.Math.Sqrt(d1);

                    N = (int)d1;
                    N = N + 1;
                    // Pixels per block, which later divides each block sum.
                    r = N * N;


                    g = Test.Height * Test.Width;

                    // Filter half-width f and border width margin grow with the image area. For
                    // 640x480: d2 = 200 * 307200 / 4915200 = 12.5, f = 12, margin = 6, then f = 6
                    // / 1 + 1 = 7 and margin = 8. Images small enough to give d2 below 2 use 2.
                    d2 = 200.0 * g / 4915200;
                    if (d2 < 2) d2 = 2;

                    f = (int)d2;

                    margin = f; 
                    margin = margin / 2;
                    f = margin;
                    f = f / N;
                    f++;
                    margin = f + 1;

                    // The block grid fills rows margin..a-1 and columns margin..b-1, so each
                    // block-sum array has a border of margin cells on every side. For 640x480 the
                    // arrays are 496 by 656.
                    a = imsize_y / N; a += margin; b = imsize_x / N;
                    b += margin;

                    int[,] extR = new int[a + margin, b + margin];
                    int[,] extG = new int[a + margin, b + margin];
                    int[,] extB = new int[a + margin, b + margin];

                    byte* pixeli = (byte*)(void*)Datai.Scan0;

                    // Bytes at the end of each locked row that hold no pixel.
                    int padingi = Datai.Stride - Datai.Width * 3;


                    // Shows the image size in the read-only boxes beside the Width and Height
                    // labels.
                    textBox1.Text = Datai.Width.ToString();
                    textBox2.Text = Datai.Height.ToString();

                    // Reads every pixel once. It stores the channels, updates sums, ranges and
                    // histograms, and adds each value to the block at row i / N and column j / N,
                    // both shifted by margin.
                    for (i = 0; i < imsize_y; i++)
                    {
                        g = i / N;
                        g += margin;

                        for (j = 0; j < imsize_x; j++)
                        {
                            k = j / N;
                            k += margin;

                            // Offset 2 is red in the blue, green, red layout.
                            R[i, j] = pixeli[2];
                            meanR += R[i, j];

                            if (minR > R[i, j]) minR = R[i, j];
                            if (maxR < R[i, j]) maxR = R[i, j];

                            ExpR[R[i, j]]++;
                            extR[g, k] = extR[g, k] + R[i, j];

                            G[i, j] = pixeli[1];
                            meanG += G[i, j];

                            if (minG > G[i, j]) minG = G[i, j];
                            if (maxG < G[i, j]) maxG = G[i, j];

                            ExpG[G[i, j]]++;
                            extG[g, k] = extG[g, k] + G[i, j];

                            B[i, j] = pixeli[0];
                            meanB += B[i, j];

                            if (minB > B[i, j]) minB = B[i, j];
                            if (maxB < B[i, j]) maxB = B[i, j];

                            ExpB[B[i, j]]++;
                            extB[g, k] = extB[g, k] + B[i, j];

                            pixeli = pixeli + 3;
                        }
                        pixeli += padingi;
                    }


                    // Means of the original image. These and the statistics below are reset after
                    // this pass, so the worker uses the filtered image's figures.
                    d = Test.Height * Test.Width;
                    meanR /= d;

                    meanG /= d;

                    meanB /= d;

                    cnt1R = 0; cnt1G = 0; cnt1B = 0;

                    // Deviation around the whole-number mean, taken from the histogram. cnt1R ends
                    // as the pixel count, which is the starting value for the search below.
                    for (i = 0; i < 256; i++)
                    {
                        k = (int)meanR - i; k *= k;
                        sdR += k * ExpR[i];
                        cnt1R += (int)ExpR[i];

                        k = (int)meanG - i; k *= k;
                        sdG += k * ExpG[i];
                        cnt1G += (int)ExpG[i];

                        k = (int)meanB - i; k *= k;
                        sdB += k * ExpB[i];
                        cnt1B += (int)ExpB[i];

                    }

                    sdR /= d; sdG /= d; sdB /= d;
                    sdR = System.Math.Sqrt(sdR);
                    sdG = System.Math.Sqrt(sdG);
                    sdB = System.Math.Sqrt(sdB);

                    // State of the level search: st counts the nonzero bins seen and becomes -1
                    // once a level is fixed; buf2 is the running count up to the current level;
                    // buf1 is the smallest gap found so far.
                    stR = 0; stG = 0; stB = 0; buf2R = 0; buf2G = 0; buf2B = 0;
                    mR = 0; mG = 0; mB = 0; buf1R = 0; buf1G = 0; buf1B = 0;

                    // For each channel, walks the nonzero histogram bins upward. cnt1 starts at
                    // the total and loses the count of the bin just below each visited bin; buf2
                    // adds the current bin; and p = |cnt1 - buf2|. While p shrinks the search
                    // continues. When p grows, the previous level wins; a tie after the first bin
                    // fixes the current level. Example, counts 2, 3, 5 at levels 0, 1, 2: p runs
                    // 8, 3, 5, so mR = 1.
                    for (i = 0; i < 256; i++)
                    {
                        if (stR >= 0)
                        {
                            if (ExpR[i] > 0)
                            {
                                mR = i; stR++;
                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpR[i - 1];
                                if (stR == 1)
                                {
                                    buf1R = (int)ExpR[i] - cnt1R;
                                    if (buf1R < 0)
                                        buf1R = -buf1R;
                                }

                                cnt1R -= k;
                                buf2R += (int)ExpR[i];
                                p = cnt1R - buf2R;

                                if (p < 0) p = -p;
                                if (p < buf1R)
                                    buf1R = p;
                                else if (p > buf1R)
                                {
                                    mR = i - 1;
                                    stR = -1;
                                }
                                else
                                {
                                    if (stR == 1)
                                        buf1R = p;
                                    else
                                    {
                                        mR = i;
                                        stR = -1;
                                    }
                                }
                            }

                        }

                        if (stG >= 0)
                        {
                            if (ExpG[i] > 0)
                            {
                                mG = i; stG++;

                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpG[i - 1];
                                if (stG == 1)
                                {
                                    buf1G = (int)ExpG[i] - cnt1G;
                                    if (buf1G < 0)
                                        buf1G = -buf1G;
                                }

                                cnt1G -= k;
                                buf2G += (int)ExpG[i];
                                p = cnt1G - buf2G;

                                if (p < 0) p = -p;
                                if (p < buf1G)
                                    buf1G = p;
                                else if (p > buf1G)
                                {
                                    mG = i - 1;
                                    stG = -1;
                                }
                                else
                                {
                                    if (stG == 1)
                                        buf1G = p;
                                    else
                                    {
                                        mG = i;
                                        stG = -1;
                                    }
                                }
                            }
                        }

                        if (stB >= 0)
                        {
                            if (ExpB[i] > 0)
                            {
                                mB = i;
                                stB++;

                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpB[i - 1];
                                if (stB == 1)
                                {
                                    buf1B = (int)ExpB[i] - cnt1B;
                                    if (buf1B < 0)
                                        buf1B = -buf1B;
                                }

                                cnt1B -= k;
                                buf2B += (int)ExpB[i];
                                p = cnt1B - buf2B;

                                if (p < 0) p = -p;
                                if (p < buf1B)
                                    buf1B = p;
                                else if (p > buf1B)
                                {
                                    mB = i - 1;
                                    stB = -1;
                                }
                                else
                                {
                                    if (stB == 1)
                                        buf1B = p;
                                    else
                                    {
                                        mB = i;
                                        stB = -1;
                                    }
                                }
                            }
                        }

                    }

                    // Releases the pixel lock before the bitmap is shown on the Original tab.
                    Test.UnlockBits(Datai);
                    pictureBox1.Image = Test;

                    ZedGraph.PointPairList CenterPoints = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList CenterPoints1 = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList CenterPoints2 = new ZedGraph.PointPairList();

                    // Builds histogram point lists of the original and clears each bin right after
                    // reading it, so the bins can count the filtered values.
                    for (i = 0; i < 256; i++)
                    {
                        CenterPoints.Add(i, ExpR[i]);
                        CenterPoints1.Add(i, ExpG[i]);
                        CenterPoints2.Add(i, ExpB[i]);


                        ExpR[i] = 0;
                        ExpG[i] = 0;
                        ExpB[i] = 0;

                    }

                    // Resets the shared statistics, so everything computed from here on describes
                    // only the filtered image.
                    meanR = 0.0;
                    minR = 255;
                    maxR = 0;
                    sdR = 0.0;

                    meanG = 0.0;
                    minG = 255;
                    maxG = 0;
                    sdG = 0.0;

                    meanB = 0.0;
                    minB = 255;
                    maxB = 0;
                    sdB = 0.0;





                    a = imsize_y / N; a += margin; b = imsize_x / N;
                    b += margin;


                    // Turns each block sum into a block average, then mirrors the outermost f rows
                    // and columns of blocks into the border, corners included. A top row i is
                    // copied to row margin - (i - margin) - 1, so with margin 8, row 8 lands in
                    // row 7 and row 14 in row 1. On the right, column j goes to b + (b - j) - 1,
                    // so column b - 1 lands in column b.
                    for (i = margin; i < a; i++)
                    {
                        for (j = margin; j < b; j++)
                        {
                            extR[i, j] = extR[i, j] / r;
                            extG[i, j] = extG[i, j] / r;
                            extB[i, j] = extB[i, j] / r;

                            if (i < margin + f)
                            {
                                k = i - margin;
                                k = margin - k;
                                k = k - 1;
                                g = j;

                                extR[k, g] = extR[i, j];
                                extG[k, g] = extG[i, j];
                                extB[k, g] = extB[i, j];

                                if (j < margin + f)
                                {
                                    g = j - margin;
                                    g = margin - g - 1;
                                    extR[k, g] = extR[i, j];
                                    extG[k, g] = extG[i, j];
                                    extB[k, g] = extB[i, j];
                                }

                                else
                                    if (j >= b - f)
                                {
                                    g = b - j;
                                    g = b + g - 1;
                                    extR[k, g] = extR[i, j];
                                    extG[k, g] = extG[i, j];
                                    extB[k, g] = extB[i, j];
                                }

                            }
                            else
                                if (i >= a - f)
                            {
                                k = a - i;
                                k = a + k;
                                k = k - 1;
                                g = j;

                                extR[k, g] = extR[i, j];
                                extG[k, g] = extG[i, j];
                                extB[k, g] = extB[i, j];

                                if (j < margin + f)
                                {
                                    g = j - margin;
                                    g = margin - g - 1;

                                    extR[k, g] = extR[i, j];
                                    extG[k, g] = extG[i, j];
                                    extB[k, g] = extB[i, j];
                                }
                                else
                                    if (j >= b - f)
                                {
                                    g = b - j;
                                    g = b + g - 1;

                                    extR[k, g] = extR[i, j];
                                    extG[k, g] = extG[i, j];
                                    extB[k, g] = extB[i, j];
                                }
                            }

                            if (j < margin + f)
                            {
                                g = j - margin;
                                g = margin - g - 1;
                                k = i;

                                extR[k, g] = extR[i, j];
                                extG[k, g] = extG[i, j];
                                extB[k, g] = extB[i, j];
                            }
                            else
                                if (j >= b - f)
                            {
                                g = b - j;
                                g = b + g - 1;
                                k = i;

                                extR[k, g] = extR[i, j];
                                extG[k, g] = extG[i, j];
                                extB[k, g] = extB[i, j];
                            }
                        }
                    }

                    // Size of the filtered image: one value per whole block.
                    h = imsize_y / N;
                    v = imsize_x / N;

                    byte[,] rR = new byte[h, v];
                    byte[,] rG = new byte[h, v];
                    byte[,] rB = new byte[h, v];

                    // Window area; f = 7 gives a 15 by 15 window of 225 blocks.
                    blkSz = f + 1 + f;
                    blkSz *= blkSz;

                    sumR = 0; sumG = 0; sumB = 0; rowR = 0; rowG = 0; rowB = 0;

                    // Seeds the running sum with the window centred one row above the first block
                    // row, at (margin - 1, margin). Because margin = f + 1, the window's top row
                    // is index 0.
                    for (i = margin - f - 1; i <= margin + f - 1; i++)
                    {
                        for (j = margin - f; j <= margin + f; j++)
                        {
                            sumR = sumR + extR[i, j];
                            sumG = sumG + extG[i, j];
                            sumB = sumB + extB[i, j];
                        }
                    }

                    // Box filter by running sums. At the first column of each row, the seeded
                    // window slides down one row: it drops row i - f - 1 and adds row i + f. Every
                    // later column slides the row window right: it drops column j - f - 1 and adds
                    // column j + f. Each step costs 2f + 1 additions instead of summing the whole
                    // window.
                    for (i = margin; i < a; i++)
                    {
                        m = i - margin;

                        for (j = margin; j < b; j++)
                        {
                            l = j - margin;

                            if (j == margin)
                            {
                                for (k = margin - f; k <= margin + f; k++)
                                {
                                    sumR = sumR - extR[i - f - 1, k] + extR[i + f, k];
                                    sumG = sumG - extG[i - f - 1, k] + extG[i + f, k];
                                    sumB = sumB - extB[i - f - 1, k] + extB[i + f, k];
                                }

                                rowR = sumR;
                                rowG = sumG;
                                rowB = sumB;
                            }
                            else
                            {
                                for (g = i - f; g <= i + f; g++)
                                {
                                    rowR = rowR - extR[g, j - f - 1] + extR[g, j + f];
                                    rowG = rowG - extG[g, j - f - 1] + extG[g, j + f];
                                    rowB = rowB - extB[g, j - f - 1] + extB[g, j + f];
                                }
                            }

                            // Window mean, truncated. Block averages lie in 0..255, so avg indexes
                            // the histograms directly and fits the byte casts below.
                            avgR = rowR / blkSz;
                            avgG = rowG / blkSz;
                            avgB = rowB / blkSz;

                            meanR += avgR;
                            if (minR > avgR) minR = (byte)avgR;
                            if (maxR < avgR) maxR = (byte)avgR;

                            // ExpR was cleared after the original's histogram was read, so it now
                            // counts only filtered values.
                            ExpR[avgR]++;

                            meanG += avgG;
                            if (minG > avgG) minG = (byte)avgG;
                            if (maxG < avgG) maxG = (byte)avgG;
                            ExpG[avgG]++;

                            meanB += avgB;
                            if (minB > avgB) minB = (byte)avgB;
                            if (maxB < avgB) maxB = (byte)avgB;
                            ExpB[avgB]++;

                            rR[m, l] = (byte)avgR; rG[m, l] = (byte)avgG; rB[m, l] = (byte)avgB;

                        }
                    }

                    // Shows the filtered image, v wide and h high, on the Low passed tab.
                    DesignImage3(rR, rG, rB, v, h);

                    // The filtered means, deviations and level search below repeat the earlier
                    // steps on the filtered values. These are the figures the worker and degree
                    // use.
                    g = h * v;
                    meanR /= g;

                    meanG /= g;

                    meanB /= g;

                    cnt1R = 0; cnt1G = 0; cnt1B = 0;

                    ZedGraph.PointPairList CenterPointsS = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList CenterPointsS1 = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList CenterPointsS2 = new ZedGraph.PointPairList();

                    for (i = 0; i < 256; i++)
                    {
                        k = (int)meanR - i; k *= k;
                        sdR += k * ExpR[i];
                        cnt1R += (int)ExpR[i];

                        k = (int)meanG - i; k *= k;
                        sdG += k * ExpG[i];
                        cnt1G += (int)ExpG[i];

                        k = (int)meanB - i; k *= k;
                        sdB += k * ExpB[i];
                        cnt1B += (int)ExpB[i];

                        CenterPointsS.Add(i, ExpR[i]);
                        CenterPointsS1.Add(i, ExpG[i]);
                        CenterPointsS2.Add(i, ExpB[i]);
                    }
                    sdR /= g; sdG /= g; sdB /= g;
                    sdR = System.Math.Sqrt(sdR);
                    sdG = System.Math.Sqrt(sdG);
                    sdB = System.Math.Sqrt(sdB);

                    stR = 0; stG = 0; stB = 0; buf2R = 0; buf2G = 0; buf2B = 0;
                    mR = 0; mG = 0; mB = 0; buf1R = 0; buf1G = 0; buf1B = 0;

                    // Same level search as before, now fixing mR, mG and mB from the filtered
                    // histograms.
                    for (i = 0; i < 256; i++)
                    {
                        if (stR >= 0)
                        {
                            if (ExpR[i] > 0)
                            {
                                mR = i; stR++;
                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpR[i - 1];
                                if (stR == 1)
                                {
                                    buf1R = (int)ExpR[i] - cnt1R;
                                    if (buf1R < 0)
                                        buf1R = -buf1R;
                                }

                                cnt1R -= k;
                                buf2R += (int)ExpR[i];
                                p = cnt1R - buf2R;

                                if (p < 0) p = -p;
                                if (p < buf1R)
                                    buf1R = p;
                                else if (p > buf1R)
                                {
                                    mR = i - 1;
                                    stR = -1;
                                }
                                else
                                {
                                    if (stR == 1)
                                        buf1R = p;
                                    else
                                    {
                                        mR = i;
                                        stR = -1;
                                    }
                                }
                            }

                        }

                        if (stG >= 0)
                        {
                            if (ExpG[i] > 0)
                            {
                                mG = i; stG++;

                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpG[i - 1];
                                if (stG == 1)
                                {
                                    buf1G = (int)ExpG[i] - cnt1G;
                                    if (buf1G < 0)
                                        buf1G = -buf1G;
                                }

                                cnt1G -= k;
                                buf2G += (int)ExpG[i];
                                p = cnt1G - buf2G;

                                if (p < 0) p = -p;
                                if (p < buf1G)
                                    buf1G = p;
                                else if (p > buf1G)
                                {
                                    mG = i - 1;
                                    stG = -1;
                                }
                                else
                                {
                                    if (stG == 1)
                                        buf1G = p;
                                    else
                                    {
                                        mG = i;
                                        stG = -1;
                                    }
                                }
                            }
                        }

                        if (stB >= 0)
                        {
                            if (ExpB[i] > 0)
                            {
                                mB = i;
                                stB++;

                                if (i == 0) k = 0;
                                else
                                    k = (int)ExpB[i - 1];
                                if (stB == 1)
                                {
                                    buf1B = (int)ExpB[i] - cnt1B;
                                    if (buf1B < 0)
                                        buf1B = -buf1B;
                                }

                                cnt1B -= k;
                                buf2B += (int)ExpB[i];
                                p = cnt1B - buf2B;

                                if (p < 0) p = -p;
                                if (p < buf1B)
                                    buf1B = p;
                                else if (p > buf1B)
                                {
                                    mB = i - 1;
                                    stB = -1;
                                }
                                else
                                {
                                    if (stB == 1)
                                        buf1B = p;
                                    else
                                    {
                                        mB = i;
                                        stB = -1;
                                    }
                                }
                            }
                        }

                    }

                    // degree grows with how far each median-like level sits from its mean, summed
                    // over the channels and multiplied by the summed deviations. The product is
                    // capped at 1000 and mapped by d * 200 / (1200 - d) / 10, which rises from 0
                    // at 0 to 100 at the cap. For example, a distance of 2 and deviations summing
                    // to 60 give 120, then 120 * 200 / 1080 = 22.2, / 10 = 2.2, so degree 2.
                    d1 = mR;
                    d1 -= meanR;

                    if (d1 < 0) d1 = -d1;

                    d2 = mG;
                    d2 -= meanG;

                    if (d2 < 0) d2 = -d2;

                    d3 = mB;
                    d3 -= meanB;
                    if (d3 < 0) d3 = -d3;

                    d1 = d1 + d2 + d3;

                    d1 *= sdR + sdG + sdB;

                    if (d1 > 1000) d1 = 1000;
                    d1 = d1 * 200 / (1200 - d1);
                    d1 /= 10;

                    degree = (int)(d1);

                    // Reached only when the whole analysis completes. Any exception above skips
                    // this line; the catch then disables the run, whose statistics were reset.
                    button2.Enabled = true;
                }
                catch
                {
                    // Any exception in the block above, not only a bad file, ends up with this
                    // message.
                    button2.Enabled = false;
                    MessageBox.Show(this, "Failed reading image file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }


            }
        }

        /// <summary>
        /// Asks for a file name, defaulting to Test.jpg, and picks the encoder from its extension,
        /// ignoring case: .jpg gives JPEG and .bmp gives BMP. Any other extension, such as .png,
        /// shows a message and writes nothing. A failed write is reported in a message box instead
        /// of being thrown.
        /// </summary>
        private void SaveImage(System.Drawing.Bitmap ImageToBeSaved)
        {

            saveFileDialog1.FileName = "Test.jpg";
            saveFileDialog1.FilterIndex = 0;

            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                System.Drawing.Imaging.ImageFormat ImageFormt = System.Drawing.Imaging.ImageFormat.Jpeg;
                switch (System.IO.Path.GetExtension(saveFileDialog1.FileName).ToLower())
                {

                    case ".jpg":
                        ImageFormt = System.Drawing.Imaging.ImageFormat.Jpeg;
                        break;
                    case ".bmp":
                        ImageFormt = System.Drawing.Imaging.ImageFormat.Bmp;
                        break;

                    default:
                        MessageBox.Show(this, "Unsupported image format was specified", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                }


                try
                {
                    ImageToBeSaved.Save(saveFileDialog1.FileName, ImageFormt);
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "Failed writing image file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }


        /// <summary>
        /// Saves the blended result shown in pictureBox3. The item is enabled only after the worker
        /// has filled that box.
        /// </summary>
        private void saveImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveImage((System.Drawing.Bitmap)pictureBox3.Image);
        }

        /// <summary>
        /// Saves the full-correction result shown in pictureBox2, which is enabled at the same
        /// point.
        /// </summary>
        private void saveImageToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SaveImage((System.Drawing.Bitmap)pictureBox2.Image);
        }
    }
}
