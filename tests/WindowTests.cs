using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ThemedTestApp.Tests
{
    public class WindowTests
    {
        [Fact]
        public void TilingShowsTheMeanGreyOfEachTileOfTheLoadedImage()
        {
            // Grey stripes, 200 on even columns and 0 on odd ones. 83 x 64 gives tiles of 10 x 8,
            // the last column 13 wide: 7 of its columns are even, so its mean is 1400 / 13 = 107.
            string path = Ui.Saved(Ui.Made(83, 64, (x, y) => x % 2 == 0 ? Color.FromArgb(200, 200, 200) : Color.Black));
            using (Tiling form = new Tiling())
            {
                form.Show();
                Ui.AnswerWith(path, "Open");
                Ui.Field<Button>(form, "button2").PerformClick();

                Bitmap tiles = (Bitmap)Ui.Field<PictureBox>(form, "pictureBox2").Image;
                Assert.Equal(100, tiles.GetPixel(0, 0).R);
                Assert.Equal(100, tiles.GetPixel(69, 63).G);
                Assert.Equal(107, tiles.GetPixel(70, 0).B);
                Assert.Equal(107, tiles.GetPixel(82, 63).R);
                Assert.Equal("8 x 8 tiles of 10 x 8", Ui.Field<Label>(form, "label22").Text);
            }
        }
    }
}
