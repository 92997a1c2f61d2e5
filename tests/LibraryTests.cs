using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PicTray = cLibPicTray.cLibPicTray;
using PathList = BrowseList.BrowseList;

namespace ThemedTestApp.Tests
{
    public class LibraryTests
    {
        static Bitmap Shape()
        {
            // A black 20 x 10 rectangle on white, 10 in from the sides and 5 from top and bottom.
            return Ui.Made(40, 20, (x, y) => x >= 10 && x < 30 && y >= 5 && y < 15 ? Color.Black : Color.White);
        }

        [Fact]
        public void ShapeDescriptorHas93ValuesInItsFixedOrder()
        {
            Bitmap shape = Shape();
            double[] all = new TSRD.TSRD().GetTSRDescriptor(shape);
            Assert.Equal(93, all.Length);
            // The trimmed image is a copy: the one given stays usable.
            Assert.Equal(Color.Black.ToArgb(), shape.GetPixel(10, 5).ToArgb());
            // Trimmed to the rectangle: width over height 2, all of it black.
            Assert.Equal(2.0, all[0]);
            Assert.Equal(1.0, all[1]);

            // Without the vertical projection (20) and the up grid (10) the rest move up.
            double[] fewer = new TSRD.TSRD { UseVP = false, UseUGF = false }.GetTSRDescriptor(Shape());
            Assert.Equal(63, fewer.Length);
            Assert.Equal(all.Take(3), fewer.Take(3));
            Assert.Equal(all.Skip(23).Take(50), fewer.Skip(3).Take(50));
            Assert.Equal(all.Skip(83), fewer.Skip(53));

            Assert.Throws<ArgumentException>(() => new TSRD.TSRD().GetTSRDescriptor(new Bitmap(4, 4, PixelFormat.Format32bppArgb)));
        }

        static PicTray.udtPicBoxTrayElement Front(PicTray tray)
        {
            return tray.udrPicBoxTrayElements.OrderBy(e => e.trayLoc.y).First();
        }

        /// <summary>
        /// A point on picture index that no other picture covers.
        /// </summary>
        static Point Only(PicTray tray, int index)
        {
            Rectangle target = tray.udrPicBoxTrayElements[index].picBox.Bounds;
            for (int y = target.Top + 1; y < target.Bottom; y++)
                for (int x = target.Left + 1; x < target.Right; x++)
                    if (tray.udrPicBoxTrayElements.Where((e, i) => i != index).All(e => !e.picBox.Bounds.Contains(x, y)))
                        return new Point(x, y);
            throw new InvalidOperationException("picture " + index + " is covered");
        }

        static void Turned(PicTray tray)
        {
            Timer rotate = Ui.Field<Timer>(tray, "tmrRotate");
            Ui.Until(() => !rotate.Enabled);
        }

        [Fact]
        public void PictureTrayTurnsTheChosenPictureToTheFrontAndPopsItUp()
        {
            Ui.Run(() =>
            {
                Bitmap[] images = { Ui.Made(40, 30, (x, y) => Color.Red), Ui.Made(40, 30, (x, y) => Color.Green), Ui.Made(40, 30, (x, y) => Color.Blue) };
                // The pointer waits in a corner, away from the tray, so no real mouse-over chooses.
                Cursor.Position = new Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                using (Form form = new Form { ClientSize = new Size(400, 300) })
                {
                    PicTray tray = new PicTray();
                    tray.picBackground.Size = new Size(400, 300);
                    form.Controls.Add(tray.picBackground);
                    form.Show();
                    tray.setTurningPeriod(1);
                    foreach (Bitmap image in images)
                    {
                        PictureBox box = new PictureBox { Image = image };
                        tray.addPicBox(ref box);
                    }
                    // The last picture added is chosen and turned to the front, where it is largest.
                    Turned(tray);
                    Assert.Equal(3, tray.udrPicBoxTrayElements.Length);
                    Assert.Same(images[2], Front(tray).picBox.Image);
                    Assert.True(tray.udrPicBoxTrayElements.All(e => e.picBox.Height <= Front(tray).picBox.Height));
                    Assert.True(tray.udrPicBoxTrayElements.Any(e => e.picBox.Height < Front(tray).picBox.Height));
                    // The label over the tray draws the pictures beneath it, the front one on top.
                    using (Bitmap shown = new Bitmap(400, 300))
                    {
                        tray.lblTransparentLabel.DrawToBitmap(shown, new Rectangle(0, 0, 400, 300));
                        Rectangle front = Front(tray).picBox.Bounds;
                        Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(front.X + front.Width / 2, front.Y + front.Height / 2).ToArgb());
                    }

                    Point over = Only(tray, 0);
                    Ui.Raise(tray.lblTransparentLabel, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, over.X, over.Y, 0));
                    Assert.Equal(0, tray.intSelected);
                    Turned(tray);
                    Assert.Same(images[0], Front(tray).picBox.Image);

                    tray.bolPopUpClickedPic = true;
                    int started = 0;
                    tray.clickPicThread = new System.Threading.Thread(() => started++);
                    Point click = Only(tray, 1);
                    Ui.Raise(tray.lblTransparentLabel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, click.X, click.Y, 0));
                    Form viewer = Application.OpenForms.Cast<Form>().Single(f => f != form);
                    Assert.Equal(Color.Green.ToArgb(), ((Bitmap)viewer.Controls.OfType<PictureBox>().Single().Image).GetPixel(20, 15).ToArgb());
                    viewer.Close();
                    Turned(tray);
                    Assert.Same(images[1], Front(tray).picBox.Image);
                    // The click thread is started by the first click only.
                    tray.bolPopUpClickedPic = false;
                    click = Only(tray, 1);
                    Ui.Raise(tray.lblTransparentLabel, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, click.X, click.Y, 0));
                    tray.clickPicThread.Join();
                    Assert.Equal(1, started);

                    // Deleting a picture below the chosen one keeps the chosen one chosen.
                    tray.deletePicture(0);
                    Assert.Same(images[1], tray.udrPicBoxTrayElements[tray.intSelected].picBox.Image);
                    tray.deletePicture();
                    Assert.Equal(new[] { images[2] }, tray.udrPicBoxTrayElements.Select(e => e.picBox.Image));

                    int before = Front(tray).picBox.Height;
                    tray.picBackground.Size = new Size(800, 600);
                    Assert.True(Front(tray).picBox.Height > before);
                    // The label draws the grown background's colour, then its image, beside the picture.
                    using (Bitmap shown = new Bitmap(800, 600))
                    {
                        tray.lblTransparentLabel.DrawToBitmap(shown, new Rectangle(0, 0, 800, 600));
                        Assert.Equal(tray.picBackground.BackColor.ToArgb(), shown.GetPixel(790, 590).ToArgb());
                        tray.setBackGroundImage(Ui.Saved(Ui.Made(800, 600, (x, y) => Color.Yellow)));
                        tray.lblTransparentLabel.DrawToBitmap(shown, new Rectangle(0, 0, 800, 600));
                        Assert.Equal(Color.Yellow.ToArgb(), shown.GetPixel(790, 590).ToArgb());
                    }
                    // An emptied tray takes another reset and a delete.
                    tray.resetPicTray();
                    tray.resetPicTray();
                    tray.deletePicture();
                    Assert.Null(tray.udrPicBoxTrayElements);
                }
            });
        }

        [Fact]
        public void ViewerShowsTheImageAndScrollsNearAnEdge()
        {
            Ui.Run(() =>
            {
                Bitmap image = Ui.Made(600, 400, (x, y) => Color.FromArgb(x % 256, y % 256, 0));
                classPicBoxViewer.classPicBoxViewer viewer = new classPicBoxViewer.classPicBoxViewer(image, "View");
                Form window = viewer.thisForm;
                try
                {
                    Assert.Equal(Color.FromArgb(10, 20, 0).ToArgb(), ((Bitmap)viewer.picTerritoryMap.Image).GetPixel(10, 20).ToArgb());
                    Assert.Equal(new Size(600, 400), viewer.picTerritoryMap.Size);
                    window.Size = new Size(300, 300);
                    int left = viewer.picTerritoryMap.Left;
                    int top = viewer.picTerritoryMap.Top;

                    // The mouse near the right edge moves the picture left in steps of 5.
                    Cursor.Position = new Point(window.Left + window.Width - 20, window.Top + 150);
                    Ui.Raise(viewer.picTerritoryMap, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
                    Ui.Until(() => !viewer.tmrMoveMap.Enabled);
                    Assert.True(viewer.picTerritoryMap.Left < left);
                    Assert.Equal(0, (left - viewer.picTerritoryMap.Left) % 5);
                    Assert.Equal(top, viewer.picTerritoryMap.Top);

                    viewer.resizeToFitImage();
                    Assert.Equal(new Size(600, 435), window.Size);
                    Assert.Equal(Point.Empty, viewer.picTerritoryMap.Location);
                }
                finally
                {
                    window.Close();
                }
            });
        }

        static PathList Shown(Form form, PathList.BrowseTypes type)
        {
            PathList list = new PathList { BrowseType = type, SelectionMode = SelectionMode.MultiExtended };
            form.Controls.Add(list);
            form.Show();
            return list;
        }

        static void Click(PathList list, string icon)
        {
            Ui.Raise(Ui.Field<PictureBox>(list, icon), "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void PathListAddsAFileOrFolderOnceAndDroppedFiles()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form())
                {
                    PathList list = Shown(form, PathList.BrowseTypes.File);
                    // A new list browses folders, so the designer keeps a File setting.
                    Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(list)["BrowseType"].ShouldSerializeValue(list));
                    object sender = null;
                    int added = 0;
                    list.ItemAdded += (s, e) => { sender = s; added++; };

                    string file = Ui.Saved(Shape());
                    Ui.AnswerWith(file, "Open");
                    Click(list, "PictureAdd");
                    Ui.AnswerWith(file, "Open");
                    Click(list, "PictureAdd");
                    Assert.Equal(new object[] { file }, list.Items.Cast<object>());
                    Assert.Equal(1, added);
                    Assert.Same(list, sender);

                    string folder = Ui.Folder();
                    list.BrowseType = PathList.BrowseTypes.Folder;
                    list.InitialDirectoy = folder;
                    Ui.Answer(dialog => Ui.Press(dialog, "OK"));
                    Click(list, "PictureAdd");
                    Assert.Equal(folder, list.Items[1]);

                    ListBox box = Ui.Field<ListBox>(list, "ListBox1");
                    DragEventArgs files = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "/data/a.png", file }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                    Ui.Raise(box, "OnDragEnter", files);
                    Assert.Equal(DragDropEffects.All, files.Effect);
                    DragEventArgs text = new DragEventArgs(new DataObject(DataFormats.Text, "a"), 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
                    Ui.Raise(box, "OnDragEnter", text);
                    Assert.Equal(DragDropEffects.None, text.Effect);
                    Ui.Raise(box, "OnDragDrop", files);
                    Assert.Equal(new object[] { file, folder, "/data/a.png" }, list.Items.Cast<object>());
                    Assert.Equal(3, added);

                    list.BrowseType = PathList.BrowseTypes.File;
                    list.FilenameOnly = true;
                    Ui.Raise(box, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Path.Combine("data", "b.png") }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
                    Assert.Equal("b.png", list.Items[3]);
                }
            });
        }

        [Fact]
        public void PathListDeletesTheSelectedItemsAndEditsAPath()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form())
                {
                    PathList list = Shown(form, PathList.BrowseTypes.File);
                    string first = Ui.Saved(Shape());
                    string second = Ui.Saved(Shape());
                    list.Items.AddRange(new object[] { "one", first, "three" });
                    int removed = 0, changed = 0;
                    list.ItemRemoved += (s, e) => removed++;
                    list.ItemChanged += (s, e) => { Assert.Same(list, s); changed++; };

                    ListBox box = Ui.Field<ListBox>(list, "ListBox1");
                    box.SetSelected(0, true);
                    box.SetSelected(2, true);
                    Click(list, "PictureDelete");
                    Assert.Equal(new object[] { first }, list.Items.Cast<object>());
                    Assert.Equal(2, removed);

                    // With VerifySource on, only an existing file replaces the path.
                    list.SelectedIndex = 0;
                    Ui.AnswerWith(second, "OK");
                    Click(list, "PictureEdit");
                    Assert.Equal(second, list.Items[0]);
                    string caption = null;
                    Ui.AnswerWith("/no/such/file.txt", "OK", message => { caption = message.Text; Ui.Press(message, "OK"); });
                    Click(list, "PictureEdit");
                    Assert.Equal("File Does Not Exist", caption);
                    Assert.Equal(second, list.Items[0]);
                    Assert.Equal(1, changed);

                    list.VerifySource = false;
                    Ui.AnswerWith(@"C:\Data\a.txt", "OK");
                    Click(list, "PictureEdit");
                    Assert.Equal(@"C:\Data\a.txt", list.Items[0]);
                    Assert.Equal(2, changed);
                    list.Items[0] = Path.Combine("data", "a.txt");
                    list.SelectedIndex = 0;
                    Assert.Equal("a.txt", list.FileName);
                    list.BrowseType = PathList.BrowseTypes.Folder;
                    Assert.Equal("", list.FileName);
                }
            });
        }

        [Fact]
        public void PathListLaysItsCaptionOutAndPassesItsEventsOn()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form())
                {
                    PathList list = Shown(form, PathList.BrowseTypes.File);
                    list.Caption = "Images";
                    Label top = Ui.Field<Label>(list, "LabelTop");
                    Label left = Ui.Field<Label>(list, "LabelLeft");
                    Panel topPanel = Ui.Field<Panel>(list, "PanelTop");
                    Panel indent = Ui.Field<Panel>(list, "PanelIndent");

                    list.CaptionStyle = PathList.CaptionStyles.Left;
                    Assert.True(left.Visible && !top.Visible);
                    Assert.Equal(0, topPanel.Height);
                    Assert.Equal(left.Width + 2, indent.Width);

                    list.OutDent = 30;
                    list.CaptionStyle = PathList.CaptionStyles.OutDent;
                    Assert.True(top.Visible && !left.Visible);
                    Assert.Equal(top.Height, topPanel.Height);
                    Assert.Equal(30, indent.Width);

                    list.CaptionStyle = PathList.CaptionStyles.Top;
                    Assert.Equal(0, indent.Width);
                    Assert.Equal(top.Height, topPanel.Height);

                    list.Items.Add("one");
                    object clicked = null, index = null, value = null;
                    list.Click += (s, e) => clicked = s;
                    list.SelectedIndexChanged += (s, e) => index = s;
                    list.SelectedValueChanged += (s, e) => value = s;
                    Ui.Raise(Ui.Field<ListBox>(list, "ListBox1"), "OnClick", EventArgs.Empty);
                    list.SelectedIndex = 0;
                    Assert.Same(list, clicked);
                    Assert.Same(list, index);
                    Assert.Same(list, value);
                }
            });
        }
    }
}
