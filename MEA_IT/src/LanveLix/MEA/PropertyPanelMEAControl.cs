/*
 * Gives a PropertyGUI-derived panel fixed view, grid and plot colours and paddings. It also
 * carries five visibility flags, all true by default, and a selected-cluster number. This class
 * only stores the flags and the number and does not read them.
 */
using System.Windows.Forms;
using System.Drawing;


namespace LanveLix.MEA {
    public class PropertyPanelMEAControl : PropertyGUI {


        bool showToolStrip = true;
        bool showControlRemove = true;
        bool showControlShowChannelData = true;
        bool showControlCluster = true;
        bool showControlHB = true;

        public bool ShowToolStrip
        {
            get
            {
                return showToolStrip;
            }
            set
            {
                this.showToolStrip = value;
            }
        }

        public bool ShowControlRemove
        {
            get
            {
                return showControlRemove;
            }
            set
            {
                this.showControlRemove = value;
            }
        }

        public bool ShowControlShowChannelData
        {
            get
            {
                return showControlShowChannelData;
            }
            set
            {
                this.showControlShowChannelData = value;
            }
        }

        public bool ShowControlCluster
        {
            get
            {
                return showControlCluster;
            }
            set
            {
                this.showControlCluster = value;
            }
        }

        public bool ShowControlHB
        {
            get
            {
                return showControlHB;
            }
            set
            {
                this.showControlHB = value;
            }
        }

        /// <summary>
        /// Starts at 0, and the setter accepts any int without a range check.
        /// </summary>
        int selectedCluster;

        /// <summary>
        /// The base constructor runs first, so these assignments override any view, grid and plot
        /// defaults PropertyGUI sets.
        /// </summary>
        public PropertyPanelMEAControl() : base() {
            this.ViewBackColor = SystemColors.Control;
            this.ViewPadding = new Padding(0, 0, 0, 0);

            this.GridBackColor = Color.Beige;
            this.GridPadding = new Padding(2, 2, 2, 2);
            this.GridBorder = true;
            this.GridBorderColor = Color.Black;

            this.PlotBackColor = Color.Beige;
            this.PlotPadding = new Padding(1, 1, 1, 1);
        }

        public int SelectedCluster {
            get { return selectedCluster; }
            set { selectedCluster = value; }
        }
    }
}
