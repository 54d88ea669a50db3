/*
 * Builds the electrode grid as PlotHeartbeat controls keyed by channel id, each placed in grid
 * units and scaled to the client area on every resize. SetGridLayout clears the old grid, and then
 * AddChannel is called once per channel. The per-id colours and the DeSelectedElectrodes list both
 * feed ShowSelection, which redraws one plot's state. Each method that takes an id goes through
 * WithPlot, so an id without a plot is ignored.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AldaTix;

namespace LanveLix.MEA {
    /// <summary>
    /// The electrode grid: one PlotHeartbeat per channel, placed on a grid of units. A click on a
    /// plot selects or deselects its channel; the selected channels are in DeSelectedElectrodes
    /// and are drawn grey inside their coloured border.
    /// </summary>
    public class PanelMEAControl : Panel {
        private readonly PropertyPanelMEAControl properties;
        /// <summary>
        /// Every key in plots must also be in colors, because ShowSelection reads colors[id]
        /// directly. AddChannel sets both maps together, and SetGridLayout clears both together.
        /// </summary>
        private readonly Dictionary<int, PlotHeartbeat> plots = new Dictionary<int, PlotHeartbeat>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        /// <summary>
        /// Kept at least 1 so that SizeChildren never divides by zero.
        /// </summary>
        private int gridColumns = 1;
        private int gridRows = 1;
        /// <summary>
        /// Holds the button of the latest MouseDown on any plot, because EvtMouseClick carries only
        /// the channel id.
        /// </summary>
        private MouseButtons lastButton;

        public CMC_LayoutNet layout;

        /// <summary>
        /// The selected channel ids. They stay selected when a new grid is set up, so a selection
        /// made before a measurement holds for it.
        /// </summary>
        public List<int> DeSelectedElectrodes = new List<int>();

        public PanelMEAControl(PropertyPanelMEAControl properties) {
            this.properties = properties;
            Dock = DockStyle.Fill;
            BackColor = properties.ViewBackColor;
            Padding = properties.ViewPadding;
        }

        /// <summary>
        /// Starts a new grid of columns x rows units; the plots of the last grid are dropped.
        /// </summary>
        public void SetGridLayout(int columns, int rows) {
            foreach (PlotHeartbeat plot in plots.Values) {
                Controls.Remove(plot);
                plot.Dispose();
            }
            plots.Clear();
            colors.Clear();
            // For example, a grid of 0 columns becomes 1.
            gridColumns = System.Math.Max(1, columns);
            gridRows = System.Math.Max(1, rows);
        }

        public void AddChannel(int id, string label, int x, int y, int width, int height, bool drawCircle, int borderWidth) {
            PlotHeartbeat plot = new PlotHeartbeat(id);
            plot.Label = label;
            plot.DrawCircle = drawCircle;
            plot.RelativeLeft = x;
            plot.RelativeTop = y;
            plot.RelativeWidth = width;
            plot.RelativeHeight = height;
            plot.BackColor = properties.PlotBackColor;
            plot.PaddingControls = properties.PlotPadding;
            plot.SetBorderLine(true, Color.LightGray, borderWidth);
            plot.ContextMenuStrip = ContextMenuStrip;
            // MouseDown fires before the click, so lastButton is already set when
            // Plot_EvtMouseClick runs.
            plot.MouseDown += delegate(object sender, MouseEventArgs e) { lastButton = e.Button; };
            plot.EvtMouseClick += Plot_EvtMouseClick;
            plots[id] = plot;
            colors[id] = Color.LightGray;
            // colors[id] must be set before this call. A channel already in DeSelectedElectrodes
            // from an earlier grid is drawn as selected at once.
            ShowSelection(id);
            Controls.Add(plot);
        }

        /// <summary>
        /// Places the plots over the client area inside the grid padding; each plot keeps the
        /// plot padding around its circle.
        /// </summary>
        public void SizeChildren() {
            Rectangle area = ClientRectangle;
            Padding grid = properties.GridPadding;
            // For example, a client width of 400 with a horizontal grid padding of 20 and 8
            // columns gives a unit width of 47.5.
            double unitWidth = (area.Width - grid.Horizontal) / (double)gridColumns;
            double unitHeight = (area.Height - grid.Vertical) / (double)gridRows;
            foreach (PlotHeartbeat plot in plots.Values) {
                int left = grid.Left + (int)(plot.RelativeLeft * unitWidth);
                int top = grid.Top + (int)(plot.RelativeTop * unitHeight);
                // The right edge comes from the summed end, not from a rounded width, so
                // neighbouring plots share edges. A plot at left 2 with width 1 spans 95 to 142
                // past grid.Left.
                int right = grid.Left + (int)((plot.RelativeLeft + plot.RelativeWidth) * unitWidth);
                int bottom = grid.Top + (int)((plot.RelativeTop + plot.RelativeHeight) * unitHeight);
                plot.SetPosition(new Rectangle(left, top, right - left, bottom - top));
            }
            Invalidate();
        }

        protected override void OnResize(System.EventArgs e) {
            base.OnResize(e);
            SizeChildren();
        }

        protected override void OnParentChanged(System.EventArgs e) {
            base.OnParentChanged(e);
            // AddChannel copies the panel's menu when each plot is created, so plots added before
            // this runs keep no menu.
            if (Parent != null && ContextMenuStrip == null)
                ContextMenuStrip = Parent.ContextMenuStrip;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Padding grid = properties.GridPadding;
            // The -1 keeps the right and bottom border edges inside the client area.
            Rectangle rect = new Rectangle(grid.Left, grid.Top, ClientSize.Width - grid.Horizontal - 1, ClientSize.Height - grid.Vertical - 1);
            using (SolidBrush brush = new SolidBrush(properties.GridBackColor))
                e.Graphics.FillRectangle(brush, rect);
            if (properties.GridBorder)
                using (Pen pen = new Pen(properties.GridBorderColor))
                    e.Graphics.DrawRectangle(pen, rect);
        }

        private void Plot_EvtMouseClick(object sender, Plot.MouseClickEventArgs e) {
            // Only left clicks toggle a channel, so a right click that opens the context menu
            // leaves the selection unchanged.
            if (lastButton != MouseButtons.Left)
                return;
            // Remove returns false when the id is absent, so this single step toggles the channel.
            if (!DeSelectedElectrodes.Remove(e.ChID))
                DeSelectedElectrodes.Add(e.ChID);
            ShowSelection(e.ChID);
        }

        private void WithPlot(int id, System.Action<PlotHeartbeat> change) {
            PlotHeartbeat plot;
            if (plots.TryGetValue(id, out plot))
                change(plot);
        }

        private void ShowSelection(int id) {
            WithPlot(id, plot => plot.SelectPanel(DeSelectedElectrodes.Contains(id), Color.DarkGray, colors[id]));
        }

        public void SetLabel(int id, string label) {
            WithPlot(id, plot => plot.Label = label);
        }

        public void SetSideLabel(int id, string label) {
            WithPlot(id, plot => plot.SideLabel = label);
        }

        public void SetBackgroundText(int id, string text) {
            WithPlot(id, plot => plot.BackgroundText = text);
        }

        /// <summary>
        /// The channel's colour: its border, and its circle while it is not selected.
        /// </summary>
        public void SetColor(int id, Color color) {
            // The colour is stored only when the plot exists. The border width is fixed at 2,
            // whatever width AddChannel used. ShowSelection invalidates the plot, so the new
            // border is painted too.
            WithPlot(id, plot => {
                colors[id] = color;
                plot.SetBorderLine(true, color, 2);
                ShowSelection(id);
            });
        }

        public void SetBackgroundTextColor(int id, Color color) {
            WithPlot(id, plot => {
                plot.BackgroundTextColor = color;
                // Setting BackgroundTextColor does not repaint, so this call is needed.
                plot.Invalidate();
            });
        }

        public void SelectAll() {
            // This assigns a new list, so a caller still holding the old list no longer sees the
            // selection.
            DeSelectedElectrodes = new List<int>(plots.Keys);
            ResetSelection();
        }

        public void DeselectAll() {
            DeSelectedElectrodes.Clear();
            ResetSelection();
        }

        /// <summary>
        /// Only ids that have a plot can end up selected. For example, with plots 1, 2 and 3 and a
        /// selection of {2, 9}, the new selection is {1, 3}.
        /// </summary>
        public void ToggleSelection() {
            List<int> toggled = new List<int>();
            foreach (int id in plots.Keys)
                if (!DeSelectedElectrodes.Contains(id))
                    toggled.Add(id);
            DeSelectedElectrodes = toggled;
            ResetSelection();
        }

        /// <summary>
        /// Shows every plot again as its selection state says.
        /// </summary>
        public void ResetSelection() {
            foreach (int id in plots.Keys)
                ShowSelection(id);
        }

        /// <summary>
        /// Each label setter invalidates its own plot.
        /// </summary>
        public void ResetLabels() {
            foreach (PlotHeartbeat plot in plots.Values) {
                plot.Label = "";
                plot.SideLabel = "";
            }
        }
    }
}
