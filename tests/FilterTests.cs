using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Xunit;
using ZedGraph;

namespace ThemedTestApp.Tests
{
    public class FilterTests
    {
        // Powers of two around a centre of 16, so each OR, AND and extreme is easy to work out.
        static readonly byte[] Bits = { 0x81, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80, 0xC1 };

        static Bitmap Colour(int width, params byte[] values)
        {
            return Ui.Made(width, values.Length / width, (x, y) => { byte v = values[y * width + x]; return Color.FromArgb(v, v, v); });
        }

        [Fact]
        public void LookUpFiltersMapKnownValues()
        {
            Bitmap image = Ui.Made(2, 1, (x, y) => x == 0 ? Color.FromArgb(0, 10, 255) : Color.FromArgb(128, 64, 255));

            Bitmap log = new CLOG().Apply(image);
            Assert.Equal(Color.FromArgb(0, 110, 255), log.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(223, 192, 255), log.GetPixel(1, 0));

            Bitmap power = new CNonLinearFilters(2).Apply(image);
            Assert.Equal(Color.FromArgb(0, 0, 255), power.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(64, 16, 255), power.GetPixel(1, 0));

            // Two pixels: the lower value of a channel maps to 255 / 2, the higher to 255.
            Bitmap equal = new CEqualization().Apply(image);
            Assert.Equal(Color.FromArgb(127, 127, 255), equal.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(255, 255, 255), equal.GetPixel(1, 0));

            Bitmap grey = new CLOG().Apply(Ui.Grey(3, 0, 10, 255));
            Assert.Equal(PixelFormat.Format8bppIndexed, grey.PixelFormat);
            Assert.Equal(new byte[] { 0, 110, 255 }, Ui.Bytes(grey));
        }

        [Fact]
        public void StretchMapsEachChannelOntoTheFullRangeAndCopiesAFlatOne()
        {
            Bitmap image = Ui.Made(3, 1, (x, y) => Color.FromArgb(77, 50 + 50 * x, x == 2 ? 255 : 0));
            Bitmap stretched = new CStreach().Apply(image);
            Assert.Equal(Color.FromArgb(77, 0, 0), stretched.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(77, 127, 0), stretched.GetPixel(1, 0));
            Assert.Equal(Color.FromArgb(77, 255, 255), stretched.GetPixel(2, 0));

            Assert.Equal(new byte[] { 0, 127, 255 }, Ui.Bytes(new CStreach().Apply(Ui.Grey(3, 10, 20, 30))));
        }

        [Fact]
        public void WindowFiltersCombineAPixelWithItsInImageNeighbours()
        {
            Bitmap image = Colour(3, Bits);
            // OR of the whole window at the centre, of the four in-image pixels at a corner.
            Bitmap or = new CLMFEOR(3).Apply(image);
            Assert.Equal(0xFF, or.GetPixel(1, 1).R);
            Assert.Equal(0x9B, or.GetPixel(0, 0).G);
            Assert.Equal(0xF1, or.GetPixel(2, 2).B);
            Assert.Equal(new byte[] { 0x9B, 0xBF, 0x36, 0xDB, 0xFF, 0xF7, 0xD8, 0xF9, 0xF1 }, Ui.Bytes(new CLMFEOR(3).Apply(Ui.Grey(3, Bits))));

            Bitmap and = new CLMFEAND(3).Apply(Colour(3, 0xFF, 0xF3, 0xFF, 0x7F, 0xFF, 0xFF, 0xFF, 0xFF, 0x3F));
            Assert.Equal(0x73, and.GetPixel(0, 0).R);
            Assert.Equal(0x33, and.GetPixel(1, 1).G);
            Assert.Equal(0x3F, and.GetPixel(2, 2).B);

            // The nearer extreme of the window: 16 lies nearer its minimum 2, 193 is the maximum.
            Bitmap maxmin = new CMAXMIN().Apply(image);
            Assert.Equal(Color.FromArgb(2, 2, 2), maxmin.GetPixel(1, 1));
            Assert.Equal(Color.FromArgb(193, 193, 193), maxmin.GetPixel(2, 2));
            Assert.Equal(2, Ui.Bytes(new CMAXMIN().Apply(Ui.Grey(3, Bits)))[4]);
        }

        [Fact]
        public void CombinationFiltersOfPairsAtTheCentre()
        {
            Bitmap image = Colour(3, Bits);
            // OR over all pairs of the AND of the pair: the bits that two or more values share.
            Assert.Equal(0xC1, new CLMFC(3, 2).Apply(image).GetPixel(1, 1).R);
            // The largest minimum of a pair: the second largest value.
            Assert.Equal(0x81, new COSFilterEntire(3, 2).Apply(image).GetPixel(1, 1).G);
            // The cross takes left, centre, right, up and down once each: white left and below meet.
            Bitmap cross = Ui.Made(3, 3, (x, y) => (x == 0 && y == 1) || (x == 1 && y == 2) ? Color.White : Color.Black);
            Assert.Equal(255, new CLMFCROSS(3, 2).Apply(cross).GetPixel(1, 1).B);

            // Grey input is widened to 24bpp first.
            Bitmap fromGrey = new CLMFC(3, 2).Apply(Ui.Grey(3, Bits));
            Assert.Equal(PixelFormat.Format24bppRgb, fromGrey.PixelFormat);
            Assert.Equal(Color.FromArgb(0xC1, 0xC1, 0xC1), fromGrey.GetPixel(1, 1));

            // A border pixel combines only its own window, not what the pixel before it left behind.
            Bitmap pair = Ui.Made(8, 8, (x, y) => y == 5 && (x == 5 || x == 6) ? Color.White : Color.Black);
            foreach (Bitmap result in new[] { new CLMFC(3, 2).Apply(pair), new COSFilterEntire(3, 2).Apply(pair) })
            {
                Assert.Equal(255, result.GetPixel(6, 4).R);
                Assert.Equal(0, result.GetPixel(7, 4).R);
                Assert.Equal(0, result.GetPixel(0, 5).R);
            }
            // A window of five takes pairs of its 25 cells the same way.
            foreach (Bitmap result in new[] { new CLMFC(5, 2).Apply(pair), new COSFilterEntire(5, 2).Apply(pair) })
            {
                Assert.Equal(255, result.GetPixel(5, 3).R);
                Assert.Equal(0, result.GetPixel(2, 5).R);
            }
        }

        [Fact]
        public void NoiseReplacesPixelsOrRowsAndCopiesTheRest()
        {
            Color source = Color.FromArgb(100, 150, 200);
            Bitmap image = Ui.Made(60, 50, (x, y) => source);

            Bitmap dots = new CNoice(false, 1).Apply(image);
            Color[] pixels = Enumerable.Range(0, 3000).Select(i => dots.GetPixel(i % 60, i / 60)).ToArray();
            Assert.All(pixels, p => Assert.Contains(p, new[] { source, Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255) }));
            Assert.InRange(pixels.Count(p => p != source), 1, 1000);

            Bitmap rows = new CNoice(true, 2).Apply(image);
            for (int y = 0; y < 50; y++)
            {
                int copied = Enumerable.Range(0, 60).Count(x => rows.GetPixel(x, y) == source);
                Assert.True(copied == 60 || copied < 5, "row " + y + " mixes copied and noisy pixels");
            }

            Bitmap grey = new CNoice(true, 2).Apply(Ui.Grey(60, Enumerable.Repeat((byte)7, 3000).ToArray()));
            Assert.InRange(Ui.Bytes(grey).Count(b => b == 7), 2000, 2999);
        }

        [Fact]
        public void TextureHistogramSumsToOneAndTellsTexturesApart()
        {
            Bitmap vertical = Ui.Made(64, 64, (x, y) => x / 8 % 2 == 0 ? Color.White : Color.FromArgb(40, 40, 40));
            Bitmap horizontal = Ui.Made(64, 64, (x, y) => y / 8 % 2 == 0 ? Color.White : Color.FromArgb(40, 40, 40));
            TLD first = new TLD();
            first.extract(vertical);
            TLD again = new TLD();
            again.extract(vertical);
            TLD other = new TLD();
            other.extract(horizontal);

            Assert.Equal(128, first.histogram.Length);
            Assert.Equal(1.0, first.histogram.Sum(), 9);
            Assert.Equal(0.0, first.getDistance(first.histogram, again.histogram));
            Assert.True(first.getDistance(first.histogram, other.histogram) > 0);
            // The edges of horizontal stripes fall in direction class 7, bins 56 to 63, and half
            // of those of vertical stripes in class 15, bins 120 to 127.
            Assert.True(other.histogram.Skip(56).Take(8).Sum() > 0.1);
            Assert.Equal(0, other.histogram.Skip(120).Sum());
            Assert.True(first.histogram.Skip(120).Sum() > 0.05);
            Assert.Equal(0, first.histogram.Skip(56).Take(8).Sum());
        }

        [Fact]
        public void DiagramPlotsTheValuesAsOneCurve()
        {
            Ui.Run(() =>
            {
                double[] values = { 3, 1, 4, 1, 5 };
                using (PR_Diagram diagram = new PR_Diagram(values))
                {
                    diagram.Show();
                    ZedGraphControl graph = Ui.Field<ZedGraphControl>(diagram, "Histo");
                    Assert.Single(graph.GraphPane.CurveList);
                    IPointList points = graph.GraphPane.CurveList[0].Points;
                    Assert.Equal(values, Enumerable.Range(0, points.Count).Select(i => points[i].Y));
                    Assert.Equal(new double[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, points.Count).Select(i => points[i].X));
                    Assert.Equal(4, graph.GraphPane.XAxis.Scale.Max);
                }
            });
        }
    }
}
