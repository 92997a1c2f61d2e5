using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ThemedTestApp;

/// <summary>
/// Uses each library once on the image paths it is given: the images and their CLOG-filtered
/// copies turn in a cLibPicTray (a click opens one in a classPicBoxViewer), the paths stand in a
/// BrowseList, each image's TSRD descriptor and the TLD distance of the first two are printed,
/// and a PR_Diagram plots the first image's TLD histogram.
/// </summary>
static class Example
{
    [STAThread]
    static void Main(string[] paths)
    {
        Form window = new Form { Text = "Example", ClientSize = new Size(600, 420) };
        cLibPicTray.cLibPicTray tray = new cLibPicTray.cLibPicTray { bolPopUpClickedPic = true };
        tray.picBackground.SetBounds(0, 0, 600, 300);
        window.Controls.Add(tray.picBackground);
        BrowseList.BrowseList list = new BrowseList.BrowseList { Caption = "Images", BrowseType = BrowseList.BrowseList.BrowseTypes.File };
        list.SetBounds(0, 300, 600, 120);
        window.Controls.Add(list);

        TLD[] textures = new TLD[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            Bitmap image = new Bitmap(paths[i]);
            foreach (Bitmap shown in new[] { image, new CLOG().Apply(image) })
            {
                PictureBox box = new PictureBox { Image = shown };
                tray.addPicBox(ref box);
            }
            list.Items.Add(paths[i]);
            // TSRD reads 24bpp images only.
            Bitmap colour = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(colour))
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            Console.WriteLine(paths[i] + " TSRD: " + string.Join(" ", new TSRD.TSRD().GetTSRDescriptor(colour).Select(v => v.ToString("0.###"))));
            textures[i] = new TLD();
            textures[i].extract(image);
        }
        if (paths.Length > 1)
            Console.WriteLine("TLD distance of the first two: " + textures[0].getDistance(textures[0].histogram, textures[1].histogram));
        if (paths.Length > 0)
            new PR_Diagram(textures[0].histogram).Show();
        Application.Run(window);
    }
}
