/*
 * Turns sets of local feature descriptors into bag-of-visual-words histograms by matching each
 * descriptor against a codebook of cluster centers, read from an XML file whose Value elements
 * hold '%'-terminated numbers. Matching is either hard, counting each descriptor once for its
 * nearest center, or soft, adding to the nearest center a weight of one minus a prefix sum of the
 * weights from ReadSoftWeigths, indexed by the quantized distance. ColorVisualWordsExtraction
 * extends the soft path with a 24-bin fuzzy colour histogram of the pixel under each keypoint, so
 * its result has 24 slots per word. The public spatial fields stay null until
 * ClassifyDescriptorUsingEmguParameters runs, and each call replaces them. The distance, norm and
 * Tanimoto helpers are shared by these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV;

using Emgu.CV.Features2D;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

namespace ThemedTestApp
{
    class Classify_Descriptor
    {
        /// <summary>
        /// Mean keypoint X position of the descriptors assigned to each visual word, one entry per
        /// word. Entries stay 0 for words that received no descriptor.
        /// </summary>
        public float[] AverageX;
        public float[] AverageY;
        /// <summary>
        /// Largest distance from a word's mean position to any of its assigned keypoints. It sets
        /// the outer edge of the three rings used for SpatialDistribution.
        /// </summary>
        public float[] MaxRadius;
        /// <summary>
        /// Per-word entropy of the ring distribution, scaled up when points lie further out. It is
        /// 0 for an empty word or one whose points fall in a single ring.
        /// </summary>
        public double[] Entropy;
        /// <summary>
        /// Rows are visual words and the three columns are the inner, middle and outer thirds of
        /// MaxRadius. Each populated row sums to 1 because every assigned keypoint adds
        /// 1/population to its ring.
        /// </summary>
        public double[,] SpatialDistribution;

        /// <summary>
        /// Returns a distance from 0 to 100 as 100 minus the Tanimoto similarity in percent,
        /// computed after dividing each table by its own sum. Example: [1,1] against [1,1] gives
        /// Dot12 = DotX = DotY = 0.5, a similarity of 1, and a result of 0, while [1,0] against
        /// [0,1] gives 0/2 and a result of 100. Table2 must be at least as long as Table1.
        /// </summary>
        private double TanimotoClassifier(double[] Table1, double[] Table2)
        {
            double TanimotoCoef = 0;
            double Sum1 = 0;
            double Sum2 = 0;
            double Dot12 = 0;
            double DotX = 0;
            double DotY = 0;
            for (int i = 0; i < Table1.Length; i++)
            {
                Sum1 += Table1[i];
                Sum2 += Table2[i];
            }
            // Exactly one empty table counts as maximally different (100). Two empty tables count
            // as identical (0), because the second test overrides the first.
            if (Sum1 == 0 || Sum2 == 0) TanimotoCoef = 100;
            if (Sum1 == 0 && Sum2 == 0) TanimotoCoef = 0;
            if (Sum1 > 0 && Sum2 > 0)
            {
                for (int i = 0; i < Table1.Length; i++)
                {
                    Dot12 += (Table1[i] / Sum1) * (Table2[i] / Sum2);
                    DotY += (Table2[i] / Sum2) * (Table2[i] / Sum2);
                    DotX += (Table1[i] / Sum1) * (Table1[i] / Sum1);
                }
                TanimotoCoef = 100 - 100 * (Dot12 / (DotY + DotX - Dot12));
            }
            return TanimotoCoef;
        }

        /// <summary>
        /// H_S and H_C are not read here. E_S and E_C are scaled to unit length in place, so the
        /// caller's arrays are changed. An all-zero vector divides by zero and leaves NaN entries.
        /// </summary>
        public double CalculateAnnularDistance(double[] H_S, double[] E_S, double[] H_C, double[] E_C)
        {
            double Distance = 0;
            int N = E_S.Length;
            double SumS = 0;
            double SumC = 0;
            for (int i = 0; i < N; i++)
            {
                SumS += System.Math.Pow(E_S[i], 2);
                SumC += System.Math.Pow(E_C[i], 2);
            }
            SumS = System.Math.Sqrt(SumS);
            SumC = System.Math.Sqrt(SumC);
            for (int i = 0; i < N; i++)
            {
                E_S[i] = E_S[i] / SumS;
                E_C[i] = E_C[i] / SumC;
            }
            Distance = EuclideanDistance(E_S, E_C);

            return Distance;
        }

        /// <summary>
        /// Builds one four-point trapezoid per entry, taken from the Deviation values of the sorted
        /// list, for FindMembershipValueForTriangles. For deviations d0, d1, d2 the result is
        /// [0,d0,d0,d1], [d0,d1,d1,d2], [d1,d2,1,1]. The list needs at least two entries, since
        /// ReturnList[1] is read unconditionally.
        /// </summary>
        private double[] GenerateMembershipFunction(List<VisualWords_Details> ReturnList)
        {
            int ListSize = ReturnList.Count;
            double[] ReturnArray = new double[ListSize * 4];
            ReturnArray[0] = 0;
            ReturnArray[1] = ReturnList[0].Deviation;
            ReturnArray[2] = ReturnList[0].Deviation;
            ReturnArray[3] = ReturnList[1].Deviation;

            int J = 4;
            // Covers only the inner entries, each spanning from its left neighbour to its right
            // neighbour. With two entries this loop does not run.
            for (int i = 1; i < ReturnList.Count - 1; i++)
            {
                ReturnArray[J] = ReturnList[i - 1].Deviation;
                J++;
                ReturnArray[J] = ReturnList[i].Deviation;
                J++;
                ReturnArray[J] = ReturnList[i].Deviation;
                J++;
                ReturnArray[J] = ReturnList[i + 1].Deviation;
                J++;
            }

            // Writes the last trapezoid after the loop, so it overwrites any value the loop left
            // in those four slots. Its flat top and right end are fixed at 1.
            ReturnArray[(ListSize * 4) - 4] = ReturnList[ReturnList.Count - 2].Deviation;
            ReturnArray[(ListSize * 4) - 3] = ReturnList[ReturnList.Count - 1].Deviation;
            ReturnArray[(ListSize * 4) - 2] = 1;
            ReturnArray[(ListSize * 4) - 1] = 1;
            return ReturnArray;
        }

        /// <summary>
        /// For each group of four values (a,b,c,d) it writes one membership value: 1 on [b,c],
        /// rising linearly on [a,b) and falling linearly on (c,d]. Each output slot is zeroed
        /// first, so inputs outside [a,d] give 0. MembershipFunctionToSave must hold at least
        /// Triangles.Length/4 entries.
        /// </summary>
        private void FindMembershipValueForTriangles(double Input, double[] Triangles, double[] MembershipFunctionToSave)
        {
            int j = 0;
            for (int i = 0; i <= Triangles.Length - 1; i += 4)
            {
                MembershipFunctionToSave[j] = 0;
                if (Input >= Triangles[i + 1] && Input <= Triangles[i + 2])
                {
                    MembershipFunctionToSave[j] = 1;
                }

                if (Input >= Triangles[i] && Input < Triangles[i + 1])
                {
                    MembershipFunctionToSave[j] = (Input - Triangles[i]) / (Triangles[i + 1] - Triangles[i]);
                }

                if (Input > Triangles[i + 2] && Input <= Triangles[i + 3])
                {
                    // Falling edge: the result reaches 1 at c and 0 at d. Example a=0, b=2, c=2,
                    // d=4 and Input 3: (3-2)/(2-4)+1 = 0.5.
                    MembershipFunctionToSave[j] = (Input - Triangles[i + 2]) / (Triangles[i + 2] - Triangles[i + 3]) + 1;
                }
                j++;
            }
        }

        /// <summary>
        /// Same normalisation as the double[] overload, with Table1a copied into doubles first.
        /// This overload returns the raw similarity in [0,1] rather than 100 minus a percentage.
        /// Note that the empty-table cases still return 100 or 0.
        /// </summary>
        private double TanimotoClassifier(double[] Table1, float[] Table1a)
        {
            double TanimotoCoef = 0;
            double Sum1 = 0;
            double Sum2 = 0;
            double[] Table2 = new double[Table1.Length];
            double Dot12 = 0;
            double DotX = 0;
            double DotY = 0;
            for (int i = 0; i < Table1.Length; i++)
            {
                Table2[i] = Table1a[i];
                Sum1 += Table1[i];
                Sum2 += Table2[i];
            }
            if (Sum1 == 0 || Sum2 == 0) TanimotoCoef = 100;
            if (Sum1 == 0 && Sum2 == 0) TanimotoCoef = 0;
            if (Sum1 > 0 && Sum2 > 0)
            {
                for (int i = 0; i < Table1.Length; i++)
                {
                    Dot12 += (Table1[i] / Sum1) * (Table2[i] / Sum2);
                    DotY += (Table2[i] / Sum2) * (Table2[i] / Sum2);
                    DotX += (Table1[i] / Sum1) * (Table1[i] / Sum1);
                }
                TanimotoCoef = Dot12 / (DotY + DotX - Dot12);
            }
            return TanimotoCoef;
        }

        /// <summary>
        /// Hard-assigns each keypoint descriptor to its nearest codeword and returns per-word
        /// counts. As side effects it fills AverageX/AverageY, MaxRadius, SpatialDistribution and
        /// Entropy from the keypoint positions, in that order, because each later stage needs the
        /// earlier results.
        /// </summary>
        public double[] ClassifyDescriptorUsingEmguParameters(ImageFeature[] Descriptors, string XML_File_Name)
        {
            C_SURF_Parameters SURF_Paramers = new C_SURF_Parameters();

            XmlDocument XML_Doc = new XmlDocument();
            XML_Doc.XmlResolver = null;
            // The codeword length stays 64 here whatever the Descriptor element says, so each
            // Value must hold at least 64 entries. Every Descriptor vector must also be 64 long,
            // or the distance call throws.
            int Size = 64;
            int SizeCheck = 64;

            XML_Doc.Load(XML_File_Name);
            XmlNodeList Lines = XML_Doc.GetElementsByTagName("Descriptor");
            XmlNodeList Lines1 = XML_Doc.GetElementsByTagName("Visual_Words");
            XmlNodeList Lines2 = XML_Doc.GetElementsByTagName("Value");
            // The first Visual_Words element gives the codebook size. At least that many Value
            // elements must exist.
            Size = Convert.ToInt32(Lines1[0].InnerText);
            double[][] CodeBook = new double[Size][];
            String Values = "";
            int j = 0;
            for (int i = 0; i < Size; i++)
            {

                Values = Lines2[i].InnerText;
                CodeBook[i] = new double[SizeCheck];
                for (int l = 0; l < SizeCheck; l++)
                {
                    j = Values.IndexOf("%", 0);
                    CodeBook[i][l] = Convert.ToDouble(Values.Substring(0, j));
                    Values = Values.Substring(j + 1);

                }
            }

            double[] Res = new double[Size];
            double Min = 1000000;
            int IND = 0; double Pom = 0;
            AverageX = new float[Size];
            AverageY = new float[Size];
            MaxRadius = new float[Size];

            int SizeR = Res.Length;
            int SizeD = Descriptors.Length;
            for (int i = 0; i < SizeR; i++)
            {
                Res[i] = 0;
            }

            for (int i = 0; i < Size; i++)
            {
                AverageX[i] = 0;
                AverageY[i] = 0;
                MaxRadius[i] = 0;
            }
            int[] Assigned = new int[SizeD];
            for (int i = 0; i < SizeD; i++)
            {
                // An index starts at word 0 and changes only when a distance below 1000000 is
                // found. Ties keep the lowest word index because the test is strict.
                Min = 1000000;
                IND = 0;
                for (int j1 = 0; j1 < CodeBook.Length; j1++)
                {
                    Pom = EuclideanDistanceFloat(CodeBook[j1], Descriptors[i].Descriptor);
                    if (Pom < Min)
                    {
                        Min = Pom; IND = j1;
                    }
                }
                Assigned[i] = IND;
                Res[IND]++;
                AverageX[IND] += Descriptors[i].KeyPoint.Point.X;
                AverageY[IND] += Descriptors[i].KeyPoint.Point.Y;
            }
            double Division = 0;
            // Division is always 1 here, so Res keeps the raw counts that Population copies.
            if (Division == 0) Division = 1; //to avoid division by zero

            double[] Population = new double[Size];
            for (int i = 0; i < SizeR; i++)
            {
                if (Res[i] > 0)
                {
                    // Turns the coordinate sums into means. Words with no points are skipped to
                    // avoid dividing by zero and keep 0.
                    AverageX[i] = AverageX[i] / (float)Res[i];
                    AverageY[i] = AverageY[i] / (float)Res[i];
                }
                Population[i] = Res[i];
                Res[i] = Res[i] / Division;
            }

            float[] Center = new float[2];
            float[] Current = new float[2];

            float Dist = 0;
            // This pass needs the final means, so it cannot be merged with the assignment loop
            // above.
            for (int i = 0; i < SizeD; i++)
            {
                Current[0] = Descriptors[i].KeyPoint.Point.X;
                Current[1] = Descriptors[i].KeyPoint.Point.Y;
                IND = Assigned[i];
                Center[0] = AverageX[IND];
                Center[1] = AverageY[IND];
                Dist = FloatEuclideanDistance(Center, Current);
                if (Dist > MaxRadius[IND])
                {
                    MaxRadius[IND] = Dist;
                }
            }

            SpatialDistribution = new double[Size, 3];
            int Index = 0;
            for (int i = 0; i < SizeD; i++)
            {
                Current[0] = Descriptors[i].KeyPoint.Point.X;
                Current[1] = Descriptors[i].KeyPoint.Point.Y;
                IND = Assigned[i];
                Index = 0;
                Center[0] = AverageX[IND];
                Center[1] = AverageY[IND];
                Dist = FloatEuclideanDistance(Center, Current);
                // The checks run from the outer ring inwards so the tightest matching ring wins.
                // Example: MaxRadius 9 and distance 4 give 2, then 1 (4 ≤ 6), and stay 1 since 4 >
                // 3. A single-point word has radius 0 and lands in ring 0.
                if (Dist <= MaxRadius[IND]) Index = 2;
                if (Dist <= MaxRadius[IND] * 2f / 3f) Index = 1;
                if (Dist <= MaxRadius[IND] * 1f / 3f) Index = 0;
                SpatialDistribution[IND, Index] = SpatialDistribution[IND, Index] + 1.0 / Population[IND];
            }

            Entropy = new double[Size];
            double Score1, Score2, Score3;
            Score1 = 0; Score2 = 0; Score3 = 0;
            for (int i = 0; i < Size; i++)
            {
                Score1 = Score2 = Score3 = 0;
                if (SpatialDistribution[i, 0] > 0) Score1 = SpatialDistribution[i, 0];
                if (SpatialDistribution[i, 1] > 0) Score2 = SpatialDistribution[i, 1];
                if (SpatialDistribution[i, 2] > 0) Score3 = SpatialDistribution[i, 2];
                Entropy[i] = 0;
                if (Score1 > 0) Entropy[i] = Entropy[i] + 1.0 * (-Score1 * System.Math.Log(Score1, 2));
                if (Score2 > 0) Entropy[i] = Entropy[i] + 1.0 * (-Score2 * System.Math.Log(Score2, 2));
                if (Score3 > 0) Entropy[i] = Entropy[i] + 1.0 * (-Score3 * System.Math.Log(Score3, 2));
                // Shannon entropy in bits, times 1 plus the ring-weighted mass divided by 3.
                // Example: half in ring 0 and half in ring 2 gives entropy 1 and a factor of 1 +
                // (0.5+1.5)/3 ≈ 1.667, so the result is about 1.667.
                Entropy[i] = (1.0 + (Score1 * 1 + Score2 * 2 + Score3 * 3) / 3.0) * Entropy[i];
            }
            return Res;
        }

        public float FloatEuclideanDistance(float[] X, float[] Y)
        {
            int N = 0; //the length of X and Y
            float Distance = 0;
            float Sum = 0;
            // GetUpperBound(0) is Length-1, so this compares lengths and throws ArgumentException
            // when they differ.
            if (X.GetUpperBound(0) != Y.GetUpperBound(0))
                throw new System.ArgumentException(
                    "the number of elements in X must match the number of elements in Y");
            N = X.Length;
            for (int i = 0; i < N; i++)
            {
                Sum = Sum + (float)System.Math.Pow(System.Math.Abs(X[i] - Y[i]), 2);
            }
            Distance = (float)System.Math.Sqrt(Sum);
            return Distance;              //Euclidean Distance formula
        }

        /// <summary>
        /// Reads one number per line from the file named by the argument plus ".Distances". They go
        /// into a fixed array of 2000, and entries past the last line stay 0. A file with more than
        /// 2000 lines throws IndexOutOfRangeException. The soft paths index this array by the
        /// quantized distance, from 0 to 1998.
        /// </summary>
        public double[] ReadSoftWeigths(string XML_File_Name)
        {
            System.IO.StreamReader file;
            string line = null;
            double[] Weights = new double[2000];
            file = System.IO.File.OpenText(XML_File_Name + ".Distances");
            int j = 0;
            while ((line = file.ReadLine()) != null)
            {
                Weights[j] = Convert.ToDouble(line);
                j++;
            }
            file.Close();
            return Weights;
        }

        /// <summary>
        /// Parses the same '%'-separated codebook format, but picks the vector length from the
        /// first Descriptor element: 128 for "SIFT", otherwise 64.
        /// </summary>
        public double[][] ReadCodebook(string XML_File_Name)
        {
            C_SURF_Parameters SURF_Paramers = new C_SURF_Parameters();

            XmlDocument XML_Doc = new XmlDocument();
            XML_Doc.XmlResolver = null;
            int Size = 64;
            int SizeOfDescriptor = 64;

            XML_Doc.Load(XML_File_Name);
            XmlNodeList Lines = XML_Doc.GetElementsByTagName("Descriptor");
            XmlNodeList Lines1 = XML_Doc.GetElementsByTagName("Visual_Words");
            XmlNodeList Lines2 = XML_Doc.GetElementsByTagName("Value");
            Size = Convert.ToInt32(Lines1[0].InnerText);
            if (Lines[0].InnerText == "SURF") SizeOfDescriptor = 64;
            if (Lines[0].InnerText == "SIFT") SizeOfDescriptor = 128;
            double[][] CodeBook = new double[Size][];
            String Values = "";
            int j = 0;
            for (int i = 0; i < Size; i++)
            {

                Values = Lines2[i].InnerText;
                CodeBook[i] = new double[SizeOfDescriptor];
                for (int l = 0; l < SizeOfDescriptor; l++) 
                {
                    j = Values.IndexOf("%", 0);
                    CodeBook[i][l] = Convert.ToDouble(Values.Substring(0, j));
                    Values = Values.Substring(j + 1); 
                }
            }
            return CodeBook;
        }

        /// <summary>
        /// Soft-weighted colour visual words. For each keypoint the nearest codeword gets the fuzzy
        /// 24-bin colour of the pixel under the keypoint, scaled by the soft weight. The result has
        /// 24 consecutive slots per codeword, for example word 3 and bin 5 land at index 77. XXX is
        /// not read.
        /// </summary>
        public double[] ColorVisualWordsExtraction(Bitmap Image, ImageFeature[] Descriptors, double[][] ClusterCenters, int XXX, double[] SoftWeights)
        {
            Fuzzy10Bin Fuzz = new Fuzzy10Bin(false);
            Fuzzy24Bin Fuzz24 = new Fuzzy24Bin(false);

            RGB2HSV HSVConverter = new RGB2HSV();
            int[] HSV = new int[3];
            double[] Hue = new double[10];
            double[] Hue24 = new double[24];
            // The bitmap is locked as 24-bit RGB, so every pixel is three bytes whatever its
            // stored format. It is copied into plain arrays so the pixels can be read after
            // UnlockBits.
            BitmapData bitmapData = Image.LockBits(new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            int[,] R_Val = new int[bitmapData.Height, bitmapData.Width];
            int[,] G_Val = new int[bitmapData.Height, bitmapData.Width];
            int[,] B_Val = new int[bitmapData.Height, bitmapData.Width];
            //define declaration, we define a pointer to the raw data that will be read from memory
            int bytesPerPixel = 3;

            unsafe
            {
                byte* imagePointer1 = (byte*)bitmapData.Scan0;
                int paddingWidth = bitmapData.Stride - (bitmapData.Width * bytesPerPixel);
                for (int y = 0; y < bitmapData.Height; y++)
                {
                    for (int x = 0; x < bitmapData.Width; ++x)
                    {
                        // In 24bpp bitmap memory the bytes are in blue, green, red order, so red
                        // is at offset 2.
                        R_Val[y, x] = *(imagePointer1 + 2);
                        G_Val[y, x] = *(imagePointer1 + 1);
                        B_Val[y, x] = *(imagePointer1 + 0);
                        imagePointer1 += 3;
                    }
                    // Stride can exceed Width*3 because each row is padded, so the padding is
                    // skipped at the end of every row.
                    imagePointer1 += paddingWidth;
                }
            }

            Image.UnlockBits(bitmapData); 

            C_SURF_Parameters SURF_Paramers = new C_SURF_Parameters();

            int Size = 64;
          
            int SizeOfCodebook = ClusterCenters.Length;
            double[] Res = new double[SizeOfCodebook * 24];
            double[] HueRes = new double[SizeOfCodebook];

            int SizeR = HueRes.Length;
            int SizeD = Descriptors.Length;
            for (int i = 0; i < SizeR; i++)
            {
                HueRes[i] = 0;
            }

            int[] Assigned = new int[SizeD];
            double[] DistancesLV1 = new double[ClusterCenters.Length];
            double[] DistancesLV2 = new double[Size];
            List<VisualWords_Details> ReturnList = new List<VisualWords_Details>();
            double[] Sensitivity = new double[ClusterCenters.Length];

            double DistanceSum = 0;
            for (int i = 0; i < SizeD; i++)
            {
                ReturnList.Clear(); DistanceSum = 0;
                for (int j = 0; j < ClusterCenters.Length; j++)
                {
                    double Dist = 0;
                    try 
                    {
                        // Distances are clamped to 1.999 and stored as Convert.ToInt32(1000*Dist),
                        // which gives values from 0 to 1999. An exception, such as a length
                        // mismatch, only leaves that codeword out of the list.
                        Dist = EuclideanDistanceFloat(ClusterCenters[j], Descriptors[i].Descriptor); 
                        if (Dist > 1.999) Dist = 1.999;
                        ReturnList.Add(new VisualWords_Details(Convert.ToInt32(1000 * Dist), j.ToString()));
                    }
                    catch
                    { 
                    
                    }
                }

                // Sorting ascending puts the nearest codeword first. List.Sort is not stable, so
                // the order of equal distances is not fixed.
                ReturnList.Sort(delegate(VisualWords_Details p1, VisualWords_Details p2)
                {
                    return p1.Deviation.CompareTo(p2.Deviation);
                });
                DistanceSum = 0;
                // The soft weight is one minus the sum of SoftWeights below the nearest quantized
                // distance. Example: a distance of 0.012 becomes 12, and the weight is 1 minus
                // SoftWeights[0..11]. A distance of 0 gives weight 1. If every distance failed,
                // ReturnList is empty and this line throws.
                for (int k = 0; k < ReturnList[0].Deviation; k++)
                {
                    DistanceSum += SoftWeights[k];
                }
                DistanceSum = 1.0 - DistanceSum;
                // Filename holds the codeword index as text, so it is parsed back to an int.
                Assigned[i] = Convert.ToInt32(ReturnList[0].Filename);

                // Keypoint coordinates are truncated to ints to index the pixel arrays, which are
                // [row, column], hence Y first.
                HSV = HSVConverter.ApplyFilter(R_Val[(int)Descriptors[i].KeyPoint.Point.Y, (int)Descriptors[i].KeyPoint.Point.X],
                    G_Val[(int)Descriptors[i].KeyPoint.Point.Y, (int)Descriptors[i].KeyPoint.Point.X],
                    B_Val[(int)Descriptors[i].KeyPoint.Point.Y, (int)Descriptors[i].KeyPoint.Point.X]);
                Hue = Fuzz.ApplyFilter(HSV[0],
                                                 HSV[1],
                                                HSV[2], 2);
                // The 24-bin fuzzy filter takes the 10-bin result as input, so the 10-bin call
                // must come first.
                Hue24 = Fuzz24.ApplyFilter(HSV[0],
                                                HSV[1],
                                                HSV[2], Hue, 2);

                for (int m = 0; m < 24; m++)
                {
                    // Only positive memberships are added, each scaled by this descriptor's soft
                    // weight.
                    if (Hue24[m] > 0) Res[24 * Assigned[i] + m] += DistanceSum * Hue24[m];
                }
            }
            return Res;
        }

        /// <summary>
        /// Same soft weighting as ColorVisualWordsExtraction without the colour part. Each
        /// descriptor adds its weight to its nearest codeword only, so Res sums to the total weight
        /// rather than to the descriptor count.
        /// </summary>
        public double[] ClassifySoftDescriptor(double[][] Descriptors, double[][] ClusterCenters, double[] SoftWeights)
        {
            double[] Res = new double[ClusterCenters.Length];

            int SizeR = Res.Length;
            int SizeD = Descriptors.Length;
            int SizeOfGroup = ClusterCenters.Length;
            for (int i = 0; i < SizeR; i++)
            {
                Res[i] = 0;
            }

            List<VisualWords_Details> ReturnList = new List<VisualWords_Details>();
            double[] Sensitivity = new double[ClusterCenters.Length];
            double DistanceSum = 0;
            /// <summary>
            /// For each Descriptor we apply the Soft-Weighting based on all distances
            /// calculated to available clusters
            /// </summary>
            for (int i = 0; i < SizeD; i++)
            {
                DistanceSum = 0;
                ReturnList.Clear();
                for (int j = 0; j < SizeOfGroup; j++)
                {
                    double Dist = 0;
                    try 
                    {
                        Dist = EuclideanDistance(ClusterCenters[j], Descriptors[i]); 
                        if (Dist > 1.999) Dist = 1.999;
                        ReturnList.Add(new VisualWords_Details(Convert.ToInt32(1000 * Dist), j.ToString()));
                    }
                    catch 
                    { 
                    
                    }
                }

                ReturnList.Sort(delegate(VisualWords_Details p1, VisualWords_Details p2)
                {
                    return p1.Deviation.CompareTo(p2.Deviation);
                });
                DistanceSum = 0;
                for (int k = 0; k < ReturnList[0].Deviation; k++)
                {
                    DistanceSum += SoftWeights[k];
                }
                DistanceSum = 1.0 - DistanceSum;
                Res[Convert.ToInt32(ReturnList[0].Filename)] += DistanceSum;
            }
            return Res;
        }

        /// <summary>
        /// Hard bag-of-words: each descriptor adds 1 to its nearest cluster, so Res sums to
        /// Descriptors.Length. Ties keep the lower index, and distances of 1000000 or more leave
        /// the index at 0.
        /// </summary>
        public double[] ClassifyDescriptor(double[][] Descriptors, double[][] ClusterCenters)
        {
            double[] Res = new double[ClusterCenters.Length];
            double Min = 1000000;
            int IND = 0;
            double Pom = 0;
            int SizeR = Res.Length;
            int SizeD = Descriptors.Length;
            int Size = ClusterCenters.Length;
            for (int i = 0; i < SizeR; i++)
            {
                Res[i] = 0;
            }

            for (int i = 0; i < SizeD; i++)
            {
                Min = 1000000;
                IND = 0;
                for (int j = 0; j < Size; j++)
                {
                    Pom = EuclideanDistance(ClusterCenters[j], Descriptors[i]);
                    if (Pom < Min)
                    {
                        Min = Pom; IND = j;
                    }
                }
                Res[IND]++;
            }
            return Res;
        }

        /// <summary>
        /// Euclidean length of X, or 0 for an empty array.
        /// </summary>
        public double NORM(double[] X)
        {
            int N = 0; //the length of X
            double Norm = 0;
            double Sum = 0;
            N = X.Length;
            for (int i = 0; i < N; i++)
            {
                Sum = Sum + System.Math.Pow(X[i], 2);
            }
            Norm = System.Math.Sqrt(Sum);
            return Norm;
        }

        public double NORMFloat(float[] X)
        {
            int N = 0; //the length of X
            double Norm = 0;
            double Sum = 0;
            N = X.Length;
            for (int i = 0; i < N; i++)
            {
                Sum = Sum + System.Math.Pow(X[i], 2);
            }
            Norm = System.Math.Sqrt(Sum);
            return Norm;
        }

        public double EuclideanDistance(double[] X, double[] Y)
        {
            int N = 0; //the length of X and Y
            double Distance = 0;
            double Sum = 0;
            if (X.GetUpperBound(0) != Y.GetUpperBound(0))
                throw new System.ArgumentException(
                    "the number of elements in X must match the number of elements in Y");
            /// <summary>
            /// if the vectors X and Y have a different number of elements, the Euclidean distance cannot be computed.
            /// Therefore, we would like to check the input data, whether the number of elements in both vectors is
            /// the same or not. For this purpose, we use the following code
            /// </summary>
            N = X.Length;
            /// <summary>
            /// Since we're computing the Euclidean distance between vectors, we first compute the sums of the squares of 
            /// the differences between corresponding elements, and then take the square root of the sum, using the formula:
            /// </summary>
            for (int i = 0; i < N; i++)
            {
                Sum = Sum + System.Math.Pow(System.Math.Abs(X[i] - Y[i]), 2);
            }
            Distance = System.Math.Sqrt(Sum);
            return Distance;              //Euclidean Distance formula
        }

        /// <summary>
        /// Like EuclideanDistance, but only dimensions where R[i] &gt; 0.1 add to the sum. R must
        /// be at least as long as X.
        /// </summary>
        public double EuclideanDistanceContition(double[] R, double[] X, double[] Y)
        {
            int N = 0; //the length of X and Y
            double Distance = 0;
            double Sum = 0;
            if (X.GetUpperBound(0) != Y.GetUpperBound(0))
                throw new System.ArgumentException(
                    "the number of elements in X must match the number of elements in Y");
            /// <summary>
            /// if the vectors X and Y have a different number of elements, the Euclidean distance cannot be computed.
            /// Therefore, we would like to check the input data, whether the number of elements in both vectors is
            /// the same or not. For this purpose, we use the following code
            /// </summary>
            N = X.Length;
            /// <summary>
            /// Since we're computing the Euclidean distance between vectors, we first compute the sums of the squares of 
            /// the differences between corresponding elements, and then take the square root of the sum, using the formula:
            /// </summary>
            for (int i = 0; i < N; i++)
            {
                if (R[i] > 0.1) Sum = Sum + System.Math.Pow(System.Math.Abs(X[i] - Y[i]), 2);
            }
            Distance = System.Math.Sqrt(Sum);
            return Distance;              //Euclidean Distance formula
        }

        /// <summary>
        /// Compares a double codeword with a float descriptor by widening each float. The lengths
        /// must match exactly.
        /// </summary>
        public double EuclideanDistanceFloat(double[] X, float[] Y)
        {
            int N = 0; //the length of X and Y
            double Distance = 0;
            double Sum = 0;
            if (X.GetUpperBound(0) != Y.GetUpperBound(0))
                throw new System.ArgumentException(
                    "the number of elements in X must match the number of elements in Y");
            /// <summary>
            /// if the vectors X and Y have a different number of elements, the Euclidean distance cannot be computed.
            /// Therefore, we would like to check the input data, whether the number of elements in both vectors is
            /// the same or not. For this purpose, we use the following code
            /// </summary>
            N = X.Length;
            /// <summary>
            /// Since we're computing the Euclidean distance between vectors, we first compute the sums of the squares of 
            /// the differences between corresponding elements, and then take the square root of the sum, using the formula:
            /// </summary>
            for (int i = 0; i < N; i++)
            {
                Sum = Sum + System.Math.Pow(System.Math.Abs(X[i] - Convert.ToDouble(Y[i])), 2);
            }
            Distance = System.Math.Sqrt(Sum);
            return Distance;              //Euclidean Distance formula
        }

        /// <summary>
        /// Returns the negated dot product, so more similar vectors give smaller values. It equals
        /// negative cosine similarity only for unit-length inputs. Y must be at least as long as X.
        /// </summary>
        public double CosineDistane(double[] X, double[] Y)
        {
            int N = X.Length;
            double Dot = 0;
            for (int i = 0; i < N; i++)
            {
                Dot = Dot + X[i] * Y[i];
            }
            return -Dot;
        }

        public double CalculateCosineAnnularDistance(double[] H_S, double[] E_S, double[] H_C, double[] E_C)
        {
            int N = H_S.Length;
            double Distance = 0;
            double[] S_Score = new double[N];
            double[] C_Score = new double[N];
            for (int i = 0; i < N; i++)
            {
                if (H_S[i] > 1) S_Score[i] = 1 + Math.Log(E_S[i]); else S_Score[i] = 0;
                if (H_C[i] > 1) C_Score[i] = 1 + Math.Log(E_C[i]); else C_Score[i] = 0;
            }
            // Joins each pair into one vector, H first and E in the second half, then takes a
            // single Euclidean distance. E_S and E_C must be at least as long as H_S.
            double[] X = new double[N * 2];
            double[] Y = new double[N * 2];
            for (int i = 0; i < N; i++)
            {
                X[i] = H_S[i];
                Y[i] = H_C[i];
                X[i + N] = E_S[i];
                Y[i + N] = E_C[i];
            }
            Distance = EuclideanDistance(X, Y);
            return Distance;
        }
    }
}
