/*
 * Turns several lists of per-file Deviation values into one combined score per file: each list is
 * standardized against its own center and spread, and the standardized values for the same
 * position are summed. Each method sorts its lists by Deviation and computes a center, which is
 * either a histogram bin or the arithmetic mean. It then computes a root-mean-square spread around
 * that center. Finally it re-sorts the lists by Filename so index i lines up across lists and
 * appends one result per index to ReturnList. The three public methods run the same steps for six,
 * three and two lists; the input lists are sorted in place and left in Filename order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ThemedTestApp
{
    /// <summary>
    /// Stateless apart from ReturnList, which each scoring call replaces with a fresh list, so a
    /// reference kept from an earlier call is not changed by a later one.
    /// </summary>
    internal class ZSCORE
    {
        /// <summary>
        /// Output of the most recent call: one entry per index 0..OverallImages-1, holding the
        /// summed z-value and the Filename taken from the first list at that index.
        /// </summary>
        public List<RetrievalResults> ReturnList;

        public ZSCORE()
        {
        }

        /// <summary>
        /// Each list must hold at least OverallImages entries, or the indexed loops throw. The
        /// index loops assume all six lists contain the same filenames, so that after sorting by
        /// Filename, position i names the same file in every list. Median picks the histogram
        /// center instead of the mean.
        /// </summary>
        public void ZSCORE6(List<RetrievalResults> ResultsA, List<RetrievalResults> ResultsB, List<RetrievalResults> ResultsC, List<RetrievalResults> ResultsD, List<RetrievalResults> ResultsE, List<RetrievalResults> ResultsF, int OverallImages, bool Median)
        {
            // Sorting ascending means that when OverallImages is smaller than a list's count, the
            // sums below use its smallest Deviation values.
            ResultsA.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsB.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsC.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsD.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsE.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsF.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            this.ReturnList = new List<RetrievalResults>();
            this.ReturnList.Clear();

            // Convert.ToInt32 rounds to nearest, while the histogram index below truncates. For
            // non-negative values the rounded maximum is never below the truncated one, so every
            // index fits; for example, a maximum of 4.4 rounds to 4 and truncates to 4.
            var CoeffMaxA = Convert.ToInt32(ResultsA.Max(p => p.Deviation));
            var CoeffMaxB = Convert.ToInt32(ResultsB.Max(p => p.Deviation));
            var CoeffMaxC = Convert.ToInt32(ResultsC.Max(p => p.Deviation));
            var CoeffMaxD = Convert.ToInt32(ResultsD.Max(p => p.Deviation));
            var CoeffMaxE = Convert.ToInt32(ResultsE.Max(p => p.Deviation));
            var CoeffMaxF = Convert.ToInt32(ResultsF.Max(p => p.Deviation));

            // One more than the largest rounded maximum over all six lists, so bins 0..max exist;
            // with maxima 3, 7, 5, 2, 6 and 4, MaxRangeInt is 8.
            var MaxRangeInt = 1 + Math.Max(Math.Max(Math.Max(CoeffMaxA, CoeffMaxB), Math.Max(CoeffMaxC, CoeffMaxD)), Math.Max(CoeffMaxE, CoeffMaxF));

            // Each array has one slot per input list, in the order A..F.
            var HistDivRes = new double[6];
            var Median1 = new double[6];
            var Dev2 = new double[6];
            var Std = new double[6];
            var Mod = new double[6];
            double ZScore = 0;

            // HistDivRes ends up holding the sum of the first OverallImages Deviation values of
            // each list; it serves as the total for the half-way test and, when Median is false,
            // for the mean.
            for (var i = 0; i < OverallImages; i++)
            {
                HistDivRes[0] = HistDivRes[0] + ResultsA[i].Deviation;
                HistDivRes[1] = HistDivRes[1] + ResultsB[i].Deviation;
                HistDivRes[2] = HistDivRes[2] + ResultsC[i].Deviation;
                HistDivRes[3] = HistDivRes[3] + ResultsD[i].Deviation;
                HistDivRes[4] = HistDivRes[4] + ResultsE[i].Deviation;
                HistDivRes[5] = HistDivRes[5] + ResultsF[i].Deviation;
            }

            // Median based on Occurrence
            if (Median)
            // Create Hist - Result
            {
                // Row k counts how many values of list k fall into each integer bin; a freshly
                // allocated double array already starts at zero.
                var HistMed = new double[6, MaxRangeInt];
                for (var i = 0; i < MaxRangeInt; i++)
                {
                    HistMed[0, i] = 0;
                    HistMed[1, i] = 0;
                    HistMed[2, i] = 0;
                    HistMed[3, i] = 0;
                    HistMed[4, i] = 0;
                    HistMed[5, i] = 0;
                }

                // Fill Hist
                for (var i = 0; i < OverallImages; i++)
                {
                    // The cast truncates, so 3.9 lands in bin 3; a negative Deviation would give a
                    // negative index and throw.
                    HistMed[0, (int)ResultsA[i].Deviation] = HistMed[0, (int)ResultsA[i].Deviation] + 1;
                    HistMed[1, (int)ResultsB[i].Deviation] = HistMed[1, (int)ResultsB[i].Deviation] + 1;
                    HistMed[2, (int)ResultsC[i].Deviation] = HistMed[2, (int)ResultsC[i].Deviation] + 1;
                    HistMed[3, (int)ResultsD[i].Deviation] = HistMed[3, (int)ResultsD[i].Deviation] + 1;
                    HistMed[4, (int)ResultsE[i].Deviation] = HistMed[4, (int)ResultsE[i].Deviation] + 1;
                    HistMed[5, (int)ResultsF[i].Deviation] = HistMed[5, (int)ResultsF[i].Deviation] + 1;
                }

                // Running total of bin value times count per list, which approximates the running
                // sum of the values themselves rather than a count of items.
                var Mediat = new double[6];

                for (var i = 0; i < MaxRangeInt; i++)
                {
                    // The test uses <, so a list whose running sum equals exactly half stays at
                    // that bin while the other lists go on.
                    if (Mediat[0] < HistDivRes[0] / 2)
                    {
                        // The loop records the bin at which the running value sum first reaches
                        // half the total. For values 1, 2 and 3 (total 6, half 3), the bins add 0,
                        // 1 and then 2, bringing the running sum to 3, so Median1 is 2. If all
                        // values are 0, the half is 0, the test never passes, and Median1 stays 0.
                        Mediat[0] = Mediat[0] + (HistMed[0, i] * i);
                        Median1[0] = i;
                    }

                    if (Mediat[1] < HistDivRes[1] / 2)
                    {
                        Mediat[1] = Mediat[1] + (HistMed[1, i] * i);
                        Median1[1] = i;
                    }

                    if (Mediat[2] < HistDivRes[2] / 2)
                    {
                        Mediat[2] = Mediat[2] + (HistMed[2, i] * i);
                        Median1[2] = i;
                    }

                    if (Mediat[3] < HistDivRes[3] / 2)
                    {
                        Mediat[3] = Mediat[3] + (HistMed[3, i] * i);
                        Median1[3] = i;
                    }

                    if (Mediat[4] < HistDivRes[4] / 2)
                    {
                        Mediat[4] = Mediat[4] + (HistMed[4, i] * i);
                        Median1[4] = i;
                    }

                    if (Mediat[5] < HistDivRes[5] / 2)
                    {
                        Mediat[5] = Mediat[5] + (HistMed[5, i] * i);
                        Median1[5] = i;
                    }

                    // Stops the bin scan once every list has reached its half-way bin; lists that
                    // got there earlier simply skip their blocks until then.
                    if (Mediat[0] >= HistDivRes[0] / 2 && Mediat[1] >= HistDivRes[1] / 2 && Mediat[2] >= HistDivRes[2] / 2 && Mediat[3] >= HistDivRes[3] / 2 && Mediat[4] >= HistDivRes[4] / 2 && Mediat[5] >= HistDivRes[5] / 2)
                    {
                        break;
                    }
                }
            }

            if (!Median)
            {
                // Mean of the same values that were summed above; with OverallImages of 0 this is
                // 0 divided by 0, which gives NaN.
                Median1[0] = HistDivRes[0] / OverallImages;
                Median1[1] = HistDivRes[1] / OverallImages;
                Median1[2] = HistDivRes[2] / OverallImages;
                Median1[3] = HistDivRes[3] / OverallImages;
                Median1[4] = HistDivRes[4] / OverallImages;
                Median1[5] = HistDivRes[5] / OverallImages;
            }

            // Standarddeviation
            for (var i = 0; i < OverallImages; i++)
            {
                // Squared distance from whichever center was chosen; in the histogram case this is
                // not the mean, so Std is a spread about that bin.
                Dev2[0] = Dev2[0] + Math.Pow(ResultsA[i].Deviation - Median1[0], 2);
                Dev2[1] = Dev2[1] + Math.Pow(ResultsB[i].Deviation - Median1[1], 2);
                Dev2[2] = Dev2[2] + Math.Pow(ResultsC[i].Deviation - Median1[2], 2);
                Dev2[3] = Dev2[3] + Math.Pow(ResultsD[i].Deviation - Median1[3], 2);
                Dev2[4] = Dev2[4] + Math.Pow(ResultsE[i].Deviation - Median1[4], 2);
                Dev2[5] = Dev2[5] + Math.Pow(ResultsF[i].Deviation - Median1[5], 2);
            }

            // Divides by OverallImages, not OverallImages minus one, so this is the population
            // form; for values 2, 4 and 6 around 4 it is sqrt(8/3), about 1.633.
            Std[0] = Math.Sqrt(Dev2[0] / OverallImages);
            Std[1] = Math.Sqrt(Dev2[1] / OverallImages);
            Std[2] = Math.Sqrt(Dev2[2] / OverallImages);
            Std[3] = Math.Sqrt(Dev2[3] / OverallImages);
            Std[4] = Math.Sqrt(Dev2[4] / OverallImages);
            Std[5] = Math.Sqrt(Dev2[5] / OverallImages);

            // Re-sorting by Filename aligns the lists, so the loop below combines values of the
            // same file; until now they were in Deviation order, which differs per list.
            ResultsA.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsB.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsC.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsD.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsE.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsF.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));

            // final deviation
            for (var i = 0; i < OverallImages; i++)
            {
                // Z-value per list: with center 4 and Std 1.633, a Deviation of 6 gives about
                // 1.22. If a list's Std is 0, the double division yields infinity or NaN for that
                // entry.
                Mod[0] = (ResultsA[i].Deviation - Median1[0]) / Std[0];
                Mod[1] = (ResultsB[i].Deviation - Median1[1]) / Std[1];
                Mod[2] = (ResultsC[i].Deviation - Median1[2]) / Std[2];
                Mod[3] = (ResultsD[i].Deviation - Median1[3]) / Std[3];
                Mod[4] = (ResultsE[i].Deviation - Median1[4]) / Std[4];
                Mod[5] = (ResultsF[i].Deviation - Median1[5]) / Std[5];
                // Sums the six z-values without weights, so each list counts equally no matter its
                // original scale.
                ZScore = Mod[0] + Mod[1] + Mod[2] + Mod[3] + Mod[4] + Mod[5];
                // The Filename comes from list A only, relying on the alignment done by the
                // Filename sort.
                this.ReturnList.Add(new RetrievalResults(ZScore, ResultsA[i].Filename)); // add calced deviation to List
            }
        }

        /// <summary>
        /// Same steps as ZSCORE6, restricted to three lists; ReturnList is rebuilt and the three
        /// lists are left sorted by Filename.
        /// </summary>
        public void ZSCORE3(List<RetrievalResults> ResultsA, List<RetrievalResults> ResultsB, List<RetrievalResults> ResultsC, int OverallImages, bool Median)
        {
            ResultsA.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsB.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsC.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            // Replaces any earlier ReturnList, so results from a previous call are no longer
            // reachable through this field.
            this.ReturnList = new List<RetrievalResults>();
            this.ReturnList.Clear();

            var CoeffMaxA = Convert.ToInt32(ResultsA.Max(p => p.Deviation));
            var CoeffMaxB = Convert.ToInt32(ResultsB.Max(p => p.Deviation));
            var CoeffMaxC = Convert.ToInt32(ResultsC.Max(p => p.Deviation));
            // Bin range covers the largest rounded maximum of the three lists; maxima 2, 9 and 4
            // give 10 bins, 0..9.
            var MaxRangeInt = 1 + Math.Max(CoeffMaxA, Math.Max(CoeffMaxB, CoeffMaxC));

            var HistDivRes = new double[3];
            var Median1 = new double[3];
            var Dev2 = new double[3];
            var Std = new double[3];
            var Mod = new double[3];
            double ZScore = 0;

            for (var i = 0; i < OverallImages; i++)
            {
                HistDivRes[0] = HistDivRes[0] + ResultsA[i].Deviation;
                HistDivRes[1] = HistDivRes[1] + ResultsB[i].Deviation;
                HistDivRes[2] = HistDivRes[2] + ResultsC[i].Deviation;
            }

            // Median based on Occurrence
            if (Median)
            // Create Hist - Result
            {
                // Three rows, one per list; values are truncated into integer bins as in the
                // six-list method.
                var HistMed = new double[3, MaxRangeInt];
                for (var i = 0; i < MaxRangeInt; i++)
                {
                    HistMed[0, i] = 0;
                    HistMed[1, i] = 0;
                    HistMed[2, i] = 0;
                }

                // Fill Hist
                for (var i = 0; i < OverallImages; i++)
                {
                    HistMed[0, (int)ResultsA[i].Deviation] = HistMed[0, (int)ResultsA[i].Deviation] + 1;
                    HistMed[1, (int)ResultsB[i].Deviation] = HistMed[1, (int)ResultsB[i].Deviation] + 1;
                    HistMed[2, (int)ResultsC[i].Deviation] = HistMed[2, (int)ResultsC[i].Deviation] + 1;
                }

                var Mediat = new double[3];

                // Per-list half-way scan over bins, recording in Median1 the bin where the running
                // value sum first reaches half the list total.
                for (var i = 0; i < MaxRangeInt; i++)
                {
                    if (Mediat[0] < HistDivRes[0] / 2)
                    {
                        Mediat[0] = Mediat[0] + (HistMed[0, i] * i);
                        Median1[0] = i;
                    }

                    if (Mediat[1] < HistDivRes[1] / 2)
                    {
                        Mediat[1] = Mediat[1] + (HistMed[1, i] * i);
                        Median1[1] = i;
                    }

                    if (Mediat[2] < HistDivRes[2] / 2)
                    {
                        Mediat[2] = Mediat[2] + (HistMed[2, i] * i);
                        Median1[2] = i;
                    }

                    // Ends the scan once all three lists have reached half their totals.
                    if (Mediat[0] >= HistDivRes[0] / 2 && Mediat[1] >= HistDivRes[1] / 2 && Mediat[2] >= HistDivRes[2] / 2)
                    {
                        break;
                    }
                }
            }

            if (!Median)
            {
                // Arithmetic mean center used when Median is false.
                Median1[0] = HistDivRes[0] / OverallImages;
                Median1[1] = HistDivRes[1] / OverallImages;
                Median1[2] = HistDivRes[2] / OverallImages;
            }

            // Standarddeviation
            for (var i = 0; i < OverallImages; i++)
            {
                Dev2[0] = Dev2[0] + Math.Pow(ResultsA[i].Deviation - Median1[0], 2);
                Dev2[1] = Dev2[1] + Math.Pow(ResultsB[i].Deviation - Median1[1], 2);
                Dev2[2] = Dev2[2] + Math.Pow(ResultsC[i].Deviation - Median1[2], 2);
            }

            // Population root-mean-square distance from each list's center.
            Std[0] = Math.Sqrt(Dev2[0] / OverallImages);
            Std[1] = Math.Sqrt(Dev2[1] / OverallImages);
            Std[2] = Math.Sqrt(Dev2[2] / OverallImages);

            // Aligns the three lists by Filename so index i refers to the same file in each.
            ResultsA.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsB.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsC.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));

            // final deviation
            for (var i = 0; i < OverallImages; i++)
            {
                Mod[0] = (ResultsA[i].Deviation - Median1[0]) / Std[0];
                Mod[1] = (ResultsB[i].Deviation - Median1[1]) / Std[1];
                Mod[2] = (ResultsC[i].Deviation - Median1[2]) / Std[2];
                // Unweighted sum of the three z-values for the file at index i.
                ZScore = Mod[0] + Mod[1] + Mod[2];
                this.ReturnList.Add(new RetrievalResults(ZScore, ResultsA[i].Filename)); // add calced deviation to List
            }
        }

        /// <summary>
        /// Two-list form of the same procedure; each list needs at least OverallImages entries, and
        /// both are left sorted by Filename.
        /// </summary>
        public void ZSCORE2(List<RetrievalResults> ResultsA, List<RetrievalResults> ResultsB, int OverallImages, bool Median)
        {
            ResultsA.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            ResultsB.Sort((p1, p2) => p1.Deviation.CompareTo(p2.Deviation));
            this.ReturnList = new List<RetrievalResults>();
            this.ReturnList.Clear();

            var CoeffMaxA = Convert.ToInt32(ResultsA.Max(p => p.Deviation));
            var CoeffMaxB = Convert.ToInt32(ResultsB.Max(p => p.Deviation));
            // Bin count is one more than the larger of the two rounded maxima.
            var MaxRangeInt = 1 + Math.Max(CoeffMaxA, CoeffMaxB);

            var HistDivRes = new double[2];
            var Median1 = new double[2];
            var Dev2 = new double[2];
            var Std = new double[2];
            var Mod = new double[2];
            double ZScore = 0;

            for (var i = 0; i < OverallImages; i++)
            {
                HistDivRes[0] = HistDivRes[0] + ResultsA[i].Deviation;
                HistDivRes[1] = HistDivRes[1] + ResultsB[i].Deviation;
            }

            // Median based on Occurrence
            if (Median)
            // Create Hist - Result
            {
                // Only rows 0 and 1 are filled and read; row k holds the counts per truncated bin
                // for list k.
                var HistMed = new double[3, MaxRangeInt];
                for (var i = 0; i < MaxRangeInt; i++)
                {
                    HistMed[0, i] = 0;
                    HistMed[1, i] = 0;
                }

                // Fill Hist
                for (var i = 0; i < OverallImages; i++)
                {
                    HistMed[0, (int)ResultsA[i].Deviation] = HistMed[0, (int)ResultsA[i].Deviation] + 1;
                    HistMed[1, (int)ResultsB[i].Deviation] = HistMed[1, (int)ResultsB[i].Deviation] + 1;
                }

                var Mediat = new double[2];

                // Scans bins upward until both running value sums reach half of their list totals,
                // recording the bin for each list.
                for (var i = 0; i < MaxRangeInt; i++)
                {
                    if (Mediat[0] < HistDivRes[0] / 2)
                    {
                        Mediat[0] = Mediat[0] + (HistMed[0, i] * i);
                        Median1[0] = i;
                    }

                    if (Mediat[1] < HistDivRes[1] / 2)
                    {
                        Mediat[1] = Mediat[1] + (HistMed[1, i] * i);
                        Median1[1] = i;
                    }

                    // Leaves the scan as soon as both lists have reached their half-way bin.
                    if (Mediat[0] >= HistDivRes[0] / 2 && Mediat[1] >= HistDivRes[1] / 2)
                    {
                        break;
                    }
                }
            }

            if (!Median)
            {
                // Mean of the first OverallImages values of each list, used as the center when
                // Median is false.
                Median1[0] = HistDivRes[0] / OverallImages;
                Median1[1] = HistDivRes[1] / OverallImages;
            }

            // Standarddeviation
            for (var i = 0; i < OverallImages; i++)
            {
                Dev2[0] = Dev2[0] + Math.Pow(ResultsA[i].Deviation - Median1[0], 2);
                Dev2[1] = Dev2[1] + Math.Pow(ResultsB[i].Deviation - Median1[1], 2);
            }

            // Population spread: square root of the mean squared distance from the chosen center.
            Std[0] = Math.Sqrt(Dev2[0] / OverallImages);
            Std[1] = Math.Sqrt(Dev2[1] / OverallImages);

            // Filename order pairs entries of the two lists for the per-file sum below.
            ResultsA.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));
            ResultsB.Sort((p1, p2) => p1.Filename.CompareTo(p2.Filename));

            // final deviation
            for (var i = 0; i < OverallImages; i++)
            {
                Mod[0] = (ResultsA[i].Deviation - Median1[0]) / Std[0];
                Mod[1] = (ResultsB[i].Deviation - Median1[1]) / Std[1];
                // Combined score is the sum of both z-values; a file far above the center in both
                // lists gets the largest value.
                ZScore = Mod[0] + Mod[1];
                this.ReturnList.Add(new RetrievalResults(ZScore, ResultsA[i].Filename)); // add calced deviation to List
            }
        }
    }
}
