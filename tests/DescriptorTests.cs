using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Emgu.CV.Features2D;
using Xunit;

namespace ThemedTestApp.Tests
{
    public class DescriptorTests
    {
        // The quantisers' tables, in unit scale: the CEDD part of ExCEDDQuant, then FCTHQuant's
        // tables for groups 0, 1, 2 to 5 and 6 to 7.
        static readonly double[] Edge = { 0.001518425802959032, 0.04043367439856533, 0.09047967262360938, 0.15451072120168283, 0.2463858521565863, 0.380133588401792, 0.5649022419366022, 0.8021826581754772 };
        static readonly double[][] Fcth =
        {
            new[] { 130.0887781556944, 9317.31301788632, 22434.355689233365, 43120.54860272206, 83168.64016590505, 101430.52589975641, 174840.65838706805, 224480.41479670047 },
            new[] { 130.0887781556944, 9317.31301788632, 22434.355689233365, 43120.54860272206, 83168.64016590505, 151430.5258997564, 174840.65838706805, 224480.41479670047 },
            new[] { 239.769468748322, 17321.70431233569, 39113.643180734696, 69333.51209387438, 79122.46400035513, 90980.3325940354, 161795.93301552488, 184729.98648386425 },
            new[] { 180.19686541079636, 23730.024499150866, 41457.152912541605, 53918.55437576842, 69122.46400035513, 81980.3325940354, 91795.93301552488, 124729.98648386425 },
        };

        static double[] FcthTable(int group)
        {
            return Fcth[group == 0 ? 0 : group == 1 ? 1 : group < 6 ? 2 : 3].Select(v => v / 1000000).ToArray();
        }

        [Fact]
        public void QuantisersPickTheNearestTableEntry()
        {
            // Bin i sits a little above entry i % 8 of its table, so it quantises to i % 8.
            double[] cedd = new double[168];
            for (int i = 0; i < 24; i++) cedd[i] = Edge[i % 8] + 0.0001;
            for (int i = 0; i < 144; i++) cedd[24 + i] = FcthTable(i / 24)[i % 8] + 0.000001;
            Assert.Equal(Enumerable.Range(0, 168).Select(i => (double)(i % 8)), new ExCEDDQuant().Apply(cedd));

            double[] fcth = new double[192];
            for (int i = 0; i < 192; i++) fcth[i] = FcthTable(i / 24)[(i + 3) % 8] + 0.000001;
            Assert.Equal(Enumerable.Range(0, 192).Select(i => (double)((i + 3) % 8)), new FCTHQuant().Apply(fcth));

            // Entry 5 differs between the tables of groups 0 and 1: 0.15 is near it only in group 1.
            double[] between = new double[192];
            between[0] = 0.15;
            between[24] = 0.15;
            double[] result = new FCTHQuant().Apply(between);
            Assert.Equal(6, result[0]);
            Assert.Equal(5, result[24]);
        }

        [Fact]
        public void FuzzyBinsSpreadAColourAndWrapHueAtRed()
        {
            // 255, 0, 43 lies 10 degrees below red.
            int[] hsv = new RGB2HSV().ApplyFilter(255, 0, 43);
            Assert.Equal(new[] { 349, 255, 255 }, hsv);
            Assert.Equal(new[] { 0, 0, 128 }, new RGB2HSV().ApplyFilter(128, 128, 128));

            Fuzzy10Bin ten = new Fuzzy10Bin(false);
            double[] below = (double[])ten.ApplyFilter(hsv[0], hsv[1], hsv[2], 2).Clone();
            Assert.Equal(1.0, below.Sum(), 9);
            Assert.True(below[3] > 0.8, "red");
            Assert.Equal(1 - below[3], below[9], 9);
            double[] above = ten.ApplyFilter(10, 255, 255, 2);
            Assert.True(above[3] > 0.6 && above[4] > 0, "red, then orange");
            Assert.Equal(1.0, above.Sum(), 9);

            // Another method puts the whole colour in its strongest bin.
            Assert.Equal(new double[] { 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 }, new Fuzzy10Bin(false).ApplyFilter(349, 255, 255, 1));
            // Keeping previous values adds the calls up.
            Fuzzy10Bin keeping = new Fuzzy10Bin(true);
            keeping.ApplyFilter(0, 0, 0, 2);
            Assert.Equal(2.0, keeping.ApplyFilter(0, 0, 0, 2)[0], 9);

            // A dark red goes to the dark red bin, a pale blue to the light blue bin.
            double[] dark = new Fuzzy24Bin(false).ApplyFilter(0, 255, 90, new Fuzzy10Bin(false).ApplyFilter(0, 255, 90, 2), 2);
            Assert.Equal(1.0, dark[3], 9);
            double[] pale = new Fuzzy24Bin(false).ApplyFilter(240, 70, 250, new Fuzzy10Bin(false).ApplyFilter(240, 70, 250, 2), 2);
            Assert.Equal(1.0, pale.Sum(), 9);
            Assert.True(pale[20] > 0.5, "light blue");
        }

        [Fact]
        public void ColourVisualWordsGoToTheNearestWordsColourBins()
        {
            Bitmap image = Ui.Made(4, 3, (x, y) => x == 1 ? Color.Red : x == 3 ? Color.Blue : Color.Gray);
            ImageFeature[] features =
            {
                Feature(1, 1, 0, 0),
                Feature(3, 2, 1, 1),
            };
            double[][] words = { new double[] { 0, 0 }, new double[] { 1, 1 } };
            double[] bins = new Classify_Descriptor().ColorVisualWordsExtraction(image, features, words, 0, new double[2000]);

            Assert.Equal(48, bins.Length);
            // Pure red is the normal red bin (4) of word 0, pure blue the normal blue bin (19) of
            // word 1.
            Assert.Equal(1.0, bins[4], 9);
            Assert.Equal(1.0, bins[24 + 19], 9);
            Assert.Equal(2.0, bins.Sum(), 9);
        }

        static ImageFeature Feature(float x, float y, params float[] descriptor)
        {
            return new ImageFeature { KeyPoint = new KeyPoint { Point = new PointF(x, y) }, Descriptor = descriptor };
        }

        static string Codebook(string type, params double[][] words)
        {
            string path = Path.Combine(Ui.Folder(), "codebook.xml");
            File.WriteAllText(path, "<Codebook><Descriptor>" + type + "</Descriptor><Visual_Words>" + words.Length + "</Visual_Words>"
                + string.Concat(words.Select(w => "<Value>" + string.Concat(w.Select(v => v + "%")) + "</Value>")) + "</Codebook>");
            return path;
        }

        static double[] Word(int length, double value)
        {
            return Enumerable.Repeat(value, length).ToArray();
        }

        [Fact]
        public void CodebookAndSoftWeightsAreReadFromTheirFiles()
        {
            Classify_Descriptor classify = new Classify_Descriptor();
            double[][] surf = classify.ReadCodebook(Codebook("SURF", Word(64, 0.25), Word(64, 0.5)));
            Assert.Equal(new[] { 64, 64 }, surf.Select(w => w.Length));
            Assert.Equal(0.5, surf[1][63]);
            double[][] sift = classify.ReadCodebook(Codebook("SIFT", Word(128, 1.5)));
            Assert.Single(sift);
            Assert.Equal(Word(128, 1.5), sift[0]);

            string path = Codebook("SURF", Word(64, 0));
            File.WriteAllLines(path + ".Distances", new[] { "0.5", "0.25" });
            double[] weights = classify.ReadSoftWeigths(path);
            Assert.Equal(2000, weights.Length);
            Assert.Equal(new[] { 0.5, 0.25, 0 }, weights.Take(3));
        }

        [Fact]
        public void HardAndSoftClassificationCountEachDescriptorIntoItsNearestWord()
        {
            Classify_Descriptor classify = new Classify_Descriptor();
            double[][] words = { new double[] { 0, 0 }, new double[] { 1, 1 }, new double[] { 5, 5 } };
            double[][] descriptors = { new[] { 0.1, 0.0 }, new[] { 0.9, 1.2 }, new[] { 1.0, 0.8 }, new[] { 0.0, 0.15 } };
            Assert.Equal(new double[] { 2, 2, 0 }, classify.ClassifyDescriptor(descriptors, words));

            // Each step of a thousandth of distance takes its weight off the descriptor's 1: at
            // distance 0.1 with weights of 0.001 that leaves 0.9, at 0.15 it leaves 0.85.
            double[] weights = Enumerable.Repeat(0.001, 2000).ToArray();
            double[] soft = classify.ClassifySoftDescriptor(new[] { descriptors[0], descriptors[3] }, words, weights);
            Assert.Equal(1.75, soft[0], 9);
            Assert.Equal(0, soft[1]);
        }

        [Fact]
        public void EmguFeaturesGiveCentroidsRadiiAndRings()
        {
            string codebook = Codebook("SURF", Word(64, 0), Word(64, 1));
            float[] near0 = Enumerable.Repeat(0.1f, 64).ToArray();
            float[] near1 = Enumerable.Repeat(0.9f, 64).ToArray();
            // Word 0 gets three features along x, centred at 4: distances 4, 1 and 5 from the
            // centre, so the radius is 5 and the rings up to 5/3, 10/3 and 5 hold 1, 0 and 2.
            ImageFeature[] features =
            {
                Feature(0, 0, near0), Feature(3, 0, near0), Feature(9, 0, near0),
                Feature(2, 7, near1), Feature(2, 7, near1),
            };
            Classify_Descriptor classify = new Classify_Descriptor();
            double[] counts = classify.ClassifyDescriptorUsingEmguParameters(features, codebook);

            Assert.Equal(new double[] { 3, 2 }, counts);
            Assert.Equal(new float[] { 4, 2 }, classify.AverageX);
            Assert.Equal(new float[] { 0, 7 }, classify.AverageY);
            Assert.Equal(new float[] { 5, 0 }, classify.MaxRadius);
            Assert.Equal(1.0 / 3, classify.SpatialDistribution[0, 0], 9);
            Assert.Equal(0, classify.SpatialDistribution[0, 1]);
            Assert.Equal(2.0 / 3, classify.SpatialDistribution[0, 2], 9);
            // All of word 1 sits in its centre ring, which carries no entropy.
            Assert.Equal(1.0, classify.SpatialDistribution[1, 0]);
            Assert.Equal(0, classify.Entropy[1]);
            // Word 0's rings hold 1/3, 0 and 2/3: -sum p log2 p, times 1 + (1/3 + 3 * 2/3) / 3.
            double p = 1.0 / 3, q = 2.0 / 3;
            Assert.Equal(-(p * Math.Log(p, 2) + q * Math.Log(q, 2)) * (1 + (p + 3 * q) / 3), classify.Entropy[0], 9);
        }

        [Fact]
        public void DistancesOnHandCheckedVectors()
        {
            Classify_Descriptor classify = new Classify_Descriptor();
            Assert.Equal(5, classify.EuclideanDistance(new double[] { 0, 0 }, new double[] { 3, 4 }));
            Assert.Equal(5, classify.EuclideanDistanceFloat(new double[] { 0, 0 }, new float[] { 3, 4 }));
            Assert.Equal(5f, classify.FloatEuclideanDistance(new float[] { 0, 0 }, new float[] { 3, 4 }));
            Assert.Equal(4, classify.EuclideanDistanceContition(new[] { 0, 1.0 }, new double[] { 0, 0 }, new double[] { 3, 4 }));
            Assert.Equal(5, classify.NORM(new double[] { 3, 4 }));
            Assert.Equal(-11, classify.CosineDistane(new double[] { 1, 2 }, new double[] { 3, 4 }));
            // The entropy parts are compared after scaling to unit length; the histograms not.
            Assert.Equal(0, classify.CalculateAnnularDistance(null, new double[] { 3, 4 }, null, new double[] { 6, 8 }), 9);
            Assert.Equal(Math.Sqrt(2), classify.CalculateAnnularDistance(null, new double[] { 1, 0 }, null, new double[] { 0, 2 }), 9);
            Assert.Equal(Math.Sqrt(2), classify.CalculateCosineAnnularDistance(new double[] { 1, 2 }, new double[] { 1, 1 }, new double[] { 1, 3 }, new double[] { 1, 2 }), 9);

            Assert.Throws<ArgumentException>(() => classify.EuclideanDistance(new double[] { 1 }, new double[] { 1, 2 }));
            Assert.Throws<ArgumentException>(() => classify.EuclideanDistanceFloat(new double[] { 1 }, new float[] { 1, 2 }));
            Assert.Throws<ArgumentException>(() => classify.FloatEuclideanDistance(new float[] { 1 }, new float[] { 1, 2 }));
        }

        static List<RetrievalResults> Results(params double[] deviations)
        {
            return deviations.Select((d, i) => new RetrievalResults(d, "file" + i)).ToList();
        }

        [Fact]
        public void ZScoreFusionRanksTheFileBestInEveryListFirst()
        {
            ZSCORE zscore = new ZSCORE();
            // file2 has the smallest deviation in every list. Mean 3 and spread sqrt 2 give it
            // (1 - 3) / sqrt 2 per list.
            zscore.ZSCORE2(Results(2, 3, 1, 4, 5), Results(2, 3, 1, 4, 5), 5, false);
            Assert.Equal("file2", zscore.ReturnList.OrderBy(r => r.Deviation).First().Filename);
            Assert.Equal(-4 / Math.Sqrt(2), zscore.ReturnList.Single(r => r.Filename == "file2").Deviation, 9);

            // The histogram centre of 1..5 is 4, the first level where the running sum passes half
            // the total; the spread around it is sqrt 3.
            zscore.ZSCORE2(Results(2, 3, 1, 4, 5), Results(2, 3, 1, 4, 5), 5, true);
            Assert.Equal(-6 / Math.Sqrt(3), zscore.ReturnList.Single(r => r.Filename == "file2").Deviation, 9);

            // A list whose running sum meets half exactly stays at that level, 3 for 1, 2, 3, 6,
            // while the other goes on to 4; file2 lies at both centres.
            zscore.ZSCORE2(Results(1, 2, 3, 6), Results(2, 2, 4, 4), 4, true);
            Assert.Equal(0, zscore.ReturnList.Single(r => r.Filename == "file2").Deviation, 9);

            zscore.ZSCORE3(Results(5, 2, 1, 4), Results(3, 4, 0, 7), Results(6, 2, 1, 9), 4, true);
            Assert.Equal("file2", zscore.ReturnList.OrderBy(r => r.Deviation).First().Filename);
            zscore.ZSCORE6(Results(5, 2, 1, 4), Results(3, 4, 0, 7), Results(6, 2, 1, 9), Results(2, 8, 1, 3), Results(9, 9, 2, 9), Results(4, 3, 2, 8), 4, false);
            Assert.Equal("file2", zscore.ReturnList.OrderBy(r => r.Deviation).First().Filename);
            zscore.ZSCORE6(Results(5, 2, 1, 4), Results(3, 4, 0, 7), Results(6, 2, 1, 9), Results(2, 8, 1, 3), Results(9, 9, 2, 9), Results(4, 3, 2, 8), 4, true);
            Assert.Equal(new[] { "file0", "file1", "file2", "file3" }, zscore.ReturnList.Select(r => r.Filename));
            Assert.Equal("file2", zscore.ReturnList.OrderBy(r => r.Deviation).First().Filename);
        }
    }
}
