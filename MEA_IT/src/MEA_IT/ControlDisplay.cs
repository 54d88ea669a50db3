/*
 * A form that plots measurement series and sine curves on a white panel. DrawDisplay(values,
 * label) adds a series and its label to two lists kept in step, DrawDisplay(zero, ampl, phase)
 * adds a sine curve, and ClearDisplay empties all three lists. Each of these calls invalidates the
 * panel, and panel1_Paint redraws everything from the lists. The vertical scale is taken from the
 * series alone and is shared by the curves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AldaTix;
using System.Collections.Generic;

namespace MEA_IT
{
    public class ControlDisplay : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Values and ValueLabels are parallel, with the label for Values[k] at ValueLabels[k], so
        /// both are only added to or cleared together.
        /// </summary>
        List<double[]> Values = new List<double[]>();
        List<string> ValueLabels = new List<string>();

        public ControlDisplay()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public void ClearDisplay()
        {
            Values.Clear();
            ValueLabels.Clear();
            Curves.Clear();
            panel1.Invalidate();
        }
        public void DrawDisplay(double[] values, string ValueLabel)
        {
            Values.Add(values);
            ValueLabels.Add(ValueLabel);
            panel1.Invalidate();
        }
        /// <summary>
        /// Each entry holds the zero offset, amplitude and phase of one sine curve, in that order.
        /// </summary>
        List<double[]> Curves = new List<double[]>();
        public void DrawDisplay(double zero, double ampl, double phase)
        {
            Curves.Add(new double[] { zero, ampl, phase });
            panel1.Invalidate();
        }
        private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The scale spans the smallest and largest sample across all series, padded by 10 on
            // each side; curves do not widen it.
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (double[] dd in Values)
            {
                for (int i = 0; i < dd.Length; i++)
                {
                    if (dd[i] < min)
                    {
                        min = dd[i];
                    }
                    if (dd[i] > max)
                    {
                        max = dd[i];
                    }
                }
            }
            min -= 10;
            max += 10;
            Pen pred = new Pen(Color.Red);
            pred.Width = 1;
            Pen pgreen = new Pen(Color.Green);
            Pen pblue = new Pen(Color.Blue);
            int w = panel1.ClientSize.Width;
            int h = panel1.ClientSize.Height;
            int plot = 0;
            foreach (double[] dd in Values)
            {
                Point[] p = new Point[dd.Length];
                for (int i = 0; i < dd.Length; i++)
                {
                    // X spreads the samples across the panel width; Y maps min to the top and max
                    // to the bottom, because screen Y grows downward. For example, min 0, max 100
                    // and height 200 place the value 50 at y = 100.
                    p[i] = new Point((int)(w * i / dd.Length), (int)(h * (dd[i] - min) / (max - min)));
                }
                // The first series is drawn green and every later one blue; their labels stack 25
                // pixels apart, starting at y = 20.
                if (plot == 0)
                {
                    e.Graphics.DrawLines(pgreen, p);
                }
                else
                {
                    e.Graphics.DrawLines(pblue, p);
                }
                Point pp = new Point(20, 20 + 25 * plot);
                FontFamily fontFamily = new FontFamily("Arial");
                SolidBrush drawBrush;
                if (plot == 0)
                {
                    drawBrush = new SolidBrush(Color.Green);
                }
                else
                {
                    drawBrush = new SolidBrush(Color.Blue);
                }
                Font font = new Font(fontFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel);
                e.Graphics.DrawString(ValueLabels[plot], font, drawBrush, (PointF)pp);
                font.Dispose();
                drawBrush.Dispose();
                fontFamily.Dispose();
                plot++;
            }
            foreach (double[] dd in Curves)
            {
                Point[] p = new Point[1000];
                for (int i = 0; i < 1000; i++)
                {
                    // One full period spans the 1000 points, and phase shifts the wave in
                    // thousandths of a period, so phase 250 delays it by a quarter.
                    double dr = dd[0] + dd[1] * Math.Sin(2.0 * Math.PI * (((i - dd[2])) / 1000.0));
                    p[i] = new Point((int)(w * i / 1000.0), (int)(h * (dr - min) / (max - min)));
                }
                e.Graphics.DrawLines(pred, p);
            }
            // The padded range text is written only when at least one series exists.
            if (Values.Count > 0)
            {
                Font font = new Font(new FontFamily("Arial"), 12, FontStyle.Regular, GraphicsUnit.Pixel);
                SolidBrush drawBrush = new SolidBrush(Color.Black);
                Point pp = new Point(20, 5);
                e.Graphics.DrawString("value range: " + min.ToString() + ".." + max.ToString(), font, drawBrush, (PointF)pp);
                font.Dispose();
                drawBrush.Dispose();
            }
            pred.Dispose();
            pgreen.Dispose();
            pblue.Dispose();
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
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

        #endregion
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(12, 13);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(465, 334);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // ControlDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 356);
            this.Controls.Add(this.panel1);
            this.Name = "ControlDisplay";
            this.Text = "ControlDisplay";
            this.ResumeLayout(false);
        }
    }
}
