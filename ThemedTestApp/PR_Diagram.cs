/*
 * Plots an array of numbers as a line chart inside a themed header panel on a fixed tool window.
 * The array given to the constructor is stored, and when the form loads it is drawn against its
 * indices on a ZedGraph pane with grids but no title or legend.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using TD.Eyefinder;
using TD.Eyefinder.Rendering;

#endregion

namespace ThemedTestApp
{
	public class PR_Diagram : Form
	{
		private TD.Eyefinder.HeaderControl headerControl7;
		private ZedGraph.ZedGraphControl Histo;
		private double[] YValues;

        #region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PR_Diagram));
			this.headerControl7 = new TD.Eyefinder.HeaderControl();
			this.Histo = new ZedGraph.ZedGraphControl();
			this.headerControl7.SuspendLayout();
			this.SuspendLayout();
			// 
			// headerControl7
			// 
			this.headerControl7.BackColor = System.Drawing.Color.WhiteSmoke;
			this.headerControl7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("headerControl7.BackgroundImage")));
			this.headerControl7.Controls.Add(this.Histo);
			this.headerControl7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.headerControl7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.headerControl7.HeaderFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.headerControl7.Location = new System.Drawing.Point(0, 0);
			this.headerControl7.Name = "headerControl7";
			this.headerControl7.Size = new System.Drawing.Size(462, 292);
			this.headerControl7.TabIndex = 13;
			this.headerControl7.Text = "Histogram";
			// 
			// Histo
			// 
			this.Histo.BackColor = System.Drawing.Color.DarkGray;
			this.Histo.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.Histo.IsEnableHPan = false;
			this.Histo.IsEnableVPan = false;
			this.Histo.IsEnableZoom = false;
			this.Histo.IsScrollY2 = false;
			this.Histo.IsShowContextMenu = true;
			this.Histo.IsShowHScrollBar = false;
			this.Histo.IsShowPointValues = false;
			this.Histo.IsShowVScrollBar = false;
			this.Histo.IsZoomOnMouseCenter = false;
			this.Histo.Location = new System.Drawing.Point(0, 20);
			this.Histo.Name = "Histo";
			this.Histo.PanButtons = System.Windows.Forms.MouseButtons.None;
			this.Histo.PanButtons2 = System.Windows.Forms.MouseButtons.Middle;
			this.Histo.PanModifierKeys2 = System.Windows.Forms.Keys.None;
			this.Histo.PointDateFormat = "g";
			this.Histo.PointValueFormat = "G";
			this.Histo.ScrollMaxX = 0D;
			this.Histo.ScrollMaxY = 0D;
			this.Histo.ScrollMaxY2 = 0D;
			this.Histo.ScrollMinX = 0D;
			this.Histo.ScrollMinY = 0D;
			this.Histo.ScrollMinY2 = 0D;
			this.Histo.Size = new System.Drawing.Size(463, 275);
			this.Histo.TabIndex = 10;
			this.Histo.ZoomButtons = System.Windows.Forms.MouseButtons.Left;
			this.Histo.ZoomButtons2 = System.Windows.Forms.MouseButtons.None;
			this.Histo.ZoomModifierKeys = System.Windows.Forms.Keys.None;
			this.Histo.ZoomModifierKeys2 = System.Windows.Forms.Keys.None;
			this.Histo.ZoomStepFraction = 0.1D;
			// 
			// PR_Diagram
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(462, 292);
			this.Controls.Add(this.headerControl7);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "PR_Diagram";
			this.Text = "PR_Diagram";
			this.Load += new System.EventHandler(this.PR_Diagram_Load);
			this.headerControl7.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		
		private System.ComponentModel.IContainer components = null;

		public PR_Diagram()
		{
			InitializeComponent();
		}
		public PR_Diagram(double[] YValues)
		{
			InitializeComponent();
			this.YValues = YValues;
		}

		/// <summary>
		/// This runs after InitializeComponent has created the chart, so the stored values can be
		/// plotted here.
		/// </summary>
		private void PR_Diagram_Load(object sender, System.EventArgs e)
		{
			this.headerControl7.SetActiveRenderer( new Office2003Renderer( Office2003ColorScheme.Blue ) );

			FormatingDiagrams(YValues,Color.FromArgb(0,0,0),Color.FromArgb(255,255,255), Color.Black);
		}

		private void FormatingDiagrams(double[] Channel, Color colorfrom, Color colorto, Color topcurve)
		{
			// The X values are the indices; five values give x from 0 to 4, which matches the X
			// axis maximum set below.
			double[] y2Values = new double[YValues.Length];
			for (int i=0;i<YValues.Length;i++)
			{
				y2Values[i]=i;
			}
			Histo.IsShowPointValues = true;
			Histo.GraphPane.Fill.Color = Color.Gainsboro;

			Histo.GraphPane.BarSettings.ClusterScaleWidth = 250;
			Histo.GraphPane.YAxis.MajorGrid.IsVisible = true ;
			Histo.GraphPane.XAxis.MajorGrid.IsVisible = true;
			Histo.GraphPane.Title.IsVisible = false;
			Histo.GraphPane.Legend.IsVisible = false;
			Histo.GraphPane.Title.FontSpec.Size = 12;

			Histo.GraphPane.XAxis.Scale.Max = YValues.Length -1;
			Histo.GraphPane.Title.Text = "";
			// Clearing first stops repeated calls from stacking curves.
			Histo.GraphPane.CurveList.Clear();

			LineItem curve = Histo.GraphPane.AddCurve("", y2Values, Channel, topcurve, ZedGraph.SymbolType.Square);
			curve.Line.Width = .2f;
			// AxisChange rescales the axes for the new curve, and Invalidate then repaints the
			// control.
			Histo.AxisChange();
			Histo.Invalidate();
		}
	}
}
