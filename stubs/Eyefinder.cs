// Stand-in for the TD.Eyefinder header control library, which no package registry serves here.
// It holds only the members this project calls: a panel that paints its Text in a header strip
// across its top, in the colours of the renderer it is given. Its children start below the strip.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TD.Eyefinder.Rendering;

namespace TD.Eyefinder
{
    public class HeaderControl : Panel
    {
        private const int StripHeight = 20;
        private Font headerFont = Control.DefaultFont;
        private Office2003Renderer renderer = new Office2003Renderer(Office2003ColorScheme.Blue);

        public HeaderControl()
        {
            Padding = new Padding(1, StripHeight, 1, 1);
            ResizeRedraw = true;
        }

        public Font HeaderFont
        {
            get { return headerFont; }
            set { headerFont = value; Invalidate(); }
        }

        public void SetActiveRenderer(Office2003Renderer renderer)
        {
            this.renderer = renderer;
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle strip = new Rectangle(0, 0, Width, StripHeight);
            using (Brush brush = new LinearGradientBrush(strip, renderer.StripLight, renderer.StripDark, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, strip);
            }
            TextRenderer.DrawText(e.Graphics, Text, headerFont, new Rectangle(4, 0, Width - 8, StripHeight), renderer.TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, renderer.StripDark, ButtonBorderStyle.Solid);
        }
    }
}

namespace TD.Eyefinder.Rendering
{
    public enum Office2003ColorScheme
    {
        Blue
    }

    /// <summary>
    /// Holds the header colours of a colour scheme.
    /// </summary>
    public class Office2003Renderer
    {
        public readonly Color StripLight = Color.FromArgb(227, 239, 255);
        public readonly Color StripDark = Color.FromArgb(123, 164, 224);
        public readonly Color TextColor = Color.FromArgb(0, 45, 150);

        public Office2003Renderer(Office2003ColorScheme scheme)
        {
        }
    }
}
