/*
 * Drives the Tiling and Adaptivefiltering windows the way a user would, on the single window
 * thread that Ui.Run provides. Each test queues an answer to a dialog with Ui.Answer or
 * Ui.AnswerWith before it clicks the control that opens that dialog. Results are then read back
 * through Ui.Field from private controls and fields. Adaptivefiltering corrections run on a
 * BackgroundWorker, so Corrected and Wait poll the window until the worker and its progress panel
 * are both done.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ThemedTestApp.Tests
{
    public class WindowTests
    {
        [Fact]
        public void TilingShowsTheMeanGreyOfEachTileOfTheLoadedImage()
        {
            Ui.Run(() =>
            {
                // Grey stripes, 200 on even columns and 0 on odd ones. 83 x 64 gives tiles of 10
                // x 8, the last column 13 wide: 7 of its columns are even, so its mean is 1400 /
                // 13 = 107.
                string path = Ui.Saved(Ui.Made(83, 64, (x, y) => x % 2 == 0 ? Color.FromArgb(200, 200, 200) : Color.Black));
                using (Tiling form = new Tiling())
                {
                    form.Show();
                    // A file that is no image is refused, and nothing is tiled.
                    string message = null;
                    // The answer is queued first because PerformClick does not return while the
                    // file dialog is open; the timer answers it from inside the dialog's modal
                    // loop, and next then catches the error box and records its caption.
                    Ui.AnswerWith(NoImage(), "Open", box => { message = box.Text; Ui.Press(box, "OK"); });
                    Ui.Field<Button>(form, "button2").PerformClick();
                    Assert.Equal("Error", message);
                    Assert.Null(Ui.Field<PictureBox>(form, "pictureBox2").Image);

                    Ui.AnswerWith(path, "Open");
                    Ui.Field<Button>(form, "button2").PerformClick();

                    Bitmap tiles = (Bitmap)Ui.Field<PictureBox>(form, "pictureBox2").Image;
                    // Pixels 0 to 69 fall in the seven 10-wide tiles, each holding 5 columns of
                    // 200 and 5 of 0, so each mean is 1000 / 10 = 100. Different channels are
                    // checked because the tiles are grey.
                    Assert.Equal(100, tiles.GetPixel(0, 0).R);
                    Assert.Equal(100, tiles.GetPixel(69, 63).G);
                    Assert.Equal(107, tiles.GetPixel(70, 0).B);
                    Assert.Equal(107, tiles.GetPixel(82, 63).R);
                    Assert.Equal("8 x 8 tiles of 10 x 8", Ui.Field<Label>(form, "label22").Text);
                }
            });
        }

        /// <summary>
        /// The file has an image's extension but text for content, so only decoding can reject it.
        /// </summary>
        static string NoImage()
        {
            string path = Path.Combine(Ui.Folder(), "text.png");
            File.WriteAllText(path, "not an image");
            return path;
        }

        // A warm colour cast: red 150..220, green 60..120, blue 20..80.
        static readonly Bitmap Cast = Ui.Made(64, 48, (x, y) => Color.FromArgb(150 + x, 60 + y, 20 + x / 2 + y / 2));

        /// <summary>
        /// A fresh window with image already chosen through its open dialog; the caller disposes
        /// it.
        /// </summary>
        static Adaptivefiltering Loaded(Bitmap image)
        {
            Adaptivefiltering form = new Adaptivefiltering();
            form.Show();
            Ui.AnswerWith(Ui.Saved(image), "Open");
            Ui.Field<Button>(form, "button1").PerformClick();
            return form;
        }

        /// <summary>
        /// Runs a correction and waits for the worker; returns the full correction and the
        /// blended result.
        /// </summary>
        static Bitmap[] Corrected(Adaptivefiltering form, string method, bool stretch)
        {
            // method is the field name of a radio button, for example "radioButton1" for grey
            // world.
            Ui.Field<RadioButton>(form, method).Checked = true;
            Ui.Field<CheckBox>(form, "checkBox1").Checked = stretch;
            Ui.Field<Button>(form, "button2").PerformClick();
            // Without this wait the picture boxes could still hold the previous run's images.
            Wait(form);
            return new[] { (Bitmap)Ui.Field<PictureBox>(form, "pictureBox2").Image, (Bitmap)Ui.Field<PictureBox>(form, "pictureBox3").Image };
        }

        static void Wait(Adaptivefiltering form)
        {
            BackgroundWorker worker = Ui.Field<BackgroundWorker>(form, "backgroundWorker1");
            // Both conditions must hold: the worker may stop before the window hides panel1.
            // Ui.Until fails the test after a minute.
            Ui.Until(() => !worker.IsBusy && !Ui.Field<Panel>(form, "panel1").Visible);
        }

        static double Mean(Bitmap image, Func<Color, int> channel)
        {
            return Pixels(image).Average(channel);
        }

        static Color[] Pixels(Bitmap image)
        {
            // Index i is read row by row: with width 64, i = 65 is pixel (1, 1).
            return Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width)).ToArray();
        }

        static int Luma(Color c)
        {
            // The weights add up to 1, so grey and white inputs keep about their own level; the
            // cast to int truncates.
            return (int)(0.23 * c.R + 0.661 * c.G + 0.109 * c.B);
        }

        [Fact]
        public void LoadingAnImageFillsItsSizeAndThePreview()
        {
            Ui.Run(() =>
            {
                using (Adaptivefiltering form = Loaded(Cast))
                {
                    // textBox1 and textBox2 show the width and height of the loaded image.
                    Assert.Equal("64", Ui.Field<TextBox>(form, "textBox1").Text);
                    Assert.Equal("48", Ui.Field<TextBox>(form, "textBox2").Text);
                    Assert.True(Ui.Field<Button>(form, "button2").Enabled);
                    Assert.Equal(new Size(64, 48), Ui.Field<PictureBox>(form, "pictureBox5").Image.Size);
                    // degree is only checked to lie in 0..100, not for an exact value.
                    Assert.InRange(Ui.Field<int>(form, "degree"), 0, 100);
                    // The preview mirrors the image at its edges, so its extremes are the image's.
                    Assert.Equal(150, Ui.Field<byte>(form, "minR"));
                    Assert.Equal(106, Ui.Field<byte>(form, "maxG"));

                    // A cancelled load keeps them; a file that is no image is refused and disables the run.
                    Ui.Answer(dialog => Ui.Press(dialog, "Cancel"));
                    // The dialog is cancelled, so no image is read and minR still holds the value
                    // from Cast.
                    Ui.Field<Button>(form, "button1").PerformClick();
                    Assert.Equal(150, Ui.Field<byte>(form, "minR"));
                    string message = null;
                    Ui.AnswerWith(NoImage(), "Open", box => { message = box.Text; Ui.Press(box, "OK"); });
                    Ui.Field<Button>(form, "button1").PerformClick();
                    Assert.Equal("Error", message);
                    // After a failed load, button2 cannot start a correction on the earlier image.
                    Assert.False(Ui.Field<Button>(form, "button2").Enabled);
                }
            });
        }

        [Fact]
        public void EachMethodFillsBothResultsAndCancelStopsARun()
        {
            Ui.Run(() =>
            {
                using (Adaptivefiltering form = Loaded(Cast))
                {
                    // Grey world moves each channel's mean to 128.
                    Bitmap[] grey = Corrected(form, "radioButton1", false);
                    Assert.All(grey, image => Assert.Equal(new Size(64, 48), image.Size));
                    // The bounds allow 3 either way around 128 for rounding and clipping in the
                    // correction.
                    Assert.InRange(Mean(grey[0], c => c.R), 125, 131);
                    Assert.InRange(Mean(grey[0], c => c.G), 125, 131);
                    Assert.InRange(Mean(grey[0], c => c.B), 125, 131);
                    Assert.Equal("Grey World Correction", Ui.Field<GroupBox>(form, "groupBox2").Text);

                    // Bipolar stretches each channel from 0 to 255; white patch keeps the top at 255.
                    Bitmap[] bipolar = Corrected(form, "radioButton2", false);
                    Assert.All(bipolar, image => Assert.Equal(new Size(64, 48), image.Size));
                    // A full stretch maps the lowest green to 0 and the highest to 255.
                    Assert.Equal(0, Pixels(bipolar[0]).Min(c => c.G));
                    Assert.Equal(255, Pixels(bipolar[0]).Max(c => c.G));
                    Assert.Equal("Grey World + Bipolar", Ui.Field<GroupBox>(form, "groupBox2").Text);
                    Bitmap[] white = Corrected(form, "radioButton3", false);
                    Assert.All(white, image => Assert.Equal(new Size(64, 48), image.Size));
                    // White patch is checked only at the top: some pixel must reach 255 in blue.
                    Assert.Equal(255, Pixels(white[0]).Max(c => c.B));
                    Assert.Equal("Grey World + White Patch Correction", Ui.Field<GroupBox>(form, "groupBox2").Text);

                    // Cancelled before its first row, a run leaves its results black.
                    Ui.Field<Button>(form, "button2").PerformClick();
                    // No events are pumped between the start and cancel clicks, so the cancel
                    // arrives while the run has only just begun.
                    Ui.Field<Button>(form, "button3").PerformClick();
                    Wait(form);
                    // Only the bottom-right pixel is checked.
                    Assert.Equal(Color.FromArgb(0, 0, 0), ((Bitmap)Ui.Field<PictureBox>(form, "pictureBox2").Image).GetPixel(63, 47));
                }
            });
        }

        [Fact]
        public void StretchingWidensTheLuminanceRange()
        {
            Ui.Run(() =>
            {
                using (Adaptivefiltering form = Loaded(Cast))
                {
                    Color[] plain = Pixels(Corrected(form, "radioButton1", false)[0]);
                    // Both runs use the same loaded image and the grey world method, so checkBox1
                    // is the only difference between them.
                    Color[] stretched = Pixels(Corrected(form, "radioButton1", true)[0]);
                    // The stretched luma range must exceed the plain one by more than 50 levels,
                    // not by just any amount.
                    Assert.True(stretched.Max(Luma) - stretched.Min(Luma) > plain.Max(Luma) - plain.Min(Luma) + 50);
                    // The brightest stretched pixel must land in 250..255, near the top of the
                    // range.
                    Assert.InRange(stretched.Max(Luma), 250, 255);
                }
            });
        }

        [Fact]
        public void SaveWritesJpegAndBitmapAndRefusesOtherExtensions()
        {
            Ui.Run(() =>
            {
                using (Adaptivefiltering form = Loaded(Cast))
                {
                    // The saves need a finished run, since they write the images it produced.
                    Corrected(form, "radioButton1", false);
                    string folder = Ui.Folder();
                    // The extension typed into the save dialog selects the format; each file is
                    // checked by RawFormat, which reflects its content rather than its name.
                    Ui.AnswerWith(Path.Combine(folder, "full.jpg"), "Save");
                    Ui.Field<ToolStripMenuItem>(form, "saveImageToolStripMenuItem1").PerformClick();
                    Ui.AnswerWith(Path.Combine(folder, "blended.bmp"), "Save");
                    Ui.Field<ToolStripMenuItem>(form, "saveImageToolStripMenuItem").PerformClick();
                    using (Image jpeg = Image.FromFile(Path.Combine(folder, "full.jpg")))
                        Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, jpeg.RawFormat);
                    using (Image bitmap = Image.FromFile(Path.Combine(folder, "blended.bmp")))
                        Assert.Equal(System.Drawing.Imaging.ImageFormat.Bmp, bitmap.RawFormat);

                    string message = null;
                    // The png name brings an error box titled "Error", and no file may appear
                    // under that name.
                    Ui.AnswerWith(Path.Combine(folder, "full.png"), "Save", box => { message = box.Text; Ui.Press(box, "OK"); });
                    Ui.Field<ToolStripMenuItem>(form, "saveImageToolStripMenuItem1").PerformClick();
                    Assert.Equal("Error", message);
                    Assert.False(File.Exists(Path.Combine(folder, "full.png")));
                }
            });
        }
    }
}
