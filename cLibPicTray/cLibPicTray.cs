using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using classPicBoxViewer;

namespace cLibPicTray
{
    public class cLibPicTray
    {
        // ***************************************************************
        // ***************************************************************
        //          Class    "membership" variables 
        // ***************************************************************
        // ***************************************************************
            //
                    // -------------   Sub/Function entry/exit list -------------
                    //  Entry: none
                    //  Exit: 
                    //      public udtPicBoxTrayElement[] udrPicBoxTrayElements
                    //      public double dblCurrentAngle;
                    //      private double dblTurnAngleStep;
                    //      private enuTurning turningDirection;
                    //      private double dblCircleRadius;
                    //      private double dblMinSizeFraction;
                    //      private double dblCircleRadiusFactor;
                    //      private udtCartesian udrMaxSizeFraction;
                    //      private udtCartesian udrMaxSize;
                    //      private udtCartesian udrCenterFraction;
                    //      private udtCartesian udrCenter;
                    //      private udtCartesian udrMouse;
                    //      private Timer tmrRotate;
                    //      public PictureBox picBackground;
                    //      public  int intSelected;
                    //      public bool bolMouseMoveOverAutoSelect;
                    //      public  Thread clickPicThread;
                    //      public bool bolClickPicBool;
                    //      public classTransparentCLabel lblTransparentLabel;
                    //      public bool bolPopUpClickedPic;
                    //  Function List:
                    //          function resetStandardParameters()
                    //          function setCenterFraction_X(double dblFractionFromLeftOfPanel)
                    //          function setCenterFraction_Y(double dblFractionFromTopOfPanel)
                    //          function setBackGroundImage(string strFilename)
                    //          function setBackGroundImage(Image imgLocal)
                    //          function setCircleRadius(double dblFactor)
                    //          function setMinSizeFraction(double dblMinSize)
                    //          function setMaxWidthFraction(double dblFractionOfPanelWidth)
                    //          function setMaxHeightFraction(double dblFractionOfPanelHeight)
                    //          sub lblTransparentLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
                    //          function getSelectedImage(System.Windows.Forms.MouseEventArgs e)
                    //          sub lblTransparentLabel_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
                    //          sub handle_PopUpPic(int intSelected)
                    //          sub handle_newSelection()
                    //          sub tmrRotate_tick(object sender, EventArgs e)
                    //          sub setTurningPeriod(int intDelayInMilliseconds)
                    //          sub setTurningAngularStepSize(double dblAngularStepSize)
                    //          sub setRotatingDirection(enuTurning turningDirection)
                    //          sub picBackground_SizeChanged(object sender, EventArgs e)
                    //          sub handle_SizeChange()
                    //          sub deletePicture()
                    //          sub deletePicture(int intIndexToDelete)
                    //          sub addPicBox(ref PictureBox PicThisBox)
                    //                   function getRankingIndices()
                    //          sub repositionTray()
                    //                   function attenuateUdtCartesian(udtCartesian udrCar, double dblFactor)
                    //                   sub resizePic(ref udtPicBoxTrayElement udrThisTrayElement, udtCartesian udrMaxDimensions)
                    //          sub resetPicTray()
                    // ------------------------------------------------------------
            //

        //
        // ********************************************
        // ********************************************
        //          Modifiable Membership Variables
        // (may be changed externally by other functions)
        // ********************************************
        // ********************************************
        //
        //          all of these are initialized by resetStandardParameters

        // this is how you access the tray pics: well, you shouldn't access them directly anyway
        public udtPicBoxTrayElement[] udrPicBoxTrayElements;

        // visualization
        public double dblCurrentAngle;
        private double dblTurnAngleStep;
        private enuTurning turningDirection;
        private double dblCircleRadius;
        private double dblMinSizeFraction = 0.5;
        private double dblCircleRadiusFactor;
        // these are the maximum fractions of the container size
        private udtCartesian udrMaxSizeFraction  = new udtCartesian(); // fraction elements are dimensionless
        private udtCartesian udrMaxSize; // values in pixels
        private udtCartesian udrCenterFraction  = new udtCartesian(); // fraction elements are dimensionless
        private udtCartesian udrCenter; // values in pixels

        // mouse positions (debugging)
        private udtCartesian udrMouse;

        // auto-select idx (even when you move the mouse without clicking)
        public int intSelected;
        public bool bolMouseMoveOverAutoSelect;

        // thread cage
        public System.Threading.Thread clickPicThread;
        public bool bolClickPicBool = false;
        public classTransparentCLabel lblTransparentLabel = new classTransparentCLabel();
        public bool bolPopUpClickedPic = false;
        public PictureBox picBackground = new PictureBox();
        private Timer tmrRotate = new Timer();

        public cLibPicTray()
        {
            // create the tmrRotate controler: period in ms
            picBackground.SizeChanged += new EventHandler(picBackground_SizeChanged);
            tmrRotate.Tick += new EventHandler(tmrRotate_Tick);

            // create the label you can click: part 1 is below: event handler
            lblTransparentLabel.MouseClick += new MouseEventHandler(lblTransparentLabel_MouseClick);
            lblTransparentLabel.MouseMove += new MouseEventHandler(lblTransparentLabel_MouseMove);

            resetStandardParameters();
            // The tray starts null rather than empty, and callers test for null.
            udrPicBoxTrayElements = null;
            turningDirection = enuTurning.notTurning;
            // The initial call computes pixel sizes for the panel's starting size. With no
            // pictures yet, repositionTray returns early.
            handle_SizeChange();

            // ADDED FOR newer versions -- keep older versions without this line
            picBackground.Controls.Add(lblTransparentLabel);

            // DOCK label into background picBox
            lblTransparentLabel.Dock = DockStyle.Fill;
        }
        public void resetStandardParameters()
        {
            this.dblTurnAngleStep = 2*Math.PI/128;
            this.setCircleRadius(1.5);
            this.setMaxHeightFraction(7.0/10.0);
            this.setMaxWidthFraction(1);
            this.setMinSizeFraction(2.0/10.0);
            this.setCenterFraction_X(0.5);
            this.setCenterFraction_Y(0.15);
            this.bolMouseMoveOverAutoSelect = true;
            this.bolClickPicBool = false;
            this.bolPopUpClickedPic = false;
        }
        public void setCenterFraction_X(double dblFractionFromLeftOfPanel)
        {
            udrCenterFraction.x = dblFractionFromLeftOfPanel;
        }
        public void setCenterFraction_Y(double dblFractionFromTopOfPanel)
        {
            udrCenterFraction.y = dblFractionFromTopOfPanel;
        }
        public void setBackGroundImage(string strFilename)
        {
            picBackground.Load(strFilename);
        }
        public void setBackGroundImage(Image imgLocal)
        {
            picBackground.Image = imgLocal;
        }
        public void setCircleRadius(double dblFactor)
        {
            // the below calculated circle radius will be multiplied by this factor
            dblCircleRadiusFactor = dblFactor;
        }
        public void setMinSizeFraction(double dblMinSize)
        {
            // Values outside [0, 1] are ignored and the previous value is kept.
            if ((dblMinSize < 0) | (dblMinSize > 1))
            {
                return;
            }
            else
            {
                dblMinSizeFraction = dblMinSize;
            }
        }
        public void setMaxWidthFraction(double dblFractionOfPanelWidth)
        {
            udrMaxSizeFraction.x = dblFractionOfPanelWidth;
        }
        public void setMaxHeightFraction(double dblFractionOfPanelHeight)
        {
            udrMaxSizeFraction.y = dblFractionOfPanelHeight;
        }
        void lblTransparentLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bolMouseMoveOverAutoSelect==true)
            {
                int intFoundIndex = getSelectedImage(e);
                if (intFoundIndex >= 0)
                {
                    intSelected = intFoundIndex;
                    handle_newSelection();
                }
            }
        }
        private int getSelectedImage(System.Windows.Forms.MouseEventArgs e)
        {
            udrMouse.x = e.X;
            udrMouse.y = e.Y;

            // find rankings
            int[] intRankingVector = getRankingIndices();
            if (intRankingVector == null) { return -1; }

            // sweep from lowest to highest ranking, by vector indexing lowest to highest
            int intReturnValue = -1;
            // The ranking runs from largest y (rear) to smallest y (front). Walking it backwards
            // tests the frontmost picture first, so overlapping pictures resolve to the one drawn
            // on top.
            for (int i = intRankingVector.Length - 1; i >= 0; i--)
            {
                // The bounds tests are strict, so a mouse exactly on a picture's edge misses it.
                // The method returns -1 when no picture is hit or the tray is empty.
                if (udrMouse.x > udrPicBoxTrayElements[intRankingVector[i]].picBox.Left)
                {
                    if (udrMouse.x < (udrPicBoxTrayElements[intRankingVector[i]].picBox.Left + udrPicBoxTrayElements[intRankingVector[i]].picBox.Width))
                    {
                        if (udrMouse.y > udrPicBoxTrayElements[intRankingVector[i]].picBox.Top)
                        {
                            if (udrMouse.y < (udrPicBoxTrayElements[intRankingVector[i]].picBox.Top + udrPicBoxTrayElements[intRankingVector[i]].picBox.Height))
                            {
                                intReturnValue = intRankingVector[i];
                                break;
                            }
                        }
                    }
                }
            }
            return intReturnValue;
        }
        void lblTransparentLabel_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            intSelected = getSelectedImage(e);
            // enforce a turn
            bolClickPicBool = true;
            handle_newSelection();
            // A Thread can be started only once, so later clicks with the same clickPicThread
            // instance leave it be.
            if (clickPicThread != null && clickPicThread.ThreadState == System.Threading.ThreadState.Unstarted) { clickPicThread.Start(); }

            // handle popup
            if (bolPopUpClickedPic)
            {
                handle_PopUpPic(intSelected);
            }
        }
        private void handle_PopUpPic(int intSelected)
        {
            try
            {
                // Any failure, including a -1 or out-of-range selection, is swallowed and no
                // viewer opens.
                classPicBoxViewer.classPicBoxViewer box = new classPicBoxViewer.classPicBoxViewer(this.udrPicBoxTrayElements[intSelected].picBox.Image, "");
                box.resizeToFitImage();
            }
            catch (System.Exception) {
            }
        }
        
        private void handle_newSelection()
        {
            // set the angle
            // for a 20-element plot: note current implementation of repositionTray uses: remainder of unit circle, minus pi/2 (90 degrees) subtracted from this whole angle (subtracted in repositing)
                //
                //  Select     Angle to location for selection (in repositionTray, we use 90 degrees extra for offset, so the subtracted angle is note quite the same)
                //    0        0
                //    1        - 90degrees
                //    2        - 18degrees
                //    3        -126degrees
                //    4        - 36degrees
                //    5        -144degrees
                //    6        - 54degrees
                //    7        -162degrees
                //    8        - 72degrees
                //    9        -180degrees
                //   10        - 90degrees
                //
            if (udrPicBoxTrayElements == null) { return; }
            // An index past the end is clamped to the last picture. A negative index leaves the
            // selection empty and does not start the timer.
            if (intSelected >= udrPicBoxTrayElements.Length)
            {
                intSelected = udrPicBoxTrayElements.Length - 1;
            }
            if (intSelected >= 0)
            {
                // selection can be right to location, left to location (edge cases)
                if (udrPicBoxTrayElements[intSelected].trayLoc.x > 0)
                {
                    turningDirection = enuTurning.Clockwise;
                }
                else
                {
                    turningDirection = enuTurning.CounterClockwise;
                }
                tmrRotate.Enabled = true;
            }
        }
        
        void tmrRotate_Tick(object sender, EventArgs e)
        {
            // turningDirection is -1, 0 or +1, so the step is signed by direction. With notTurning the
            // angle does not change, but the tray is still repositioned.
            this.dblCurrentAngle += (int)turningDirection * dblTurnAngleStep;
            // This keeps dblCurrentAngle within [0, 2*PI]. A single correction is enough only
            // while one step is smaller than 2*PI.
            if (dblCurrentAngle < 0){dblCurrentAngle += 2*Math.PI;}
            if (dblCurrentAngle > 2*Math.PI) { dblCurrentAngle -= 2 * Math.PI; }
            repositionTray();
        }
        
        public void setTurningPeriod(int intDelayInMilliseconds)
        {
            if (intDelayInMilliseconds > 0)
            {
                tmrRotate.Interval = intDelayInMilliseconds;
                // Any positive period also switches rotation on. Zero or a negative value stops
                // it.
                tmrRotate.Enabled = true;
            }
            else
            {
                tmrRotate.Enabled = false;
            }
        }
        
        public void setTurningAngularStepSize(double dblAngularStepSize)
        {
            // This uses the sign of the current step, not of the argument: a negative current step
            // reverses the given size, and a zero one keeps it as given.
            this.dblTurnAngleStep = (dblTurnAngleStep < 0 ? -1 : 1) * dblAngularStepSize;
            if (dblTurnAngleStep == 0)
            {
                this.tmrRotate.Enabled = false;
            }
            else
            {
                this.tmrRotate.Enabled = true;
            }
        }
        
        public void setRotatingDirection(enuTurning turningDirection)
        {
            this.turningDirection = turningDirection;
            if (turningDirection == enuTurning.notTurning)
            {
                this.tmrRotate.Enabled = false;
            }
            else
            {
                this.tmrRotate.Enabled = true;
            }
            // Clearing the selection means the stop condition in repositionTray never matches, so
            // the tray turns until told otherwise.
            intSelected = -1;
        }
        private void picBackground_SizeChanged(object sender, EventArgs e)
        {
            handle_SizeChange();
        }
        public void handle_SizeChange()
        {
            // size change normalization factors
            udrMaxSize.x = picBackground.Width * udrMaxSizeFraction.x;
            udrMaxSize.y = picBackground.Height * udrMaxSizeFraction.y;
            udrCenter.x = picBackground.Width * udrCenterFraction.x;
            udrCenter.y = picBackground.Height * udrCenterFraction.y;
            
            // circle radius
            double dblWidthOver2 = picBackground.Width/2.0;
            double dblHeightOver2 = picBackground.Height/2.0;
            
            if (dblHeightOver2 < dblWidthOver2)
            {
                // The base radius is one tenth of the smaller panel dimension, later scaled by
                // dblCircleRadiusFactor. For example, an 800x400 panel gives 200/5 = 40, and 40 *
                // 1.5 = 60 px with the default factor.
                dblCircleRadius = dblHeightOver2/5; // height determines circle location
            }
            else
            {
                dblCircleRadius=dblWidthOver2/5;
            }
            
            // the below calculated circle radius will be multiplied by this factor
            dblCircleRadius *= dblCircleRadiusFactor;
            
            // reposition tray
            repositionTray();
        }

        //
        // deletePicture()
        // 
        public void deletePicture()
        {
            deletePicture(intSelected);
        }
        public void deletePicture(int intIndexToDelete)
        {
            // Deleting from a null tray, or at an index out of range, skips the removal but still
            // repositions the tray.
            if ((udrPicBoxTrayElements != null) && (intIndexToDelete >= 0) && (intIndexToDelete < udrPicBoxTrayElements.Length))
            {
                // get pic to autodispose
                udrPicBoxTrayElements[intIndexToDelete].picBox.Dispose();

                // copy all values above index down one 
                for (int i = intIndexToDelete; i < udrPicBoxTrayElements.Length - 1; i++)
                {
                    udrPicBoxTrayElements[i] = udrPicBoxTrayElements[i + 1];
                }
                // trim array size computationally by one
                System.Array.Resize<udtPicBoxTrayElement>(ref udrPicBoxTrayElements,udrPicBoxTrayElements.Length-1);
                // the selected picture moved down one with the others
                if (intIndexToDelete < intSelected) { intSelected--; }
            }
            repositionTray();
            // handle_newSelection clamps a selection that now points past the shortened array.
            handle_newSelection();
        }

        public void addPicBox(ref PictureBox PicThisBox)
        {
            // create udrPicBoxTrayElements
            if (udrPicBoxTrayElements == null)
            {
                udrPicBoxTrayElements=new udtPicBoxTrayElement[1];
            }
            else
            {
                System.Array.Resize<udtPicBoxTrayElement>(ref udrPicBoxTrayElements, udrPicBoxTrayElements.Length + 1);
            }
            udrPicBoxTrayElements[udrPicBoxTrayElements.Length - 1].picBox = PicThisBox;
            // add control: auto-handle display by dock
            picBackground.Controls.Add(udrPicBoxTrayElements[udrPicBoxTrayElements.Length - 1].picBox);

            // ratio calculation:
                //
                //           first: set new box to autosize
                PicThisBox.SizeMode = PictureBoxSizeMode.AutoSize;
                //           second: now auto-resized size = actual image size
                udrPicBoxTrayElements[udrPicBoxTrayElements.Length - 1].dblXOverYRatio = (double)udrPicBoxTrayElements[udrPicBoxTrayElements.Length - 1].picBox.Width / (double)udrPicBoxTrayElements[udrPicBoxTrayElements.Length - 1].picBox.Height;
                //           third: return to stretch image with arbitrary sizes
                PicThisBox.SizeMode = PictureBoxSizeMode.StretchImage;
            
            // This recomputes pixel sizes for the panel before the new picture is first placed.
            handle_SizeChange();
            
            // new selection
            intSelected = udrPicBoxTrayElements.Length - 1;
            repositionTray();
            handle_newSelection();
        }

        private int[] getRankingIndices()
        {
            // create ranked indices
            int[] intRankingVector;
            try
            {
                // A null tray throws here, and the catch turns that into a null ranking for
                // callers to test.
                intRankingVector = new int[this.udrPicBoxTrayElements.Length];
            }
            catch (Exception)
            {
                return null;
            }
            for (int i = 0; i < udrPicBoxTrayElements.Length; i++)
            {
                intRankingVector[i] = i;
            }
            int ind_larger, orgin_larger;
            double val_larger;
            // sort bubbly, remove double pointers
            for (int i = 0; i < (intRankingVector.Length - 1); i++)
            {
                ind_larger = i;
                // This is a selection sort in descending y order. It swaps indices only, so each
                // element appears exactly once.
                val_larger = udrPicBoxTrayElements[intRankingVector[i]].trayLoc.y;
                for (int j = i + 1; j < intRankingVector.Length; j++)
                {
                    if (val_larger < udrPicBoxTrayElements[intRankingVector[j]].trayLoc.y)
                    {
                        val_larger = udrPicBoxTrayElements[intRankingVector[j]].trayLoc.y;
                        ind_larger = j;
                    }
                }
                if (ind_larger != i)
                {
                    orgin_larger = intRankingVector[i];
                    intRankingVector[i] = intRankingVector[ind_larger];
                    intRankingVector[ind_larger] = orgin_larger;
                }
            }
            return intRankingVector;
        }
        public void repositionTray()
        {

            // toggle clink label invisible: to value true at the end
            lblTransparentLabel.Visible = false;

            // confirm at least one pic
            if (this.udrPicBoxTrayElements == null) { return; }
            if (this.udrPicBoxTrayElements.Length == 0) { return; }
            
            // set angular location of each periphery
            if (this.udrPicBoxTrayElements.Length - 1 > 0)
            {
                double dblRemainderAngle;
                dblRemainderAngle = 2 * Math.PI / this.udrPicBoxTrayElements.Length;
                for (int i = 0; i < this.udrPicBoxTrayElements.Length; i++)
                {
                    // Pictures are spaced evenly, starting at PI/2. For 4 pictures the spacing is
                    // PI/2, giving base angles of PI/2, PI, 3PI/2 and 2PI. The -PI/2 applied later
                    // turns the first picture to angle 0.
                    this.udrPicBoxTrayElements[i].trayLoc.angle = Math.PI / 2 + i * dblRemainderAngle;
                }
            }
            else
            {
                this.udrPicBoxTrayElements[0].trayLoc.angle = Math.PI / 2;
            }
            
            // null selection
            int intCurrentSelected = 0;
            int intCurrentSign = 0;
            try
            {
                // The sign of the selected picture's x before its coordinates are recomputed
                // below. It stays 0 when intSelected is -1 or out of range, because the index
                // exception is swallowed.
                intCurrentSign = Math.Sign(this.udrPicBoxTrayElements[intSelected].trayLoc.x);
            }
            catch (Exception)
            {
            }

            // set cartesian coordinates for each periphery
            for (int i = 0; i < this.udrPicBoxTrayElements.Length; i++)
            {
                // These are unit-circle coordinates in [-1, 1]. They drive ranking, size and turn
                // direction, but not pixel position.
                this.udrPicBoxTrayElements[i].trayLoc.x = Math.Cos(this.udrPicBoxTrayElements[i].trayLoc.angle + dblCurrentAngle - Math.PI / 2);
                this.udrPicBoxTrayElements[i].trayLoc.y = Math.Sin(this.udrPicBoxTrayElements[i].trayLoc.angle + dblCurrentAngle - Math.PI / 2);
            }

            // get rankings: in this case descending (for the case where two images overlap, so the higher (descending) elements are placed on top
            int[] intRankingVector= getRankingIndices();
            if (intRankingVector == null) { return;  }
            
            // actually move the pics
            for (int i = 0; i < intRankingVector.Length; i++)
            {
                double dblAttenuationValue;
                //  generalized formula -- beware that with "negatively larger" size attenuation, the picture will be attenuated after normal object size to the level dblMinSizeFraction-eg.g. maxsize/2 when that is the min size factor
                double dblMaxSizeFraction = 1;
                double dblMinSizeDiff = dblMaxSizeFraction - dblMinSizeFraction;
                // This maps y from [-1, 1] linearly onto a scale from 1 down to
                // dblMinSizeFraction. For example, with dblMinSizeFraction 0.2 the scale is 1 -
                // 0.8*(1+y)/2: y = -1 gives 1.0, y = 0 gives 0.6 and y = 1 gives 0.2. So a larger
                // y means a smaller picture, drawn further back.
                dblAttenuationValue = 1 - dblMinSizeDiff*((1 + udrPicBoxTrayElements[intRankingVector[i]].trayLoc.y) / 2);  

                // the above attenuation factor produces picture sizes
                resizePic(ref this.udrPicBoxTrayElements[intRankingVector[i]], attenuateUdtCartesian(udrMaxSize, dblAttenuationValue));

                // get location
                udtCartesian udrTrayLoc;
                udrTrayLoc.x = udrCenter.x + dblCircleRadius * Math.Cos(udrPicBoxTrayElements[intRankingVector[i]].trayLoc.angle + dblCurrentAngle - Math.PI / 2);
                // Screen y grows downward, so the sine is subtracted. A picture with negative
                // trayLoc.y sits below the centre and is drawn largest.
                udrTrayLoc.y = udrCenter.y - dblCircleRadius * Math.Sin(udrPicBoxTrayElements[intRankingVector[i]].trayLoc.angle + dblCurrentAngle - Math.PI / 2);
                
                // move the thing
                this.udrPicBoxTrayElements[intRankingVector[i]].picBox.Left = (int)(udrTrayLoc.x - this.udrPicBoxTrayElements[intRankingVector[i]].picBox.Width / 2);
                // Top is set to the ring point itself and is not centred, so pictures hang down
                // from the ring. A centre near the top of the panel (0.15 by default) leaves room
                // for them.
                this.udrPicBoxTrayElements[intRankingVector[i]].picBox.Top = (int)(udrTrayLoc.y);
                // Pictures are visited from back to front, so each BringToFront call stacks the
                // next picture above the previous ones. The label is then brought over all of them
                // so it keeps receiving the mouse.
                this.udrPicBoxTrayElements[intRankingVector[i]].picBox.BringToFront();
            }

            try
            {
                picBackground.Refresh();
            }
            catch (System.Exception)
            {
            }
            
            try
            {
                lblTransparentLabel.BringToFront();
                lblTransparentLabel.Refresh();
                lblTransparentLabel.Visible = true;
            }
            catch (System.Exception)
            {
            }
            
            // set new stopping conditions
            try
            {
                intCurrentSelected = Math.Sign(udrPicBoxTrayElements[intSelected].trayLoc.x);
            }
            catch (System.Exception)
            {
            }
            
            // The frontmost picture is last in the ranking (largest y is ranked first and placed
            // first, so the last one is brought to front last). Rotation stops only once the
            // selected picture is frontmost and the sign of its x has flipped since the start of
            // this call, which means it has just swung through the forward position.
            if (intSelected == intRankingVector[intRankingVector.Length-1])
            {
                // right to forward and left to reverse
                if (intCurrentSelected != intCurrentSign)
                {
                    // stop if we have rotated the selection through forward facing. 
                    tmrRotate.Enabled = false;
                }
            }
        }

        private udtCartesian attenuateUdtCartesian(udtCartesian udrCar, double dblFactor)
        {
            udtCartesian udrCX = new udtCartesian();
            udrCX.x = udrCar.x*dblFactor;
            udrCX.y = udrCar.y*dblFactor;
            return udrCX;
        }

        private void resizePic(ref udtPicBoxTrayElement udrThisTrayElement, udtCartesian udrMaxDimensions)
        {
            // The picture fits whichever dimension binds first while keeping its own aspect ratio.
            // For a max size of 400x300 (ratio 1.33), a 2.0 picture becomes 400x200 and a 1.0
            // picture becomes 300x300.
            double dblMaxDimensionRatio = udrMaxDimensions.x / udrMaxDimensions.y;
            if (udrThisTrayElement.dblXOverYRatio > dblMaxDimensionRatio)
            {
                // X too long: mandate X to be max value
                udrThisTrayElement.picBox.Width = (int)udrMaxDimensions.x;
                // recompute height to maintain ratio: dblXOverYRatio = (double)udtThisTrayElement.picBox.Width/(double)udtThisTrayElement.picBox.Height
                udrThisTrayElement.picBox.Height = (int)((double)udrThisTrayElement.picBox.Width / udrThisTrayElement.dblXOverYRatio);
            }
            else
            {
                // Y too long: mandate Y to be max value
                udrThisTrayElement.picBox.Height = (int)udrMaxDimensions.y;
                // recompute height to maintain ratio: dblXOverYRatio = (double)udtThisTrayElement.picBox.Width/(double)udtThisTrayElement.picBox.Height
                udrThisTrayElement.picBox.Width = (int)(udrThisTrayElement.picBox.Height * (udrThisTrayElement.dblXOverYRatio));
            }
        }

        //****************************************
        public void resetPicTray()
        {
            // A tray that is already null has no pictures to drop. The values set after it differ
            // from the ones in resetStandardParameters.
            for (int i = 0; udrPicBoxTrayElements != null && i < udrPicBoxTrayElements.Length; i++)
            {
                udrPicBoxTrayElements[i].picBox.Visible = false;
                udrPicBoxTrayElements[i].picBox.Dispose();
            }
            udrPicBoxTrayElements = null;
            //
            dblTurnAngleStep = 0.04908738521234052;
            dblMinSizeFraction = 0.5;
            udrMaxSizeFraction.x = udrMaxSizeFraction.y = 0.45;
            udrCenterFraction.x = 0.5;
            udrCenterFraction.y = 0.3;
            bolMouseMoveOverAutoSelect = false;
            bolClickPicBool = false;

            udrPicBoxTrayElements = null;

            turningDirection = enuTurning.notTurning;
        }

        //
        // ***************************************************************
        // ***************************************************************
        //              Private Utility Subclasses
        // ***************************************************************
        // ***************************************************************
        //
        [Serializable]
        public struct udtTrayLoc
        {
            public double angle;
            public double x;
            public double y;
        }
        public struct udtCartesian {
            public double x;
            public double y;
        }
        public enum enuTurning{
            /// <summary>
            /// These values are multipliers for the angle step in tmrRotate_Tick.
            /// </summary>
            Clockwise = -1,
            notTurning = 0,
            CounterClockwise = 1
        }
        [Serializable]
        public struct udtPicBoxTrayElement
        {
            public PictureBox picBox;
            public udtTrayLoc trayLoc;
            public double dblXOverYRatio;
        }
    }
}
public class classTransparentCLabel:Label
{
    public classTransparentCLabel()
    {
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        // With Opaque set, the label does not paint its background, so the pictures behind it stay
        // visible while it takes mouse input.
        this.SetStyle(ControlStyles.Opaque,true);
    }

    // Under Mono the label's own window hides what lies behind it instead of letting it show
    // through, so it draws it itself: the background box as that box paints itself (colour and
    // image), then the pictures from the back (last control) to the front (first).
    protected override void OnPaint(PaintEventArgs e)
    {
        if (Parent != null)
        {
            InvokePaintBackground(Parent, e);
            InvokePaint(Parent, e);
            for (int i = Parent.Controls.Count - 1; i >= 0; i--)
            {
                PictureBox pic = Parent.Controls[i] as PictureBox;
                if (pic != null && pic.Visible && pic.Image != null)
                {
                    e.Graphics.DrawImage(pic.Image, pic.Bounds);
                }
            }
        }
        base.OnPaint(e);
    }
}
