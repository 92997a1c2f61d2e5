using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace TSRD
{
  public class TSRD
  {
    public bool UseWHR { get; set; }
    public bool UseWAD { get; set; }
    public bool UseCoG { get; set; }
    public bool UseVP { get; set; }
    public bool UseTSP { get; set; }
    public bool UseBSP { get; set; }
    public bool UseUGF { get; set; }
    public bool UseDGF { get; set; }
    public bool TrimImage { get; set; }

    /// <summary>
    /// TSRD Constructor
    /// </summary>
    public TSRD()
    {
      // Set all the features to be used by default
      UseCoG = true;
      UseDGF = true;
      UseWHR = true;
      UseUGF = true;
      UseVP = true;
      UseWAD = true;
      UseTSP = true;
      UseBSP = true;
      TrimImage = true;
    }

    private Bitmap FinalImage;

    /// <summary>
    /// This method takes a bitmap and computes the TSRD descriptor for that image
    /// </summary>
    /// <param name="Image"></param>
    /// <returns></returns>
    public double[] GetTSRDescriptor(Bitmap Image)
    {
      // Every LockBits call and byte offset below assumes 3 bytes per pixel, so other formats are
      // rejected before any pixel is read.
      if (Image.PixelFormat != PixelFormat.Format24bppRgb)
      {
        throw new System.ArgumentException("Input Image is not 24bit");
      }

      // FinalImage is shared state that every Compute_ method reads, so it must be set (and
      // trimmed) before any feature is computed. This also makes one instance unsuitable for
      // concurrent calls.
      FinalImage = Image;

      // Trim the image if neccessary
      if (TrimImage)
      {
        // Trimming crops a copy and disposes it, so the caller's bitmap stays usable.
        FinalImage = (Bitmap)Image.Clone();
        TrimTheImage();
      }

      // Create an array to store all of the features
      List<double> featurelist = new List<double>();

      // The vector layout is fixed by this order: WHR, WAD, CoG, VP (20), TSP (25), BSP (25), UGF
      // (10), DGF (10). That is 93 values with everything on. Turning a group off shifts every
      // later index, so vectors compare only when built with the same flags.
      if (UseWHR)
      {
        double WHR = Compute_WHR();
        featurelist.Add(WHR);
      }

      if (UseWAD)
      {
        double IA = Compute_IA();
        featurelist.Add(IA);
      }

      if (UseCoG)
      {
        double CoG = Compute_CoG();
        featurelist.Add(CoG);
      }

      if (UseVP)
      {
        double[] VP = Compute_VP();
        for (int i = 0; i < VP.Length; i++)
        {
          featurelist.Add(VP[i]);
        }
      }

      // A single shape pass serves both groups. Compute_TBSF fills only the shapes whose flag is
      // set, and the other array stays null.
      if (UseBSP || UseTSP)
      {
        DCTShapes TBDCT = Compute_TBSF();
        if (UseTSP)
        {
          for (int i = 0; i < TBDCT.TopShape.Length; i++)
          {
            featurelist.Add(TBDCT.TopShape[i]);
          }
        }
        if (UseBSP)
        {
          for (int i = 0; i < TBDCT.BottomShape.Length; i++)
          {
            featurelist.Add(TBDCT.BottomShape[i]);
          }
        }
      }

      if (UseUGF)
      {
        int[] UGF = Compute_UGIF();
        for (int i = 0; i < UGF.Length; i++)
        {
          // Grid cells are 0 or 1, so each value added here is 0 or 0.1.
          featurelist.Add((double)UGF[i] / 10);
        }
      }

      if (UseDGF)
      {
        int[] DGF = Compute_DGIF();
        for (int i = 0; i < DGF.Length; i++)
        {
          featurelist.Add((double)DGF[i] / 10);
        }
      }

      double[] features = new double[featurelist.Count];
      for (int i = 0; i < features.Length; i++)
      {
        features[i] = featurelist[i];
      }
      return features;
    }

    /// <summary>
    /// This method trims the outline to remove a white border which would affect the meaning of some features
    /// </summary>
    /// <returns></returns>
    unsafe private void TrimTheImage()
    {
      // The scan compares all three channels, so only pure black counts as ink here, while the
      // feature methods test only the first byte of each pixel.
      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, FinalImage.Width, FinalImage.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
      Bitmap newbitmap;
      System.Drawing.Imaging.BitmapData newbmData;

      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;
      // l, r, t and b count blank columns or rows to strip from the left, right, top and bottom.
      // They stay 0 when no black pixel is found within half the image, so an all-white image is
      // kept whole.
      int w, h, hw, hh, t, l, b, r, i, j, rm, padd;
      bool foundStart, foundEnd;

      byte* p = (byte*)(void*)Scan0;
      byte* pt = (byte*)(void*)Scan0;

      // Original Image Size
      w = FinalImage.Width; h = FinalImage.Height;
      // Half Image Size
      hw = w / 2 + 1; hh = h / 2 + 1;

      //Initialise 
      t = 0; b = 0;
      l = 0; r = 0;
      foundStart = false; foundEnd = false;

      // Scans columns from the left edge and, through the mirrored offset, from the right edge at
      // the same time. Each search stops at the first column holding black. Example: for width 100
      // with ink first at column 5 from the left and column 3 from the right, l = 5 and r = 3,
      // giving a new width of 92.
      for (i = 0; i < hw && (!foundStart || !foundEnd); i++)
      {
        for (j = 0; j < h && (!foundStart || !foundEnd); j++)
        {
          if (p[(j) * stride + (3 * (i))] == 0 && p[(j) * stride + (3 * (i)) + 1] == 0 &&
            p[(j) * stride + (3 * (i)) + 2] == 0 && !foundStart)
          {
            l = i;
            foundStart = true;
          }
          // The offset (h-1)*stride + (w-1)*3 - j*stride - 3*i addresses row h-1-j, column w-1-i,
          // so i counts columns inward from the right edge.
          if (p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i))))] == 0 &&
            p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i)))) + 1] == 0 &&
            p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i)))) + 2] == 0 && !foundEnd)
          {
            r = i;
            foundEnd = true;
          }
        }
      }
      foundStart = false; foundEnd = false;
      // The same search over rows: t counts blank rows from the top and b counts blank rows from
      // the bottom.
      for (j = 0; j < hh && (!foundStart || !foundEnd); j++)
      {
        for (i = 0; i < w && (!foundStart || !foundEnd); i++)
        {
          if (p[(j) * stride + (3 * (i))] == 0 && p[(j) * stride + (3 * (i)) + 1] == 0 &&
              p[(j) * stride + (3 * (i)) + 2] == 0 && !foundStart)
          {
            t = j;
            foundStart = true;
          }
          if (p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i))))] == 0 &&
              p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i)))) + 1] == 0 &&
              p[((h - 1) * stride + (((w - 1) * 3) - ((j) * stride) - (3 * (i)))) + 2] == 0 && !foundEnd)
          {
            b = j;
            foundEnd = true;
          }
        }
      }

      newbitmap = new Bitmap(w - l - r, h - t - b, PixelFormat.Format24bppRgb);
      newbmData = newbitmap.LockBits(new Rectangle(0, 0, newbitmap.Width, newbitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
      padd = newbmData.Stride;
      System.IntPtr newScan0 = newbmData.Scan0;

      byte* np = (byte*)(void*)newScan0;
      // rm is the padding at the end of each destination row, because Stride is rounded up past
      // Width*3.
      rm = padd - (newbitmap.Width * 3);
      for (j = 0; j < newbitmap.Height; ++j)
      {
        for (i = 0; i < newbitmap.Width; ++i)
        {
          np[0] = pt[3 * (i + l) + stride * (j + t)];
          np[1] = pt[3 * (i + l) + stride * (j + t) + 1];
          np[2] = pt[3 * (i + l) + stride * (j + t) + 2];
          np += 3;
        }
        np += rm;
      }
      FinalImage.UnlockBits(bmData);
      newbitmap.UnlockBits(newbmData);

      // This disposes the copy that GetTSRDescriptor made of the caller's Bitmap. Afterwards
      // FinalImage refers only to the cropped copy.
      FinalImage.Dispose();
      FinalImage = newbitmap;
    }
    
    /// <summary>
    /// This method computes the Width to Height ratio of the image
    /// </summary>
    /// <returns></returns>
    private double Compute_WHR()
    {
      return (double)FinalImage.Width / (double)FinalImage.Height;
    }
    
    /// <summary>
    /// This method computes the black area to total image area ratio
    /// </summary>
    /// <returns></returns>
    unsafe private double Compute_IA()
    {
      int sum = 0;
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      int w, h;
      //You will almost always read from an image not write to it use readonly
      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;

      byte* p = (byte*)(void*)Scan0;

      for (h = 0; h < height; h++)
      {
        for (w = 0; w < width; w++)
        {
          if (p[3 * w + (h * stride)] == 0)
          {
            sum++;
          }
        }
      }
      FinalImage.UnlockBits(bmData);

      // Counts pixels whose first byte is 0, as a fraction of all pixels, so the result lies in
      // [0, 1].
      return (double)sum / (width * height);
    }

    /// <summary>
    /// This method computes the Center of gravity of the image pixels
    /// </summary>
    /// <returns></returns>
    private unsafe double Compute_CoG()
    {
      int x, y;
      int height = FinalImage.Height;
      int width = FinalImage.Width;
      double CoG = 0;
      int NminX = 0, NminY = 0, Black = 0, Blackpixels = 0;
      double[] Xc = new double[2];
      double[] imagecentre = new double[2];

      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;

      byte* p = (byte*)(void*)Scan0;

      for (y = 0; y < height; y++)
      {
        for (x = 0; x < width; x++)
        {
          if (p[3 * x + y * stride] == 0)
          {
            Black++;
            Blackpixels++;
          }
        }

        // Rows and columns are weighted 1-based, so a lone black pixel at x = 0 still contributes.
        // NminY / (Blackpixels*height) is the mean black row position scaled to (0, 1].
        NminY += (y + 1) * Black;
        Black = 0;
      }

      for (x = 0; x < width; x++)
      {
        for (y = 0; y < height; y++)
        {
          if (p[3 * x + y * stride] == 0)
          {
            Black++;
          }
        }
        NminX += (x + 1) * Black;
        Black = 0;
      }

      // Example: in a 10x10 image with one black pixel at (4, 4), NminX = NminY = 5, so Xc = (0.5,
      // 0.5). With no black pixels, both divisions are 0.0/0 and the result is NaN.
      Xc[0] = ((double)NminX) / (Blackpixels * width);
      Xc[1] = ((double)NminY) / (Blackpixels * height);

      // imagecentre is left at (0, 0), so this is the distance of the normalised centroid from
      // that point.
      CoG = GetEuclidean(Xc, imagecentre);

      FinalImage.UnlockBits(bmData);

      return CoG;
    }

    /// <summary>
    /// This method computes the Euclidean distance between input x and input y
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private double GetEuclidean(double[] x, double[] y)
    {
      double result = 0;
      for (int i = 0; i < x.GetLength(0); i++)
      {
        result += Math.Pow(x[i] - y[i], 2);
      }
      return Math.Sqrt(result);
    }


    /// <summary>
    /// This method takes the outline vertical projection, smooth it, and compute the coefficients of it using DCT
    /// </summary>
    /// <returns></returns>
    private double[] Compute_VP()
    {
      // Pipeline: normalise and smooth the column counts, apply the DCT, then keep the first 20
      // coefficients or zero-pad to 20, so the length does not depend on image width.
      double[] FinalVP = ReshapeArrayLength(CalculateDCT(SmoothProjections(GetVerticalProjection())), 20);
      return FinalVP;
    }

    /// <summary>
    /// This method computes the number of black pixels in each vertical section of the image
    /// </summary>
    /// <returns></returns>
    unsafe private int[] GetVerticalProjection()
    {
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      int x, y;
      int[] VProj = new int[width];

      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;

      byte* p = (byte*)(void*)Scan0;

      for (y = 0; y < height; y++)
      {
        for (x = 0; x < width; x++)
        {
          if (p[3 * x + y * stride] == 0)
            VProj[x] += 1;
        }
      }
      FinalImage.UnlockBits(bmData);

      return VProj;
    }


    /// <summary>
    /// This method computes the top and bottom shape of each glyph in the sequence
    /// </summary>
    /// <returns></returns>
    private DCTShapes Compute_TBSF()
    {

      Shapes DCTs = GetShapes();

      DCTShapes TB = new DCTShapes();


      if (UseTSP)
      {
        TB.TopShape = ReshapeArrayLength(CalculateDCT(SmoothProjections(DCTs.TopShape)), 25);
      }
      if (UseBSP)
      {
        TB.BottomShape = ReshapeArrayLength(CalculateDCT(SmoothProjections(DCTs.BottomShape)), 25);
      }

      return TB;
    }


    /// <summary>
    /// This method computes the top and bottom shape of each glyph in the sequence
    /// </summary>
    /// <returns></returns>
    unsafe private Shapes GetShapes()
    {
      int w, h;
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      Shapes TB = new Shapes();
      TB.TopShape = new int[width];
      TB.BottomShape = new int[width];
      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;

      byte* p = (byte*)(void*)Scan0;

      for (w = 0; w < width; w++)
      {
        for (h = height - 1; h >= 0; h--)
        {
          // The inner loop overwrites on every hit and runs down to h = 0, so the smallest h wins.
          // BottomShape[w] ends as the height of the lowest black row above the bottom, and
          // TopShape[w] as height-1-h for the topmost black row h. Columns without black stay 0.
          if ((p[3 * w + (height - h - 1) * stride] == 0) && (UseBSP))
          {
            TB.BottomShape[w] = h;
          }
          if ((p[3 * w + h * stride] == 0) && (UseTSP))
          {
            TB.TopShape[w] = height - 1 - h;
          }

        }
      }
      FinalImage.UnlockBits(bmData);

      return TB;
    }

    /// <summary>
    /// This method calculates the DCT Coefficients of the input
    /// </summary>
    /// <param name="inputx"></param>
    /// <returns></returns>
    private double[] CalculateDCT(double[] inputx)
    {
      int n = inputx.Length;
      double C = 0;
      double[] X = new double[n];

      for (int k = 0; k < n; k++)
      {

        if (k == 0)
        {
          // These are the orthonormal DCT-II scale factors. X[0] equals sqrt(n) times the mean of
          // the input.
          C = Math.Sqrt(1d / n);
        }
        else
        {
          C = Math.Sqrt(2d / n);
        }

        for (int i = 0; i < n; i++)
        {
          X[k] += (inputx[i] * Math.Cos(Math.PI * (double)k * (2 * i + 1) / (2 * n)));
        }

        X[k] *= C;
      }

      return X;
    }

    /// <summary>
    /// This method smooths the input projection
    /// </summary>
    /// <param name="Original"></param>
    /// <returns></returns>
    private double[] SmoothProjections(int[] Original)
    {
      int x, f;
      double[] normed = new double[Original.Length];
      double[] Smoothed = new double[normed.Length];
      // Dividing by the maximum maps every projection into [0, 1], so width and stroke thickness
      // affect the DCT less. An all-zero projection yields all zeros instead of dividing by 0.
      double max = FindMax(Original);

      if (max == 0)
      {
        for (x = 0; x < Smoothed.Length; x++)
          Smoothed[x] = 0;
      }
      else
      {
        for (x = 0; x < normed.Length; x++)
          normed[x] = ((double)Original[x]) / max;
        // Centred 5-point moving average. The two ends use 3- and 4-point windows. The input needs
        // at least 4 elements, or the edge indices fall outside the array.
        for (x = 2; x < normed.Length - 2; x++)
        {
          double sum = 0;
          for (f = -2; f <= 2; f++)
          {
            sum += normed[x - f];
          }
          Smoothed[x] = sum / 5;
        }
        Smoothed[0] = (normed[0] + normed[1] + normed[2]) / 3;
        Smoothed[1] = (normed[0] + normed[1] + normed[2] + normed[3]) / 4;
        Smoothed[Smoothed.Length - 2] = (normed[normed.Length - 1] + normed[normed.Length - 2] + normed[normed.Length - 3] +
          normed[normed.Length - 4]) / 4;
        Smoothed[Smoothed.Length - 1] = (normed[normed.Length - 1] + normed[normed.Length - 2] + normed[normed.Length - 3]) / 3;
      }
      return Smoothed;
    }

    /// <summary>
    /// This method finds the max array value in an integer array
    /// </summary>
    /// <param name="inputdata"></param>
    /// <returns></returns>
    private int FindMax(int[] inputdata)
    {
      int max = 0;
      for (int i = 0; i < inputdata.Length; i++)
      {
        if (inputdata[i] > max)
          max = inputdata[i];
      }
      return max;
    }

    /// <summary>
    /// This approach reshape the input array keeping a fix length.
    /// Notice that reshaping is implemented either by reducing or either by padding zeros the array length
    /// </summary>
    /// <param name="inputx"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    private double[] ReshapeArrayLength(double[] inputx, int size)
    {
      double[] X = new double[size];

      // Longer inputs are truncated, which keeps the low-frequency DCT terms first. Shorter ones
      // are padded with zeros.
      if (inputx.Length >= size)
      {
        for (int i = 0; i < size; i++)
          X[i] = inputx[i];
      }
      else
      {
        for (int i = 0; i < inputx.Length; i++)
        {
          X[i] = inputx[i];
        }
        for (int j = inputx.Length; j < size; j++)
        {
          X[j] = 0;
        }
      }
      return X;
    }

    /// <summary>
    /// This method computes the UGIF features
    /// </summary>
    /// <returns></returns>
    private int[] Compute_UGIF()
    {
      int[] UGIF;
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      int[] StringBand;
      int CentroidBand = 0;
      int i;
      int MaxHor = int.MinValue;
      int BoxCutHeight;
      //Obtaining horizontal histogram 
      int[] Hori = Mean5x1(GetHorizontalProjection());
      //Obtaining the max value
      for (i = 0; i < height; i++)
      {
        if (MaxHor < Hori[i])
          MaxHor = Hori[i];
      }
      //Getting the height of the cutting box
      BoxCutHeight = (int)Math.Round(2 * (double)MaxHor / 3);
      //Looking for the beginning point of the top Band
      for (i = 0; i < height; i++)
      {
        if (Hori[i] >= BoxCutHeight)
        {
          CentroidBand = i;
          break;
        }
      }
      //Storing for  later error possibilities
      int S = CentroidBand;
      //Looking for the end of the top band
      for (i = CentroidBand; i > 0; i--)
      {
        //Compute basic derivative to see if it is a "flat region"
        if (Hori[i] - Hori[i - 1] <= 0)
        {
          CentroidBand = i;
          break;
        }
      }
      //Test if Band computation has problems
      if (S == CentroidBand)
      {
        CentroidBand /= 2;
      }

      // The upper band (rows 0 to CentroidBand-1) is gridded only if it is more than 3 rows tall
      // and lies in the top half. Otherwise ten zeros are returned.
      if ((CentroidBand > 3) && (CentroidBand < (height / 2)))
      {
        StringBand = new int[4] { 0, 0, width - 1, CentroidBand - 1 };
        using (Bitmap box = CreateBoxImage(StringBand)) { UGIF = GetStringGrid(box); }
      }
      else
      {
        UGIF = new int[10];
      }
      return UGIF;
    }
    
    /// <summary>
    /// This methods creates a bitmap image from a specific subregion
    /// </summary>
    /// <param name="dims"></param>
    /// <returns></returns>
    private Bitmap CreateBoxImage(int[] dims)
    {
      //Create new bitmap with the correct size and same image format as the original input image
      Bitmap newImage = new Bitmap(dims[2] - dims[0] + 1, dims[3] - dims[1] + 1, FinalImage.PixelFormat);
      //Using graphics to acheive the above process
      Graphics graphics = Graphics.FromImage(newImage);
      graphics.DrawImage(FinalImage, new Rectangle(0, 0, newImage.Width, newImage.Height),
                       new Rectangle(dims[0], dims[1], newImage.Width, newImage.Height), GraphicsUnit.Pixel);
      graphics.Dispose();
      return newImage;
    }

    /// <summary>
    /// This method computes a basic smoothing technique in the input array
    /// </summary>
    /// <param name="original"></param>
    /// <returns></returns>
    private int[] Mean5x1(int[] original)
    {
      double temp;
      int[] resulting = new int[original.Length];
      // The result is rounded to integers. The first and last two entries are copied unchanged.
      // The input needs at least 4 elements.
      for (int i = 2; i < original.Length - 2; i++)
      {
        temp = 0;
        for (int j = -2; j <= 2; j++)
        {
          temp += original[i + j];
        }
        temp /= 5;
        resulting[i] = (int)Math.Round(temp);
      }
      resulting[0] = original[0];
      resulting[1] = original[1];
      resulting[original.Length - 2] = original[original.Length - 2];
      resulting[original.Length - 1] = original[original.Length - 1];
      return resulting;
    }

    /// <summary>
    /// This method computes the number of black pixels in each horizontal section of the image
    /// </summary>
    /// <returns></returns>
    unsafe private int[] GetHorizontalProjection()
    {
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      int w, h;
      int[] HProj = new int[height];

      BitmapData bmData = FinalImage.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;

      byte* p = (byte*)(void*)Scan0;

      for (h = 0; h < height; h++)
      {
        for (w = 0; w < width; w++)
        {
          if (p[3 * w + h * stride] == 0)
            HProj[h] += 1;
        }
      }
      FinalImage.UnlockBits(bmData);

      return HProj;
    }

    /// <summary>
    /// This method takes different image regions and verifies how many black pixels are in each one of them
    /// </summary>
    /// <param name="srcimage"></param>
    /// <returns></returns>
    unsafe private int[] GetStringGrid(Bitmap srcimage)
    {
      int r, g;
      int[] stg = new int[10];
      // The image is split into 10 vertical strips of width round(W/10), with the last strip
      // taking whatever remains. Example: W = 85 gives dx = 8, and strip 9 covers columns 72 to
      // 84. Math.Round rounds halves to even, so 8.5 becomes 8.
      int dx = (int)Math.Round((double)srcimage.Width / 10);
      int width = srcimage.Width;
      int height = srcimage.Height;
      int count = 0;

      BitmapData bmData = srcimage.LockBits(new Rectangle(0, 0, srcimage.Width, srcimage.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      int stride = bmData.Stride;
      System.IntPtr Scan0 = bmData.Scan0;
      double th = srcimage.Height;

      byte* p = (byte*)(void*)Scan0;
      for (int u = 0; u < 10; u++)
      {
        if (u != 9)
        {
          for (r = 0; r < dx; r++)
          {
            for (g = 0; g < height; g++)
            {
              if (p[3 * (u * dx + r) + g * stride] == 0)
              {
                count += 1;
              }
            }
          }
          // A strip scores 1 when its black pixel count is at least the strip height, that is, on
          // average one or more black pixels per row.
          if (count >= th)
          {
            count = 1;
          }
          else
          {
            count = 0;
          }
          stg[u] = count;
        }
        else
        {
          for (r = 9 * dx; r < width; r++)
          {
            for (g = 0; g < height; g++)
            {
              if (p[3 * r + g * stride] == 0)
              {
                count += 1;
              }
            }
          }
          if (count >= th)
          {
            count = 1;
          }
          else
          {
            count = 0;
          }
          stg[u] = count;
        }
        // The counter is reset after each strip, so strips are scored independently.
        count = 0;
      }
      srcimage.UnlockBits(bmData);
      return stg;
    }

    /// <summary>
    /// This method computes the DGIF features
    /// </summary>
    /// <returns></returns>
    private int[] Compute_DGIF()
    {
      // Starts as ten zeros, which are returned unchanged when no valid lower band is found.
      int[] DGIF = new int[10];
      int width = FinalImage.Width;
      int height = FinalImage.Height;
      int[] StringBand;
      int CentroidBand = 0;
      int i;
      int MaxHor = int.MinValue;
      int BoxCutHeight;
      int[] Hori = Mean5x1(GetHorizontalProjection());

      for (i = 0; i < height; i++)
      {
        if (MaxHor < Hori[i])
          MaxHor = Hori[i];
      }
      BoxCutHeight = (int)Math.Round(2 * (double)MaxHor / 3);
      // This mirrors Compute_UGIF from the bottom: it finds the last row reaching two thirds of
      // the peak, then walks down until the count stops falling.
      for (i = (height - 1); i >= 0; i--)
      {
        if (Hori[i] >= BoxCutHeight)
        {
          CentroidBand = i;
          break;
        }
      }
      int S = CentroidBand;
      for (i = CentroidBand; i < height - 1; i++)
      {
        if (Hori[i + 1] - Hori[i] >= 0)
        {
          CentroidBand = i;
          break;
        }
      }

      if (CentroidBand == S)
      {
        // Fallback when the downward walk did not move CentroidBand. It takes the row halfway
        // from that row to the bottom, as Compute_UGIF takes the row halfway from the top.
        CentroidBand = CentroidBand + (height - 1 - CentroidBand) / 2;
      }
      // The lower band (CentroidBand+1 to the last row) is used only if it starts below mid-height
      // and spans more than 3 rows.
      if ((CentroidBand < height - 4) && (CentroidBand > (height) / 2))
      {
        StringBand = new int[] { 0, CentroidBand + 1, width - 1, (height - 1) };
        using (Bitmap box = CreateBoxImage(StringBand)) { DGIF = GetStringGrid(box); }
      }

      return DGIF;
    }

    /// <summary>
    /// This structure stores the top and bottom shape DCT
    /// </summary>
    private struct DCTShapes
    {
      public double[] TopShape;
      public double[] BottomShape;
    }    

    /// <summary>
    /// This structure stores the top and bottom shape vectors
    /// </summary>
    private struct Shapes
    {
      public int[] TopShape;
      public int[] BottomShape;
    }
  }
}
