using System;
using System.Drawing;
using System.Windows.Forms;

namespace classPicBoxViewer
{
  public class classPicBoxViewer : System.Windows.Forms.Form { 

    const int conBorderSize = 50, conMapMoveStep = 5;

    // CLASS DECLARATIONS
    public Form thisForm;
    public PictureBox picTerritoryMap = new PictureBox();
    public System.Windows.Forms.Timer tmrMoveMap = new System.Windows.Forms.Timer();
    udtCartesian udrMapCenter = new udtCartesian();

    public classPicBoxViewer(Image thisImage, string thisText) {

      // set up form
      thisForm = new Form();
      thisForm.Visible = true;
      thisForm.Text = thisText;

      // set up picture box
      thisForm.Controls.Add(picTerritoryMap);
      // AutoSize must be set before the image is assigned, because the centre below is read from
      // the resulting picture size.
      picTerritoryMap.SizeMode = PictureBoxSizeMode.AutoSize;
      // A 32bpp copy is shown: under Mono a 24bpp image (every JPEG) in a picture box at its own
      // size is not drawn at all.
      picTerritoryMap.Image = new Bitmap(thisImage);
      picTerritoryMap.Visible = true;
      udrMapCenter.X = picTerritoryMap.Width / 2;
      udrMapCenter.Y = picTerritoryMap.Height / 2;
      placeMap();

      // hook up events
      picTerritoryMap.MouseMove += new MouseEventHandler(picTerritoryMap_MouseMove);
      thisForm.SizeChanged += new EventHandler(thisForm_SizeChanged);
      tmrMoveMap.Tick += new EventHandler(tmrMoveMap_Tick);

    }

    private void thisForm_SizeChanged(object sender, EventArgs e)
    {
      placeMap();
    }

    public void resizeToFitImage() {
      thisForm.Width = picTerritoryMap.Width;
      thisForm.Height = picTerritoryMap.Height + 35;
      picTerritoryMap.Left = 0;
      picTerritoryMap.Top = 0;
    }

    private void tmrMoveMap_Tick(object sender, EventArgs e)
    {
      // The timer is one-shot. Each mouse move near an edge re-arms it, and a tick applies the
      // steps gathered since the last redraw.
      tmrMoveMap.Enabled = false;
      placeMap();
    }

    /// <summary>
    /// Clamps the centre so the picture always covers the form where it can. The lower bound is
    /// applied last, so when the image is smaller than the form the centre sits at half the form
    /// size and the picture is pinned at 0.
    /// </summary>
    private void placeMap()
    {
      // keep center X on form
      if (udrMapCenter.X > picTerritoryMap.Width - thisForm.Width / 2) {
        udrMapCenter.X = picTerritoryMap.Width - thisForm.Width / 2;
      }
      if (udrMapCenter.X < thisForm.Width / 2) {
        udrMapCenter.X = thisForm.Width / 2;
      }

      // keep center Y on form
      if (udrMapCenter.Y > picTerritoryMap.Height - thisForm.Height / 2) {
        udrMapCenter.Y  = picTerritoryMap.Height - thisForm.Height / 2;
      }
      if (udrMapCenter.Y < thisForm.Height / 2) {
        udrMapCenter.Y = thisForm.Height / 2;
      }

      // set picture position relative to form center
      picTerritoryMap.Left = -udrMapCenter.X + thisForm.Width / 2;
      picTerritoryMap.Top = -udrMapCenter.Y + thisForm.Height / 2;
    }

    /// <summary>
    /// Fires only while the pointer is over the picture.
    /// </summary>
    private void picTerritoryMap_MouseMove(object sender, MouseEventArgs e)
    {
      udtCartesian udrMousePos = new udtCartesian();
      bool blnMoveMap;

      Point p = Control.MousePosition;
      // Turns the screen position into form-relative coordinates using fixed offsets.
      udrMousePos.X = p.X - thisForm.Left - 5;
      udrMousePos.Y = Control.MousePosition.Y - thisForm.Top - 10;

      blnMoveMap = false;

      // check for move up
      if (udrMousePos.Y < conBorderSize && udrMapCenter.Y > 0) {
         udrMapCenter.Y -= conMapMoveStep;
         blnMoveMap = true;
      }
      // check for move down
      else if (udrMousePos.Y > thisForm.Height - conBorderSize && udrMapCenter.Y < picTerritoryMap.Height) {
         udrMapCenter.Y += conMapMoveStep;
         blnMoveMap = true;
      }

      // check for move left
      if (udrMousePos.X < conBorderSize && udrMapCenter.X > 0) {
          udrMapCenter.X -= conMapMoveStep;
          blnMoveMap = true;
      }
      // check for move right
      else if (udrMousePos.X > thisForm.Width - conBorderSize && udrMapCenter.X < picTerritoryMap.Width) {
          udrMapCenter.X += conMapMoveStep;
          blnMoveMap = true;
      }

      // if we are changing any values, turn on map move timer
      if (blnMoveMap) {

          tmrMoveMap.Enabled = true;

      }

    }

  }

  public struct udtCartesian
  {
    public Int32 X;
    public Int32 Y;
  }

}
