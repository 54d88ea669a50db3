/*
 * A plot cell that fills a centred circle or square with a colour of adjustable alpha. It draws
 * optional background text across the cell, then lets Plot draw its labels and border on top. The
 * shape's rectangle is recomputed on every size change from the shorter side minus padding.
 * SelectPanel switches the fill between two caller-given colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveLix.MEA {
    class PlotHeartbeat : Plot {

        private Rectangle circleRect;

        private bool drawCircle = false;

        private Color circleColor = Color.DarkGray;
        private Color circleLineColor = Color.Black;
        private Color textColor = Color.Black;
        private Color backgroundTextColor = Color.White;

        private string backgroundtext = "";

        /// <summary>
        /// Passed as the alpha to Color.FromArgb, which throws ArgumentException outside 0 to 255.
        /// </summary>
        int alphaBaseline = 255;
        
        public PlotHeartbeat(int id) : base(id) {
            this.Initialize();
        }

        private void Initialize() {
            circleRect = new Rectangle();
        }

        public string BackgroundText {
            get { return backgroundtext; }
            set {
                backgroundtext = value;
                Invalidate();
            }
        }

        public Color CircleColor {
            get { return circleColor; }
            set {
                circleColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// CircleLineColor and TextColor are stored but not read when painting here.
        /// </summary>
        public Color CircleLineColor {
            get { return circleLineColor; }
            set { circleLineColor = value; }
        }

        public Color TextColor {
            get { return textColor; }
            set { textColor = value; }
        }

        public Color BackgroundTextColor {
            get { return backgroundTextColor; }
            set { backgroundTextColor = value; }
        }

        public bool DrawCircle {
            get { return drawCircle; }
            set { drawCircle = value; }
        }

        public int AlphaBaseline {
            get { return alphaBaseline; }
            set { alphaBaseline = value; }
        }

        public void SelectPanel(bool select, Color color1, Color color2) {
            if (select) {
                CircleColor = color1;
            } else {
                CircleColor = color2;
            }
            Selected = select;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;

            // Until the first size change circleRect is empty, so nothing is filled.
            SolidBrush fill = new SolidBrush(Color.FromArgb(alphaBaseline, circleColor));
            if (drawCircle) {
                g.FillEllipse(fill, circleRect);
            } else {
                g.FillRectangle(fill, circleRect);
            }
            fill.Dispose();


            // background text
            if (backgroundtext != null && backgroundtext != "") {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                // Font size is circleRect.Height / (length / 2 + 1). With a 50-px shape, "12"
                // gives 25 px and "1234" about 16.7 px. The empty-text check keeps the divisor at
                // least 1.5.
                Font f = new Font("Microsoft Sans Serif", circleRect.Height / (backgroundtext.Length / 2.0f + 1), FontStyle.Bold, GraphicsUnit.Pixel);
                SolidBrush brush = new SolidBrush(BackgroundTextColor);
                // The text is centred in labelRect, which covers the whole cell as set by
                // SetPosition, not only the shape.
                g.DrawString(backgroundtext, f, brush, labelRect, sf);
                brush.Dispose();
                f.Dispose();
                sf.Dispose();
            }
            base.OnPaint(e);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);

            // Example: an 80×60 cell with 5-px padding takes the height branch, so diameter = 60 −
            // 5 − 5 = 50 and the rectangle is (15, 5, 50, 50).
            int diameter;
            if(Width < Height)  {
                diameter = Width - PaddingControls.Left - PaddingControls.Right;
            } else {
                diameter = Height - PaddingControls.Top - PaddingControls.Bottom;
            }
            circleRect = new Rectangle((Width - diameter) / 2, (Height - diameter) / 2, diameter, diameter);
        }
    }
}
