using System.Drawing;
using System.Windows.Forms;

namespace LanveLix.MEA {
    /// <summary>
    /// Colours and paddings of a grid view: the view around the grid, the grid itself and each
    /// plot in it.
    /// </summary>
    public class PropertyGUI {
        public Color ViewBackColor { get; set; }
        public Padding ViewPadding { get; set; }

        public Color GridBackColor { get; set; }
        public Padding GridPadding { get; set; }
        public bool GridBorder { get; set; }
        public Color GridBorderColor { get; set; }

        public Color PlotBackColor { get; set; }
        public Padding PlotPadding { get; set; }
    }
}
