/*
 * A panel that draws one cell of a plot matrix. It renders a bold label and a smaller side label,
 * both sized from the cell's shorter side, and an optional border. A click raises EvtMouseClick
 * carrying the cell's ID. Callers place the cell with SetPosition, which also sizes the rectangle
 * that both labels are drawn into. Subclasses such as PlotHeartbeat paint first and then call this
 * OnPaint, so the labels and border land on top.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace LanveLix.MEA {
    /// <summary>
    /// The Plot class is part of a complete control which shows a matrix of plots. The rectangular control
    /// is divided to a matrix of subpanel with can show a spike trace of one channel or some other value.
    /// </summary>
    public class Plot : Panel {
        /// <summary>
        /// Carries the ID of the clicked plot, so one handler can serve every cell of the matrix;
        /// the setter lets a handler overwrite it.
        /// </summary>
        public class MouseClickEventArgs : EventArgs 
        {
            private int chID;

            public MouseClickEventArgs(int chID) {
                this.chID = chID;
            }

            public int ChID {
                get { return chID; }
                set { chID = value; }
            }
        }

        public delegate void MouseClickEventHandler(object sender, MouseClickEventArgs e);
        public event MouseClickEventHandler EvtMouseClick;

        /// <summary>
        /// Starts at -1, but the constructor always replaces it, and ID exposes it read-only.
        /// </summary>
        private int PID = -1;

        private string label = "";
        private string sidelabel = "";
        private Font labelFont = new Font("Microsoft Sans Serif", 8);
        private Font sidelabelFont = new Font("Microsoft Sans Serif", 8);
        private bool labelCentered = false;
        private StringFormat labelFormat = new StringFormat();
        private StringFormat sidelabelFormat = new StringFormat();
        protected Rectangle labelRect = new Rectangle(0, 0, 0, 0);

        private int relativeTop;
        private int relativeLeft;
        private int relativeWidth;
        private int relativeHeight;

        private bool selected = false;

        private Pen borderPen;

        Padding paddingControls;

        public Plot(int pid) : base() {
            PID = pid;
            this.Initialize();
        }

        private void Initialize() {
            DoubleBuffered = true;
            // Sets labelFormat to top-left (Near/Near); the side label is fixed to the top-right
            // corner through Far/Near.
            this.LabelCentered = false;
            this.sidelabelFormat.Alignment = StringAlignment.Far;
            this.sidelabelFormat.LineAlignment = StringAlignment.Near;
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            // Raised only when a handler has subscribed to EvtMouseClick.
            EvtMouseClick?.Invoke(this, new MouseClickEventArgs(this.ID));
            base.OnMouseClick(e);
        }

        public override string ToString() {
            return "Basic Data Entry Form";
        }

        /// <summary>
        /// The old pen is disposed before it is replaced. Passing visible = false leaves borderPen
        /// null, so OnPaint draws no border.
        /// </summary>
        public void SetBorderLine(bool visible, Color color, int width) {
            borderPen?.Dispose();
            if (visible) {
                borderPen = new Pen(color, width);
            } else {
                borderPen = null;
            }
        }


        /// <summary>
        /// labelRect only gets its size here and keeps its origin at 0,0. If the control is resized
        /// some other way, the labels are still laid out in the old rectangle.
        /// </summary>
        public void SetPosition(Rectangle rect) {
            this.Width = rect.Width;
            this.Height = rect.Height;
            this.Left = rect.Left;
            this.Top = rect.Top;
            this.labelRect.Width = this.Width;
            this.labelRect.Height = this.Height;
        }

        public Font LabelFont {
            get { return this.labelFont; }
            set { this.labelFont = value; }
        }

        public Font SideLabelFont
        {
            get { return this.sidelabelFont; }
            set { this.sidelabelFont = value; }
        }

        /// <summary>
        /// Not read in this class; PlotHeartbeat uses it in OnSizeChanged to shrink its circle.
        /// </summary>
        public Padding PaddingControls {
            get { return paddingControls; }
            set { paddingControls = value; }
        }
        
        public int ID {
            get { return PID; }
        }

        /// <summary>
        /// The four Relative* values and Selected are only stored; nothing in this class reads them
        /// when laying out or painting.
        /// </summary>
        public int RelativeTop {
            get { return relativeTop; }
            set { relativeTop = value; }
        }

        public int RelativeLeft {
            get { return relativeLeft; }
            set { relativeLeft = value; }
        }

        public int RelativeWidth {
            get { return relativeWidth; }
            set { relativeWidth = value; }
        }

        public int RelativeHeight {
            get { return relativeHeight; }
            set { relativeHeight = value; }
        }

        public bool Selected {
            get { return selected; }
            set { selected = value; }
        }

        public string Label {
            get {
                return label;
            }
            set {
                label = value;
                Invalidate();
            }
        }

        public string SideLabel {
            get
            {
                return this.sidelabel;
            }
            set
            {
                this.sidelabel = value;
                this.Invalidate();
            }
        }

        public bool LabelCentered {
            get {
                return labelCentered;
            }
            set {
                labelCentered = value;
                if (labelCentered) {
                    labelFormat.Alignment = StringAlignment.Center;
                    labelFormat.LineAlignment = StringAlignment.Center;
                } else {
                    labelFormat.Alignment = StringAlignment.Near;
                    labelFormat.LineAlignment = StringAlignment.Near;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;

            if (Label != null && Label.Length > 0) {
                // Font size in pixels is min(Width, Height) / factor. Example: a 100×60 cell with
                // "A12" (3 chars) uses factor 2.8, giving about 21.4 px. A 6-character label uses
                // 5.0 (12 px), and 7 or more characters use 6.5 (about 9.2 px).
                float factor = 2.8f;
                if (Label.Length > 5) {
                    factor = 5.0f;
                }
                if (Label.Length > 6) {
                    factor = 6.5f;
                }
                // A new Font is created on every paint, which replaces and releases any font
                // assigned through LabelFont.
                labelFont.Dispose();
                labelFont = new Font("Microsoft Sans Serif", Math.Min(Width, Height) / factor, FontStyle.Bold, GraphicsUnit.Pixel);
                g.DrawString(Label, labelFont, Brushes.Black, labelRect, labelFormat);
            }
            if (SideLabel != null && SideLabel.Length > 0)
            {
                // Same scheme with smaller results. In a 100×60 cell, up to 5 chars gives 12 px, 6
                // chars 7.5 px, and longer labels 6 px.
                float factor = 5.0f;
                if (SideLabel.Length > 5)
                {
                    factor = 8.0f;
                }
                if (SideLabel.Length > 6)
                {
                    factor = 10.0f;
                }
                this.sidelabelFont.Dispose();
                this.sidelabelFont = new Font("Microsoft Sans Serif", Math.Min(Width, Height) / factor, FontStyle.Regular, GraphicsUnit.Pixel);
                g.DrawString(SideLabel, this.sidelabelFont, Brushes.Black, this.labelRect, this.sidelabelFormat);
            }
            if (this.borderPen != null) {
                // Drawing to Width-1 and Height-1 keeps the right and bottom edges of a 1-px
                // border inside the client area.
                g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            }
            
        }
    }
}
