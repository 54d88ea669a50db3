/*
 * Draws a horizontal colour bar split into sixteenths: a solid low-bad part, a low-to-good
 * gradient, a solid good middle, a good-to-high gradient and a solid high-bad part, with four tick
 * marks and value labels at the boundaries below it. The four thresholds are stored unscaled and
 * are shown multiplied by factor, followed by a unit. SetRanges changes them from code in one
 * step. When Interactive, a mouse click opens a colour dialog on the top half or a numeric dialog
 * near a tick on the bottom half. Each colour or range change ends in Invalidate, so OnPaint
 * redraws from the current fields, and edits made by the user raise ValuesChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MEA_IT
{
    /// <summary>
    /// simple control to control a 4-range impedance range
    /// </summary>
    class ColorFlow: Panel
    {
        Color _LowBadColor = Color.Red;
        /// <summary>
        /// DefaultValue only tells the designer which value counts as the default; the constructor
        /// is what actually sets Interactive to true.
        /// </summary>
        [DefaultValue(true)]
        [Description("Should the control show dialogs to change values")]
        public bool Interactive { get; set; }
        public Color LowBadColor
        {
            get
            {
                return _LowBadColor;
            }
            set
            {
                _LowBadColor = value;
                // Repaints so the bar picks up the new colour; GoodColor and HighBadColor follow
                // the same pattern.
                this.Invalidate();
            }
        }
        Color _GoodColor = Color.Lime;
        public Color GoodColor
        {
            get
            {
                return _GoodColor;
            }
            set
            {
                _GoodColor = value;
                this.Invalidate();
            }
        }
        Color _HighBadColor = Color.Red;
        public Color HighBadColor
        {
            get
            {
                return _HighBadColor;
            }
            set
            {
                _HighBadColor = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Thresholds are kept in unscaled units and are only read out multiplied by factor; the
        /// private setters mean outside code changes them through SetRanges, while clicks write
        /// them directly.
        /// </summary>
        public double LowBadRange { get; private set; }
        public double LowGoodRange { get; private set; }
        public double HighGoodRange { get; private set; }
        public double HighBadRange { get; private set; }
        /// <summary>
        /// factor, unit and formatstring only affect display and editing: a threshold of 0.5 with
        /// factor 1000, format "0" and unit "k" shows as 500k.
        /// </summary>
        double factor = 1.0;
        string unit = "";
        string formatstring = "0";
        /// <summary>
        /// Event triggered when one of the properties values is changes. Not triggered when  Text property is changed!
        /// </summary>
        public event EventHandler ValuesChanged;
        public ColorFlow()
        {
            this.Interactive = true;
            LowBadRange = 0;
            LowGoodRange = 0;
            HighGoodRange = 0;
            HighBadRange = 0;
        }
        /// <summary>
        /// use this instead of setting all the values,
        /// only one invalidate happens if one or more variables need a change!
        /// </summary>
        public void SetRanges( double lowbad, double lowgood, double highgood, double highbad, double factor, string unit, string formatstring)
        {
            // Each argument is compared with the current value and copied only if it differs; a
            // single Invalidate at the end covers any number of changes, and nothing is repainted
            // when all values match. ValuesChanged is not raised here.
            bool setinvalidate = false;
            if (LowBadRange != lowbad)
            {
                setinvalidate = true;
                LowBadRange = lowbad;
            }
            if (LowGoodRange != lowgood)
            {
                setinvalidate = true;
                LowGoodRange = lowgood;
            }
            if (HighGoodRange != highgood)
            {
                setinvalidate = true;
                HighGoodRange = highgood;
            }
            if (HighBadRange != highbad)
            {
                setinvalidate = true;
                HighBadRange = highbad;
            }
            if (this.factor != factor)
            {
                setinvalidate = true;
                this.factor = factor;
            }
            if (this.unit != unit)
            {
                setinvalidate = true;
                this.unit = unit;
            }
            if (this.formatstring != formatstring)
            {
                setinvalidate = true;
                this.formatstring = formatstring;
            }
            if (setinvalidate)
            {
                this.Invalidate();
            }
        }
        /// <summary>
        /// Nothing beyond the base handling happens unless Interactive is true.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (Interactive)
            {
                // Maps the click to one of 16 equal columns: with a width of 160, X = 75 gives h =
                // 16*75/160 = 7.
                int h = 16 * e.X / ClientSize.Width;
                // Integer division yields 0 only for Y below half the height, that is, on the
                // colour bar itself.
                if ((2 * e.Y / ClientSize.Height) == 0)
                {
                    // Only the solid parts react: column 0 (low bad), columns 7 and 8 (good) and
                    // column 15 (high bad); clicks on gradient columns open nothing.
                    if (h == 0 || h == 7 || h == 8 || h == 15)
                    {
                        ColorDialog cd = new ColorDialog();
                        if (h == 0)
                        {
                            cd.Color = LowBadColor;
                        }
                        else if (h == 7 || h == 8)
                        {
                            cd.Color = GoodColor;
                        }
                        else if (h == 15)
                        {
                            cd.Color = HighBadColor;
                        }
                        if (cd.ShowDialog() == DialogResult.OK)
                        {
                            if (h == 0)
                            {
                                LowBadColor = cd.Color;
                            }
                            else if (h == 7 || h == 8)
                            {
                                GoodColor = cd.Color;
                            }
                            else if (h == 15)
                            {
                                HighBadColor = cd.Color;
                            }
                            if (ValuesChanged != null)
                            {
                                ValuesChanged(this, new EventArgs());
                            }
                        }
                        cd.Dispose();
                    }
                }
                else
                {
                    // Below the bar, the two columns on either side of each tick (at 1, 7, 9 and
                    // 15 sixteenths) select the threshold labelled there.
                    if (h == 0 || h == 1 || h == 6 || h == 7 || h == 8 || h == 9 || h == 14 || h == 15)
                    {
                        double minvalue = 0;
                        // The defaults, 0..10000, or -10..10 for a percent unit, survive only as
                        // the minimum for LowBad and the maximum for HighBad; every other bound is
                        // the neighbouring threshold, which keeps the four values in ascending
                        // order.
                        double maxvalue = 10000;
                        if (unit == "%")
                        {
                            minvalue = -10;
                            maxvalue = 10;
                        }
                        string name = "";
                        double value = 0;
                        if (h == 0 || h == 1)
                        {
                            name = "Lower Bad";
                            value = LowBadRange;
                            maxvalue = LowGoodRange;
                        }
                        else if (h == 6 || h == 7)
                        {
                            name = "Lower Good";
                            value = LowGoodRange;
                            minvalue = LowBadRange;
                            maxvalue = HighGoodRange;
                        }
                        else if (h == 8 || h == 9)
                        {
                            name = "Higher Good";
                            value = HighGoodRange;
                            minvalue = LowGoodRange;
                            maxvalue = HighBadRange;
                        }
                        else if (h == 14 || h == 15)
                        {
                            name = "Higher Bad";
                            value = HighBadRange;
                            minvalue = HighGoodRange;
                        }
                        ChangeRangeValueDlg dialog = new ChangeRangeValueDlg();
                        dialog.label.Text = name;
                        dialog.unit.Text = unit;
                        // Bounds and value are shown scaled by factor; the stored value must
                        // already lie between its scaled neighbours, because NumericUpDown rejects
                        // a Value outside Minimum..Maximum.
                        dialog.numericUpDown.Minimum = (decimal)(minvalue * factor);
                        dialog.numericUpDown.Maximum = (decimal)(maxvalue * factor);
                        dialog.numericUpDown.Value = (decimal)(value * factor);
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // Divides by factor to return to stored units; for example, 500
                            // entered with factor 1000 stores 0.5.
                            value = ((double)(dialog.numericUpDown.Value)) / factor;
                            if (h == 0 || h == 1)
                            {
                                LowBadRange = value;
                            }
                            else if (h == 6 || h == 7)
                            {
                                LowGoodRange = value;
                            }
                            else if (h == 8 || h == 9)
                            {
                                HighGoodRange = value;
                            }
                            else if (h == 14 || h == 15)
                            {
                                HighBadRange = value;
                            }
                            if (ValuesChanged != null)
                            {
                                ValuesChanged(this, new EventArgs());
                            }
                        }
                        dialog.Dispose();
                    }

                }
                // Repaints after every interactive click, including when a dialog was cancelled or
                // no region was hit.
                this.Invalidate();
            }
        }
        private string GetString(double value)
        {
            // Formats a threshold for display: multiply by factor, apply formatstring, then append
            // unit.
            return (value * factor).ToString(formatstring) + unit;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Pen p = new Pen(_LowBadColor);
            p.Width = 1;
            // Each pixel column of the top half is drawn as its own vertical line, so a gradient
            // region gets a fresh pen for every column.
            int cw = this.ClientSize.Width;
            for (int i = 0; i < cw; i++)
            {
                // In a solid region the pen is replaced (and the old one released) only at the
                // region's first column and reused for the rest. Columns left of cw/16 use the
                // LowBadColor pen created above.
                if (i >= 15 * cw / 16)
                {
                    if ((i) == 15 * cw / 16)
                    {
                        p.Dispose();
                        p = new Pen(HighBadColor);
                    }
                }
                else if (i >= 9 * cw / 16)
                {
                    p.Dispose();
                    // The fraction runs from 0 at 9*cw/16 towards 1 at 15*cw/16, since the region
                    // is six sixteenths wide: with cw = 160, column 120 gives (120 - 90) * 16 /
                    // 160 / 6 = 0.5.
                    p = new Pen(HSLColor.MixColor(GoodColor, HighBadColor, ((i - 9 * cw / 16) * 16.0f / cw / 6.0f)));
                    p.Width = 1;
                }
                else if (i >= 7 * cw / 16)
                {
                    if ((i) == 7 * cw / 16)
                    {
                        p.Dispose();
                        p = new Pen(GoodColor);
                    }
                }
                else if (i >= cw / 16)
                {
                    p.Dispose();
                    // Same fraction for the lower gradient, running from cw/16 to 7*cw/16 and
                    // blending LowBadColor into GoodColor.
                    p = new Pen(HSLColor.MixColor(LowBadColor, GoodColor, ((i - cw / 16) * 16.0f / cw / 6.0f)));
                    p.Width = 1;
                }
                e.Graphics.DrawLine(p, new Point(i, 0), new Point(i, this.ClientSize.Height / 2));
            }
            p.Dispose();
            p = new Pen(SystemColors.ControlText);
            p.Width = 1;
            // Tick marks sit at the four region boundaries and reach from just below the bar down
            // to five eighths of the height.
            e.Graphics.DrawLine(p, new Point(cw / 16, this.ClientSize.Height / 2 + 1), new Point(cw / 16, 5 * this.ClientSize.Height / 8));
            e.Graphics.DrawLine(p, new Point(7 * cw / 16, this.ClientSize.Height / 2 + 1), new Point(7 * cw / 16, 5 * this.ClientSize.Height / 8));
            e.Graphics.DrawLine(p, new Point(9 * cw / 16, this.ClientSize.Height / 2 + 1), new Point(9 * cw / 16, 5 * this.ClientSize.Height / 8));
            e.Graphics.DrawLine(p, new Point(15 * cw / 16, this.ClientSize.Height / 2 + 1), new Point(15 * cw / 16, 5 * this.ClientSize.Height / 8));
            
            // Labels start directly under the ticks, and each is centred on its tick when it is no
            // wider than cw/8.
            float y = 5 * this.ClientSize.Height / 8 + 1;
            Font f = this.Font;
            Brush b = new SolidBrush(SystemColors.ControlText);
            float x = cw / 16;
            SizeF ts = e.Graphics.MeasureString(GetString(LowBadRange), f);
            // A LowBad label wider than cw/8 starts at x = 0 (the tick minus cw/16), so it extends
            // to the right.
            if (ts.Width > cw / 8)
            {
                x -= cw / 16;
            }
            else
            {
                x -= ts.Width / 2;
            }
            e.Graphics.DrawString(GetString(LowBadRange), f, b, x, y);
            x = 7 * cw / 16;
            ts = e.Graphics.MeasureString(GetString(LowGoodRange), f);
            if (ts.Width > cw / 8)
            {
                // A LowGood label that is too wide ends at the tick plus cw/16 instead, so it
                // grows to the left, away from the HighGood label beside it.
                x -= (ts.Width - cw / 16);
            }
            else
            {
                x -= ts.Width / 2;
            }
            e.Graphics.DrawString(GetString(LowGoodRange), f, b, x, y);

            x = 9 * cw / 16;
            ts = e.Graphics.MeasureString(GetString(HighGoodRange), f);
            if (ts.Width > cw / 8)
            {
                // Like LowBad, a too-wide HighGood label starts cw/16 left of its tick and grows
                // to the right.
                x -= cw / 16;
            }
            else
            {
                x -= ts.Width / 2;
            }
            e.Graphics.DrawString(GetString(HighGoodRange), f, b, x, y);

            x = 15 * cw / 16;
            ts = e.Graphics.MeasureString(GetString(HighBadRange), f);
            if (ts.Width > cw / 8)
            {
                // A too-wide HighBad label ends cw/16 right of its tick, which is the right edge
                // of the control.
                x -= (ts.Width - cw / 16);
            }
            else
            {
                x -= ts.Width / 2;
            }
            e.Graphics.DrawString(GetString(HighBadRange), f, b, x, y);
            b.Dispose();
            p.Dispose();
        }
    }
}
