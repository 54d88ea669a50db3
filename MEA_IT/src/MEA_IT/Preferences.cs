/*
 * A preferences dialog that edits the database folder, SQL connection fields, export table format,
 * impedance colour ranges, stimulation times and impedance test frequency and amplitude. The
 * caller sets the public properties before showing the dialog and reads them back in the OnApply
 * handler, which OK and Apply both invoke. btApply.Enabled is shared state: the edit handlers
 * enable it, and the SQL setters and Apply disable it. The range controls, currentrange and
 * cbCompareFlag work together so that the colour flow always edits the range last selected through
 * the layout combo or the two radio buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Branelor.UIControls;

namespace MEA_IT
{
	/// <summary>
	/// Zusammenfassung für Preferences.
	/// </summary>
	public class Preferences : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set once in the constructor. It supplies the layout type names for cbLayout and is
		/// passed again when btDefault rebuilds the ranges.
		/// </summary>
		private AldaTix.CMC_LayoutNet MeaLayout;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageDatabase;
		private System.Windows.Forms.TabPage tabPageExport;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btApply;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btDatabasePath;
		/// <summary>
		/// Set read-only in InitializeComponent, so the path changes only through the folder
		/// browser or the DatabasePath setter.
		/// </summary>
		private BRANELORFilenameEdit tbDatabasePath;
		private System.Windows.Forms.RadioButton radioButtonVertical;
		private System.Windows.Forms.RadioButton radioButtonHorizontal;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabPage tabPageRanges;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Uses DropDownList style, so the selection is always one of the names added in the
		/// constructor or none. UpdateColorFlow casts SelectedItem to string and uses it as the
		/// range key.
		/// </summary>
		private System.Windows.Forms.ComboBox cbLayout;
		/// <summary>
		/// Raises ValuesChanged when its thresholds are edited. colorFlow1_ValuesChanged then
		/// copies the four thresholds into currentrange.
		/// </summary>
		private ColorFlow colorFlow1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Shares panel1 with rbComparison, so checking one automatically unchecks the other, and
		/// each change raises both CheckedChanged handlers.
		/// </summary>
		private System.Windows.Forms.RadioButton rbOutliers;
		private System.Windows.Forms.RadioButton rbComparison;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btDefault;
		private System.Windows.Forms.GroupBox groupBoxExportR;
		private System.Windows.Forms.CheckBox checkBoxExportC;
		private System.Windows.Forms.CheckBox checkBoxExportR;
		private System.Windows.Forms.CheckBox checkBoxExportPhase;
		private System.Windows.Forms.CheckBox checkBoxExportImpedance;
		private System.Windows.Forms.TextBox textBoxExportPatternExample;
		// Groupbox Switching Output Between Column/Row
		private System.Windows.Forms.GroupBox groupBoxExportPattern;
		// Radiobutton For Separate Column/Row Patterns
		private System.Windows.Forms.RadioButton radioButtonSeparateColumnRow;
		// Radiobutton For One Column/Row Patterns
		private System.Windows.Forms.RadioButton radioButtonOneColumnRow;
		private System.Windows.Forms.TabPage tabPageMeasurement;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Lives on the Measurement tab, which the constructor removes, so it is normally reached
		/// only through the properties.
		/// </summary>
		private System.Windows.Forms.TextBox tbStimulateEachElectrode;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbStimulateAllElectrodes;
		private System.Windows.Forms.Label label6;
	    private System.Windows.Forms.TabPage tabPageImpedanceTestFrequency;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// radioButton2 is the 1 kHz button and is checked by default in InitializeComponent.
		/// radioButton1 is the 100 Hz button.
		/// </summary>
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.Label lb_SQL_Password;
		private System.Windows.Forms.Label lb_SQL_UserID;
		private System.Windows.Forms.Label lb_SQL_InitialCatalog;
		private System.Windows.Forms.Label lb_SQL_DataSource;
		private System.Windows.Forms.TextBox tb_SQL_DataSource;
		private System.Windows.Forms.TextBox tb_SQL_Password;
		private System.Windows.Forms.TextBox tb_SQL_UserID;
		private System.Windows.Forms.TextBox tb_SQL_InitialCatalog;
		private System.Windows.Forms.Label lbl_SQL_conStr;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label7;
		/// <summary>
		/// Holds the amplitude in mV. Minimum and initial Value are both 10.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Invoked by both OK and Apply, never by Cancel. The handler reads the current values back
		/// through this dialog's properties.
		/// </summary>
		public delegate void ApplyEvent(Preferences dlg);
		/// <summary>
		/// A public field holding the handler. Assigning with = replaces any earlier handler. While
		/// it is null, OK only closes the dialog and Apply only disables itself.
		/// </summary>
		public ApplyEvent OnApply = null;

		/// <summary>
		/// layout is dereferenced at once through GetMeaConfig, so it must not be null.
		/// </summary>
		public Preferences(AldaTix.CMC_LayoutNet layout)
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
			// Index 3 is tabPageMeasurement only because of the order the pages are added in
			// InitializeComponent. Reordering those adds makes this remove a different page.
			this.tabControl.TabPages.RemoveAt(3);	 // remove measurement tab by default
            
			MeaLayout = layout;
			AldaTix.CMC_LayoutNet.CAvailTypesNet availTypes = MeaLayout.GetMeaConfig().GetAvail();
			// The available type names become the combo items in the order returned, and index 0
			// is selected below.
			cbLayout.Items.AddRange(availTypes.GetAvailTypes()); 
			if(cbLayout.Items.Count > 0)
			{
				// Setting SelectedIndex raises cbLayout_SelectedIndexChanged, which clears both
				// radio buttons and shows this layout's range.
				cbLayout.SelectedIndex = 0;
			}
			else
			{
				// With no layout types, a layout-keyed range cannot be looked up, so Outliers is
				// selected instead. This raises rbOutliers_CheckedChanged, which sets the combo
				// index to -1 and shows the "Outliers" range.
				rbOutliers.Checked = true;
			}
		}

		/// <summary>
		/// Reads and writes tbDatabasePath.Filename directly. Unlike the SQL setters, this one
		/// leaves Apply's state unchanged.
		/// </summary>
		public string DatabasePath 
		{
			get
			{
				return tbDatabasePath.Filename;
			}
			set
			{
				tbDatabasePath.Filename = value;
			}
		}

		/// <summary>
		/// returns the SQL data source (Server + DB instance, ex. SERVER\mssql) or seta SQL data source accordingly to parameter
		/// </summary>
		public string SQL_DataSource
		{
			get
			{
				return this.tb_SQL_DataSource.Text;
			}
			set
			{
				this.tb_SQL_DataSource.Text = value;
				// Must follow the Text assignment, because the TextChanged handler enables Apply.
				// A value loaded from code then does not count as an unsaved edit.
				this.btApply.Enabled = false;
			}
		}

		/// <summary>
		/// returns the SQL Inital Catalog (DB name) or set the catalog accordingly to parameter
		/// </summary>
		public string SQL_InitialCatalog
		{
			get
			{
				return this.tb_SQL_InitialCatalog.Text;
			}
			set
			{
				this.tb_SQL_InitialCatalog.Text = value;
				this.btApply.Enabled = false;
			}
		}

		/// <summary>
		/// returns the SQL user ID or set the user ID accordingly
		/// </summary>
		public string SQL_UserID
		{
			get
			{
				return this.tb_SQL_UserID.Text;
			}
			set
			{
				this.tb_SQL_UserID.Text = value;
				this.btApply.Enabled = false;
			}
		}

		/// <summary>
		/// returns the SQL password or set the password accordingly
		/// </summary>
		public string SQL_Password
		{
			get
			{
				return this.tb_SQL_Password.Text;
			}
			set
			{
				this.tb_SQL_Password.Text = value;
				this.btApply.Enabled = false;
			}
		}

		/// <summary>
		/// Read only in Preferences_Shown, so a change made after the dialog is first shown does
		/// not hide the SQL controls. The controls are only ever hidden, never shown again.
		/// </summary>
		private bool m_SQL_Config_Show;

		/// <summary>
		/// decides wether the DB settings are shown or hidden
		/// </summary>
		public bool SQL_Config_Show
		{
			get
			{
				return this.m_SQL_Config_Show;
			}
			set
			{
				// Only stores the flag. The SQL controls are hidden later, in Preferences_Shown.
				this.m_SQL_Config_Show = value;
			}
		}


		/// <summary>
		/// The pattern buttons name rows for the horizontal layout and columns for the vertical
		/// layout.
		/// </summary>
		private void AdjustExportPatternText( )
		{
			if ( radioButtonHorizontal.Checked )
			{
				radioButtonOneColumnRow.Text = "One Row";
				radioButtonSeparateColumnRow.Text = "Separate Row";
			}
			else
			{
				// Also taken when neither direction button is checked, since only Horizontal is
				// tested.
				radioButtonOneColumnRow.Text = "One Column";
				radioButtonSeparateColumnRow.Text = "Separate Column";
			}
		}


		/// <summary>
		/// Gets or sets the export direction based on the UI radio buttons
		/// </summary>
		internal ExportFile.eDirection ExportDirection
		{
			get
			{
				// Returns vertical whenever horizontal is unchecked, including when neither button
				// is checked.
				return radioButtonHorizontal.Checked? ExportFile.eDirection.horizontal : ExportFile.eDirection.vertical; 
			}
			set
			{
				// Setting Checked from code does not raise the buttons' Click handler, so Apply
				// keeps its current state.
				if ( ExportFile.eDirection.horizontal == value )
				{
					radioButtonHorizontal.Checked	= true;
					radioButtonVertical.Checked		= false;
				}
				else
				{
					radioButtonHorizontal.Checked	= false;
					radioButtonVertical.Checked		= true;
				}
				// Refreshes the labels and preview here, because radioButtonDirection_Click runs
				// only on a user click.
				AdjustExportPatternText();
				SetExamplePatternText();
			}
		}

		/// <summary>
		/// A pattern choice only matters when more than one value kind is exported.
		/// </summary>
		private void ShowPatternSelectionIfNeccessary()
		{
			// The count comes from ExportFile.NValues for the current checkbox flags. With 0 or 1
			// the pattern group is hidden.
			if ( ExportFile.NValues( ExportValues ) > 1 )
			{
				groupBoxExportPattern.Visible = true;
			}
			else
			{
				groupBoxExportPattern.Visible = false;
			}
		}

		/// <summary>
		/// Keeps at least one value selected. When exactly one box is checked, that box is disabled
		/// so it cannot be cleared. With none checked, nothing is disabled.
		/// </summary>
		private void MakeLastBoxReadonly()
		{
			if ( ExportFile.NValues( ExportValues ) == 1 )
			{
				if (checkBoxExportImpedance.Checked)
				{
					checkBoxExportImpedance.Enabled = false;
				}
				if (checkBoxExportPhase.Checked)
				{
					checkBoxExportPhase.Enabled = false;
				}
				if (checkBoxExportR.Checked)
				{	
					checkBoxExportR.Enabled = false;
				}
				if (checkBoxExportC.Checked)
				{
					checkBoxExportC.Enabled = false;
				}
			}
			else
			{
				// Reached with zero checked boxes or with two or more, so every box is editable
				// again.
				checkBoxExportImpedance.Enabled = true;
				checkBoxExportPhase.Enabled		= true;
				checkBoxExportR.Enabled			= true;
				checkBoxExportC.Enabled			= true;
			}
		}
		
		/// <summary>
		/// Gets or sets the export value (impedance, phase, r and/or c) based on the UI checkbuttons
		/// </summary>
		internal ExportFile.eValue ExportValues
		{
			get
			{
				// Returns 0 when no box is checked.
				ExportFile.eValue eValue = 0;

				// Each checked box ORs in its flag. For example, Impedance and R checked give
				// impedance | r.
				if ( checkBoxExportImpedance.Checked )
					eValue |= ExportFile.eValue.impedance;
				if ( checkBoxExportPhase.Checked )
					eValue |= ExportFile.eValue.phase;
				if ( checkBoxExportR.Checked )
					eValue |= ExportFile.eValue.r;
				if ( checkBoxExportC.Checked )
					eValue |= ExportFile.eValue.c;
					
				return eValue;
			}
			set
			{
				// Each flag is tested on its own, so any bits besides these four are ignored.
				if ( ( value & ExportFile.eValue.impedance ) != 0 )
					checkBoxExportImpedance.Checked	= true;
				else
					checkBoxExportImpedance.Checked	= false;
 
				if ( ( value & ExportFile.eValue.phase ) != 0 )
					checkBoxExportPhase.Checked		= true;
				else
					checkBoxExportPhase.Checked		= false;

				if ( ( value & ExportFile.eValue.r ) != 0 )
					checkBoxExportR.Checked			= true;
				else
					checkBoxExportR.Checked			= false;

				if ( ( value & ExportFile.eValue.c ) != 0 )
					checkBoxExportC.Checked			= true;
				else
					checkBoxExportC.Checked			= false;

				// These run after all four boxes are set, because each of them counts the boxes
				// through ExportValues.
				MakeLastBoxReadonly();
				ShowPatternSelectionIfNeccessary();
				SetExamplePatternText();
			}
		}

		/// <summary>
		/// Gets or sets the export pattern based on the UI radio buttons
		/// </summary>
		internal ExportFile.ePattern ExportPattern 
		{
			get
			{
				// Returns separate whenever the "one" button is unchecked, including when neither
				// is checked.
				return radioButtonOneColumnRow.Checked? ExportFile.ePattern.one : ExportFile.ePattern.separate;
			}
			set
			{
				// Mirrors the getter: only ePattern.one checks the "one" button, and every other
				// value selects separate.
				if ( ExportFile.ePattern.one == value )
				{
					radioButtonOneColumnRow.Checked		= true;
					radioButtonSeparateColumnRow.Checked= false;
				}
				else
				{
					radioButtonOneColumnRow.Checked		= false;
					radioButtonSeparateColumnRow.Checked= true;
				}
				SetExamplePatternText();
			}
		}

		/// <summary>
		/// Starts as an object built by the parameterless constructor. The Ranges setter or
		/// btDefault_Click replaces it.
		/// </summary>
		private ImpedanceRanges _Ranges = new ImpedanceRanges( );
		
		/// <summary>
		/// Gets or sets the Ranges
		/// </summary>
		public ImpedanceRanges Ranges
		{
			get
			{
				return _Ranges;
			}
			set
			{
				_Ranges = value;
				// Redraws the colour flow and repoints currentrange into the newly assigned
				// object.
				UpdateColorFlow( );
			}
		}
		/// <summary>
		/// Gets or sets the Low Bad Color
		/// </summary>
		public Color LowBadColor
		{
			get
			{
				// The colour properties pass straight through to colorFlow1 and leave Apply's
				// state unchanged.
				return colorFlow1.LowBadColor;
			}
			set
			{
				colorFlow1.LowBadColor = value;
			}
		}
		/// <summary>
		/// Gets or sets the Good Color
		/// </summary>
		public Color GoodColor
		{
			get
			{
				return colorFlow1.GoodColor;
			}
			set
			{
				colorFlow1.GoodColor = value;
			}
		}
		/// <summary>
		/// Gets or sets the High Bad Color
		/// </summary>
		public Color HighBadColor
		{
			get
			{
				return colorFlow1.HighBadColor;
			}
			set
			{
				colorFlow1.HighBadColor = value;
			}
		}

		/// <summary>
		/// OnApply runs before DialogResult is set, so if the handler throws, the dialog stays
		/// open.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			if ( OnApply != null )
			{
				OnApply( this );
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			// Invokes no handler, so values already passed on by an earlier Apply are not
			// reverted.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btApply_Click(object sender, System.EventArgs e)
		{
			if ( OnApply != null )
			{
				OnApply( this );
			}
			// Apply is greyed out until the next edit. OK applies and then closes.
			btApply.Enabled	= false;
		}

		private void btDatabasePath_Click(object sender, System.EventArgs e)
		{
			// Confirmation is asked every time, even when the current path is empty. Declining
			// leaves everything unchanged.
			if ( BranelorMessageBox.Show( "There is already a database path assigned.\nDo you really want to choose another database path?", "New Database Path?", MessageBoxButtons.YesNo ) != DialogResult.Yes )
			{
				return;
			}

			FolderBrowserDialog folderBrowser = new FolderBrowserDialog( );
			folderBrowser.Description		= "Please select a new base path for the measurement database. All following measurements will be saved there. Old measurements remain in the old database.";
			// Opens the browser at the current path so that the user starts from the existing
			// location.
			folderBrowser.SelectedPath		= tbDatabasePath.Filename;

			if ( folderBrowser.ShowDialog( this ) == DialogResult.OK )
			{
				// Only an OK in the folder browser changes the path and marks the dialog as
				// changed.
				tbDatabasePath.Filename		= folderBrowser.SelectedPath;
				btApply.Enabled				= true;
			}
			folderBrowser.Dispose();
		}

		/// <summary>
		/// Wired to the Click of both direction buttons, so it runs only for user clicks and not
		/// for the ExportDirection setter.
		/// </summary>
		private void radioButtonDirection_Click(object sender, EventArgs e)
		{
			AdjustExportPatternText( );
			SetExamplePatternText( );
			btApply.Enabled = true;
		}

		/// <summary>
		/// The range entry shown last by UpdateColorFlow. colorFlow1_ValuesChanged writes slider
		/// edits into it directly.
		/// </summary>
		private ImpedanceRanges.Ranges currentrange = null;

		/// <summary>
		/// The range is chosen by priority: Outliers, then Comparison, then the selected layout
		/// name. The first two use a scale of 100 with "%", and layouts use a scale of 1 with "
		/// KOhm".
		/// </summary>
		private void UpdateColorFlow( )
		{
			// Every branch assigns currentrange, so after this runs the slider handler writes into
			// the range now shown.
			ImpedanceRanges.Ranges colorflowrange = null;
			if( rbOutliers.Checked )
			{
				colorflowrange = Ranges["Outliers"];
				currentrange = colorflowrange;
				colorFlow1.SetRanges( colorflowrange.LowBad, colorflowrange.LowGood, colorflowrange.HighGood, colorflowrange.HighBad, 100, "%", "0" );
			}
			else if( rbComparison.Checked )
			{
				colorflowrange = Ranges["Comparison"];
				currentrange = colorflowrange;
				colorFlow1.SetRanges( colorflowrange.LowBad, colorflowrange.LowGood, colorflowrange.HighGood, colorflowrange.HighBad, 100, "%", "0" );
			}
			else
			{
				// This branch is reached only when both radio buttons are unchecked. The layout
				// name is then the key.
				colorflowrange = Ranges[(string)cbLayout.SelectedItem];
				currentrange = colorflowrange;
				colorFlow1.SetRanges( colorflowrange.LowBad, colorflowrange.LowGood, colorflowrange.HighGood, colorflowrange.HighBad, 1, " KOhm", "0" );
			}

		}

		/// <summary>
		/// Guards against re-entrant handlers. For example, clicking Outliers sets the combo index
		/// to -1, which raises cbLayout_SelectedIndexChanged. Without the flag, that handler would
		/// uncheck Outliers again.
		/// </summary>
		private bool cbCompareFlag = false;
		
		
		private void cbLayout_SelectedIndexChanged(object sender, EventArgs e)
		{
			// While the flag is set, the radio handlers triggered below return at once and cannot
			// reset the combo.
			if( !cbCompareFlag )
			{
				cbCompareFlag = true;
				// A layout selection and the two radio buttons exclude each other.
				rbOutliers.Checked = false;
				rbComparison.Checked = false;
				UpdateColorFlow();
				cbCompareFlag = false;
			}
		}

		/// <summary>
		/// CheckedChanged also fires on uncheck. When Comparison replaces Outliers in the same
		/// panel, both handlers may run, and each one only reselects the same range.
		/// </summary>
		private void rbComparison_CheckedChanged(object sender, System.EventArgs e)
		{
			if( !cbCompareFlag )
			{
				cbCompareFlag = true;
				// Setting the index to -1 raises cbLayout_SelectedIndexChanged, which returns
				// early because the flag is already set.
				cbLayout.SelectedIndex = -1;
				UpdateColorFlow();
				cbCompareFlag = false;
			}
		}

		private void rbOutliers_CheckedChanged(object sender, System.EventArgs e)
		{
			if( !cbCompareFlag )
			{
				cbCompareFlag = true;
				cbLayout.SelectedIndex = -1;
				UpdateColorFlow();
				cbCompareFlag = false;
			}
		}

		/// <summary>
		/// Edits go into the object last returned by the Ranges indexer, so Apply can read them
		/// back through Ranges.
		/// </summary>
		private void colorFlow1_ValuesChanged(object sender, EventArgs e)
		{
			btApply.Enabled = true;
			// Needs a prior UpdateColorFlow call, because until then currentrange is still null.
			currentrange.LowBad = colorFlow1.LowBadRange;
			currentrange.LowGood = colorFlow1.LowGoodRange;
			currentrange.HighGood = colorFlow1.HighGoodRange;
			currentrange.HighBad = colorFlow1.HighBadRange;
		}

		/// <summary>
		/// Runs when the form is first shown, after the caller has set the properties.
		/// </summary>
		private void Preferences_Shown(object sender, EventArgs e)
		{
			// Redraws here so that Ranges and colours assigned after construction but before
			// showing are displayed.
			UpdateColorFlow();

			// overall SQL settings box
			
			if( m_SQL_Config_Show == false )
			{
				this.tb_SQL_DataSource.Visible = false;
				this.tb_SQL_InitialCatalog.Visible = false;
				this.tb_SQL_UserID.Visible = false;
				this.tb_SQL_Password.Visible = false;
				this.lbl_SQL_conStr.Visible = false;
				this.lb_SQL_DataSource.Visible = false;
				this.lb_SQL_InitialCatalog.Visible = false;
				this.lb_SQL_UserID.Visible = false;
				this.lb_SQL_Password.Visible = false;
			}
		}

		/// <summary>
		/// Marks the dialog as changed first, so the reset can be applied or confirmed with OK.
		/// </summary>
		private void btDefault_Click(object sender, EventArgs e)
		{
			btApply.Enabled = true;
			colorFlow1.LowBadColor = Color.Red;
			colorFlow1.GoodColor = Color.Lime;
			colorFlow1.HighBadColor = Color.Red;
			// Reloads the default ranges from the executable's folder. The Ranges setter redraws
			// the colour flow, and the colours are reset just above.
			Ranges = new ImpedanceRanges(  new System.IO.FileInfo(Application.ExecutablePath).DirectoryName, MeaLayout );
		}

		private void checkBoxExportValue_Click(object sender, EventArgs e)
		{
			// Both helpers recount the boxes through ExportValues, so they see the state after the
			// click has toggled the box.
			ShowPatternSelectionIfNeccessary();
			MakeLastBoxReadonly();
			SetExamplePatternText();
			btApply.Enabled = true;
		}

		private void radioButtonPattern_Click(object sender, EventArgs e)
		{
			SetExamplePatternText();
			btApply.Enabled = true;
		}

		/// <summary>
		/// Builds a fixed sample data set and passes it through ExportFile.CreateExportList with
		/// the dialog's current direction, value and pattern choices. Each resulting row is then
		/// shown as tab-joined text in the read-only preview box.
		/// </summary>
		private void SetExamplePatternText()
		{
			List<string>		electrodelabel = new List< string >();
			List<DateTime>		starttime = new List< DateTime >();
			List<ImpedanceValue[]>	measurement = new List< ImpedanceValue[] >();
			List< string >		comment = new List< string >();
	
			// These are sample data for the preview only: three electrode labels, two measurements
			// of three values each, and two comments.
			electrodelabel.Add( "47" );
			electrodelabel.Add( "48" );
			electrodelabel.Add( "46" );
			// 200000000 ticks is 20 s, so the first sample start time is 20 s before the second.
			starttime.Add( DateTime.Now - new TimeSpan(200000000) );
			starttime.Add( DateTime.Now );
			// All six sample values are the same, so the preview varies only with the chosen
			// layout and never with the data.
			measurement.Add( new ImpedanceValue[] {new ImpedanceValue(150 * 1000, 30, 1000), new ImpedanceValue(150 * 1000, 30, 1000), new ImpedanceValue(150 * 1000, 30, 1000)} );
			measurement.Add( new ImpedanceValue[] {new ImpedanceValue(150 * 1000, 30, 1000), new ImpedanceValue(150 * 1000, 30, 1000), new ImpedanceValue(150 * 1000, 30, 1000)} );
			comment.Add( "Comment1" );
			comment.Add( "Comment2" );

			// A new ExportFile is created on every call, so the preview always matches the
			// settings at that moment.
			ExportFile ef = new ExportFile( ExportDirection, ExportValues, ExportPattern );
			List< List< string > > lines = ef.CreateExportList( electrodelabel, starttime, measurement, comment );
			List<string> exportPatternExampleLines = new List< string >( );
			foreach ( List< string > line in lines )
			{
				string s = "";
				foreach ( string item in line )
				{
					// Every cell is followed by a tab, so each preview line ends with a trailing
					// tab.
					s += item;
					s += "\t";
				}
				exportPatternExampleLines.Add( s );
			}
			// Assigning Lines replaces the whole preview text.
			textBoxExportPatternExample.Lines	= exportPatternExampleLines.ToArray( );

		}


		public int StimulateTimeAllElectrodesBeforeMeasurement 		
		{
			get
			{
				// int.Parse throws FormatException on empty or non-numeric text.
				return (int.Parse(tbStimulateAllElectrodes.Text));
			}
			set
			{
				// The setter writes with the current culture, which int.Parse in the getter also
				// uses, so a value that is set reads back unchanged.
				tbStimulateAllElectrodes.Text = value.ToString();
			}
		}

		/// <summary>
		/// This property is write-only. The text box's value is not read back here.
		/// </summary>
		public int StimulateTimeBeforeEachMeasurement
		{
			set
			{
				tbStimulateEachElectrode.Text = value.ToString();
			}
		}

		/// <summary>
		/// The Contains check makes removal safe to call repeatedly.
		/// </summary>
		public void RemoveImpedanceTestFreqPage()
		{
			if (this.tabControl.TabPages.Contains(this.tabPageImpedanceTestFrequency))
			{
				this.tabControl.TabPages.Remove(this.tabPageImpedanceTestFrequency);
			}
		}

		public void AddImpedanceTestFreqPage()
		{
			if (!this.tabControl.TabPages.Contains(this.tabPageImpedanceTestFrequency))
			{
				// Add appends at the end, so a re-added page appears after any pages still
				// present.
				this.tabControl.TabPages.Add(this.tabPageImpedanceTestFrequency);
			}
		}


		/// <summary>
		/// Gets or sets the selected impedance test frequency (100 Hz or 1 kHz) based on the UI radio buttons
		/// </summary>
		public uint ImpedanceTestFrequency_Hz
		{
			get
			{
				// The getter returns 100 Hz only when radioButton1 is checked, and otherwise 1
				// kHz.
				return (radioButton1.Checked ? 100u : 1000u);
			}
			set
			{
				// Any value other than 1000 selects 100 Hz. For example, 500 shows as 100 Hz.
				if (value == 1000)
				{
					// Both buttons sit in groupBox2, so checking one clears the other.
					radioButton2.Checked = true;
				} 
				else
				{
					radioButton1.Checked = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected impedance test amplitude in mV
		/// </summary>
		public uint ImpedanceTestAmplitude_mV
		{
			get
			{
				// Truncates the decimal value. With the default increment of 1, the value stays
				// whole.
				return ((uint)(this.numericUpDown1.Value));
			}
			set
			{
				// NumericUpDown throws ArgumentOutOfRangeException outside Minimum..Maximum. Here
				// Minimum is 10 and Maximum stays at its default of 100, so 5 or 200 would throw.
				this.numericUpDown1.Value=(decimal)value;
			}
		}

		private void tb_SQL_DataSource_TextChanged(object sender, EventArgs e)
		{
			// Fires for any text change, including one made by a setter. The SQL setters therefore
			// clear Apply afterwards.
			this.btApply.Enabled = true;
		}

		private void tb_SQL_InitialCatalog_TextChanged(object sender, EventArgs e)
		{
			this.btApply.Enabled = true;
		}

		private void tb_SQL_UserID_TextChanged(object sender, EventArgs e)
		{
			this.btApply.Enabled = true;
		}

		private void tb_SQL_Password_TextChanged(object sender, EventArgs e)
		{
			this.btApply.Enabled = true;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose. Finalizer calls skip it and go
			// straight to the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageDatabase = new System.Windows.Forms.TabPage();
			this.lb_SQL_Password = new System.Windows.Forms.Label();
			this.lb_SQL_UserID = new System.Windows.Forms.Label();
			this.lb_SQL_InitialCatalog = new System.Windows.Forms.Label();
            this.lb_SQL_DataSource = new System.Windows.Forms.Label();
			this.tb_SQL_DataSource = new System.Windows.Forms.TextBox();
			this.tb_SQL_Password = new System.Windows.Forms.TextBox();
			this.tb_SQL_UserID = new System.Windows.Forms.TextBox();
			this.tb_SQL_InitialCatalog = new System.Windows.Forms.TextBox();
			this.lbl_SQL_conStr = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.btDatabasePath = new System.Windows.Forms.Button();
			this.tbDatabasePath = new Branelor.UIControls.BRANELORFilenameEdit(this.components);
			this.tabPageExport = new System.Windows.Forms.TabPage();
			this.textBoxExportPatternExample = new System.Windows.Forms.TextBox();
			this.groupBoxExportPattern = new System.Windows.Forms.GroupBox();
			this.radioButtonSeparateColumnRow = new System.Windows.Forms.RadioButton();
			this.radioButtonOneColumnRow = new System.Windows.Forms.RadioButton();
			this.groupBoxExportR = new System.Windows.Forms.GroupBox();
			this.checkBoxExportC = new System.Windows.Forms.CheckBox();
			this.checkBoxExportR = new System.Windows.Forms.CheckBox();
			this.checkBoxExportPhase = new System.Windows.Forms.CheckBox();
			this.checkBoxExportImpedance = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonVertical = new System.Windows.Forms.RadioButton();
			this.radioButtonHorizontal = new System.Windows.Forms.RadioButton();
			this.tabPageRanges = new System.Windows.Forms.TabPage();
			this.btDefault = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.cbLayout = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rbOutliers = new System.Windows.Forms.RadioButton();
			this.rbComparison = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.colorFlow1 = new ColorFlow();
			this.tabPageMeasurement = new System.Windows.Forms.TabPage();
			this.label6 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tbStimulateEachElectrode = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tbStimulateAllElectrodes = new System.Windows.Forms.TextBox();
			this.tabPageImpedanceTestFrequency = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btApply = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tabPageDatabase.SuspendLayout();
			this.tabPageExport.SuspendLayout();
			this.groupBoxExportPattern.SuspendLayout();
			this.groupBoxExportR.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPageRanges.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabPageMeasurement.SuspendLayout();
			this.tabPageImpedanceTestFrequency.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageDatabase);
			this.tabControl.Controls.Add(this.tabPageExport);
			this.tabControl.Controls.Add(this.tabPageRanges);
			this.tabControl.Controls.Add(this.tabPageMeasurement);
			this.tabControl.Controls.Add(this.tabPageImpedanceTestFrequency);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(519, 292);
			this.tabControl.TabIndex = 0;
			// 
			// tabPageDatabase
			// 
			this.tabPageDatabase.Controls.Add(this.lb_SQL_Password);
			this.tabPageDatabase.Controls.Add(this.lb_SQL_UserID);
			this.tabPageDatabase.Controls.Add(this.lb_SQL_InitialCatalog);
			this.tabPageDatabase.Controls.Add(this.lb_SQL_DataSource);
			this.tabPageDatabase.Controls.Add(this.tb_SQL_DataSource);
			this.tabPageDatabase.Controls.Add(this.tb_SQL_Password);
			this.tabPageDatabase.Controls.Add(this.tb_SQL_UserID);
			this.tabPageDatabase.Controls.Add(this.tb_SQL_InitialCatalog);
			this.tabPageDatabase.Controls.Add(this.lbl_SQL_conStr);
			this.tabPageDatabase.Controls.Add(this.label5);
			this.tabPageDatabase.Controls.Add(this.btDatabasePath);
			this.tabPageDatabase.Controls.Add(this.tbDatabasePath);
			this.tabPageDatabase.Location = new System.Drawing.Point(4, 22);
			this.tabPageDatabase.Name = "tabPageDatabase";
			this.tabPageDatabase.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageDatabase.Size = new System.Drawing.Size(511, 266);
			this.tabPageDatabase.TabIndex = 0;
			this.tabPageDatabase.Text = "Database";
			this.tabPageDatabase.UseVisualStyleBackColor = true;
			// 
			// lb_SQL_Password
			// 
			this.lb_SQL_Password.AutoSize = true;
			this.lb_SQL_Password.Location = new System.Drawing.Point(6, 176);
			this.lb_SQL_Password.Name = "lb_SQL_Password";
			this.lb_SQL_Password.Size = new System.Drawing.Size(56, 13);
			this.lb_SQL_Password.TabIndex = 26;
			this.lb_SQL_Password.Text = "Password:";
			// 
			// lb_SQL_UserID
			// 
			this.lb_SQL_UserID.AutoSize = true;
			this.lb_SQL_UserID.Location = new System.Drawing.Point(6, 150);
			this.lb_SQL_UserID.Name = "lb_SQL_UserID";
			this.lb_SQL_UserID.Size = new System.Drawing.Size(46, 13);
			this.lb_SQL_UserID.TabIndex = 25;
			this.lb_SQL_UserID.Text = "User ID:";
			// 
			// lb_SQL_InitialCatalog
			// 
			this.lb_SQL_InitialCatalog.AutoSize = true;
			this.lb_SQL_InitialCatalog.Location = new System.Drawing.Point(6, 124);
			this.lb_SQL_InitialCatalog.Name = "lb_SQL_InitialCatalog";
			this.lb_SQL_InitialCatalog.Size = new System.Drawing.Size(73, 13);
			this.lb_SQL_InitialCatalog.TabIndex = 24;
			this.lb_SQL_InitialCatalog.Text = "Initial Catalog:";
			// 
			// lb_SQL_DataSource
			// 
			this.lb_SQL_DataSource.AutoSize = true;
			this.lb_SQL_DataSource.Location = new System.Drawing.Point(6, 98);
			this.lb_SQL_DataSource.Name = "lb_SQL_DataSource";
			this.lb_SQL_DataSource.Size = new System.Drawing.Size(70, 13);
			this.lb_SQL_DataSource.TabIndex = 23;
			this.lb_SQL_DataSource.Text = "Data Source:";
			// 
			// tb_SQL_DataSource
			// 
			this.tb_SQL_DataSource.Location = new System.Drawing.Point(89, 95);
			this.tb_SQL_DataSource.Name = "tb_SQL_DataSource";
			this.tb_SQL_DataSource.Size = new System.Drawing.Size(100, 20);
			this.tb_SQL_DataSource.TabIndex = 10;
			this.tb_SQL_DataSource.TextChanged += new System.EventHandler(this.tb_SQL_DataSource_TextChanged);
			// 
			// tb_SQL_Password
			// 
			this.tb_SQL_Password.Location = new System.Drawing.Point(89, 173);
			this.tb_SQL_Password.Name = "tb_SQL_Password";
			this.tb_SQL_Password.Size = new System.Drawing.Size(100, 20);
			this.tb_SQL_Password.TabIndex = 13;
			this.tb_SQL_Password.TextChanged += new System.EventHandler(this.tb_SQL_Password_TextChanged);
			// 
			// tb_SQL_UserID
			// 
			this.tb_SQL_UserID.Location = new System.Drawing.Point(89, 147);
			this.tb_SQL_UserID.Name = "tb_SQL_UserID";
			this.tb_SQL_UserID.Size = new System.Drawing.Size(100, 20);
			this.tb_SQL_UserID.TabIndex = 12;
			this.tb_SQL_UserID.TextChanged += new System.EventHandler(this.tb_SQL_UserID_TextChanged);
			// 
			// tb_SQL_InitialCatalog
			// 
			this.tb_SQL_InitialCatalog.Location = new System.Drawing.Point(89, 121);
			this.tb_SQL_InitialCatalog.Name = "tb_SQL_InitialCatalog";
			this.tb_SQL_InitialCatalog.Size = new System.Drawing.Size(100, 20);
			this.tb_SQL_InitialCatalog.TabIndex = 11;
			this.tb_SQL_InitialCatalog.TextChanged += new System.EventHandler(this.tb_SQL_InitialCatalog_TextChanged);
			// 
			// lbl_SQL_conStr
			// 
			this.lbl_SQL_conStr.AutoSize = true;
			this.lbl_SQL_conStr.Location = new System.Drawing.Point(6, 74);
			this.lbl_SQL_conStr.Name = "lbl_SQL_conStr";
			this.lbl_SQL_conStr.Size = new System.Drawing.Size(109, 13);
			this.lbl_SQL_conStr.TabIndex = 18;
			this.lbl_SQL_conStr.Text = "SQL DB Connection: ";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 14);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(81, 13);
			this.label5.TabIndex = 5;
			this.label5.Text = "Database Path:";
			// 
			// btDatabasePath
			// 
			this.btDatabasePath.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btDatabasePath.Location = new System.Drawing.Point(430, 28);
			this.btDatabasePath.Name = "btDatabasePath";
			this.btDatabasePath.Size = new System.Drawing.Size(75, 23);
			this.btDatabasePath.TabIndex = 7;
			this.btDatabasePath.Text = "Browse...";
			this.btDatabasePath.UseVisualStyleBackColor = true;
			this.btDatabasePath.Click += new System.EventHandler(this.btDatabasePath_Click);
			// 
			// tbDatabasePath
			// 
			this.tbDatabasePath.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.tbDatabasePath.Filename = "";
			this.tbDatabasePath.Location = new System.Drawing.Point(9, 30);
			this.tbDatabasePath.Name = "tbDatabasePath";
			this.tbDatabasePath.ReadOnly = true;
			this.tbDatabasePath.Size = new System.Drawing.Size(415, 20);
			this.tbDatabasePath.TabIndex = 6;
			// 
			// tabPageExport
			// 
			this.tabPageExport.Controls.Add(this.textBoxExportPatternExample);
			this.tabPageExport.Controls.Add(this.groupBoxExportPattern);
			this.tabPageExport.Controls.Add(this.groupBoxExportR);
			this.tabPageExport.Controls.Add(this.groupBox1);
			this.tabPageExport.Location = new System.Drawing.Point(4, 22);
			this.tabPageExport.Name = "tabPageExport";
			this.tabPageExport.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageExport.Size = new System.Drawing.Size(511, 266);
			this.tabPageExport.TabIndex = 1;
			this.tabPageExport.Text = "Export";
			this.tabPageExport.UseVisualStyleBackColor = true;
			// 
			// textBoxExportPatternExample
			// 
			this.textBoxExportPatternExample.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxExportPatternExample.Location = new System.Drawing.Point(247, 6);
			this.textBoxExportPatternExample.Multiline = true;
			this.textBoxExportPatternExample.Name = "textBoxExportPatternExample";
			this.textBoxExportPatternExample.ReadOnly = true;
			this.textBoxExportPatternExample.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.textBoxExportPatternExample.Size = new System.Drawing.Size(258, 254);
			this.textBoxExportPatternExample.TabIndex = 4;
			this.textBoxExportPatternExample.WordWrap = false;
			// 
			// groupBoxExportPattern
			// 
			this.groupBoxExportPattern.Controls.Add(this.radioButtonSeparateColumnRow);
			this.groupBoxExportPattern.Controls.Add(this.radioButtonOneColumnRow);
			this.groupBoxExportPattern.Location = new System.Drawing.Point(118, 78);
			this.groupBoxExportPattern.Name = "groupBoxExportPattern";
			this.groupBoxExportPattern.Size = new System.Drawing.Size(123, 110);
			this.groupBoxExportPattern.TabIndex = 3;
			this.groupBoxExportPattern.TabStop = false;
			this.groupBoxExportPattern.Text = "Export Pattern";
			// 
			// radioButtonSeparateColumnRow
			// 
			this.radioButtonSeparateColumnRow.AutoSize = true;
			this.radioButtonSeparateColumnRow.Location = new System.Drawing.Point(6, 44);
			this.radioButtonSeparateColumnRow.Name = "radioButtonSeparateColumnRow";
			this.radioButtonSeparateColumnRow.Size = new System.Drawing.Size(133, 17);
			this.radioButtonSeparateColumnRow.TabIndex = 1;
			this.radioButtonSeparateColumnRow.TabStop = true;
			this.radioButtonSeparateColumnRow.Text = "Separate Column/Row";
			this.radioButtonSeparateColumnRow.UseVisualStyleBackColor = true;
			this.radioButtonSeparateColumnRow.Click += new System.EventHandler(this.radioButtonPattern_Click);
			// 
			// radioButtonOneColumnRow
			// 
			this.radioButtonOneColumnRow.AutoSize = true;
			this.radioButtonOneColumnRow.Location = new System.Drawing.Point(6, 19);
			this.radioButtonOneColumnRow.Name = "radioButtonOneColumnRow";
			this.radioButtonOneColumnRow.Size = new System.Drawing.Size(117, 17);
			this.radioButtonOneColumnRow.TabIndex = 0;
			this.radioButtonOneColumnRow.TabStop = true;
			this.radioButtonOneColumnRow.Text = "Same Column/Row";
			this.radioButtonOneColumnRow.UseVisualStyleBackColor = true;
			this.radioButtonOneColumnRow.Click += new System.EventHandler(this.radioButtonPattern_Click);
			// 
			// groupBoxExportR
			// 
			this.groupBoxExportR.Controls.Add(this.checkBoxExportC);
			this.groupBoxExportR.Controls.Add(this.checkBoxExportR);
			this.groupBoxExportR.Controls.Add(this.checkBoxExportPhase);
			this.groupBoxExportR.Controls.Add(this.checkBoxExportImpedance);
			this.groupBoxExportR.Location = new System.Drawing.Point(6, 78);
			this.groupBoxExportR.Name = "groupBoxExportR";
			this.groupBoxExportR.Size = new System.Drawing.Size(106, 110);
			this.groupBoxExportR.TabIndex = 2;
			this.groupBoxExportR.TabStop = false;
			this.groupBoxExportR.Text = "Values to Export";
			// 
			// checkBoxExportC
			// 
			this.checkBoxExportC.AutoSize = true;
			this.checkBoxExportC.Location = new System.Drawing.Point(6, 88);
			this.checkBoxExportC.Name = "checkBoxExportC";
			this.checkBoxExportC.Size = new System.Drawing.Size(33, 17);
			this.checkBoxExportC.TabIndex = 3;
			this.checkBoxExportC.Text = "C";
			this.checkBoxExportC.UseVisualStyleBackColor = true;
			this.checkBoxExportC.Click += new System.EventHandler(this.checkBoxExportValue_Click);
			// 
			// checkBoxExportR
			// 
			this.checkBoxExportR.AutoSize = true;
			this.checkBoxExportR.Location = new System.Drawing.Point(6, 65);
			this.checkBoxExportR.Name = "checkBoxExportR";
			this.checkBoxExportR.Size = new System.Drawing.Size(34, 17);
			this.checkBoxExportR.TabIndex = 2;
			this.checkBoxExportR.Text = "R";
			this.checkBoxExportR.UseVisualStyleBackColor = true;
			this.checkBoxExportR.Click += new System.EventHandler(this.checkBoxExportValue_Click);
			// 
			// checkBoxExportPhase
			// 
			this.checkBoxExportPhase.AutoSize = true;
			this.checkBoxExportPhase.Location = new System.Drawing.Point(6, 42);
			this.checkBoxExportPhase.Name = "checkBoxExportPhase";
			this.checkBoxExportPhase.Size = new System.Drawing.Size(56, 17);
			this.checkBoxExportPhase.TabIndex = 1;
			this.checkBoxExportPhase.Text = "Phase";
			this.checkBoxExportPhase.UseVisualStyleBackColor = true;
			this.checkBoxExportPhase.Click += new System.EventHandler(this.checkBoxExportValue_Click);
			// 
			// checkBoxExportImpedance
			// 
			this.checkBoxExportImpedance.AutoSize = true;
			this.checkBoxExportImpedance.Location = new System.Drawing.Point(6, 19);
			this.checkBoxExportImpedance.Name = "checkBoxExportImpedance";
			this.checkBoxExportImpedance.Size = new System.Drawing.Size(79, 17);
			this.checkBoxExportImpedance.TabIndex = 0;
			this.checkBoxExportImpedance.Text = "Impedance";
			this.checkBoxExportImpedance.UseVisualStyleBackColor = true;
			this.checkBoxExportImpedance.Click += new System.EventHandler(this.checkBoxExportValue_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButtonVertical);
			this.groupBox1.Controls.Add(this.radioButtonHorizontal);
			this.groupBox1.Location = new System.Drawing.Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(235, 66);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Export Table Layout";
			// 
			// radioButtonVertical
			// 
			this.radioButtonVertical.AutoSize = true;
			this.radioButtonVertical.Location = new System.Drawing.Point(6, 42);
			this.radioButtonVertical.Name = "radioButtonVertical";
			this.radioButtonVertical.Size = new System.Drawing.Size(200, 17);
			this.radioButtonVertical.TabIndex = 1;
			this.radioButtonVertical.TabStop = true;
			this.radioButtonVertical.Text = "Vertical Results of One Measurement";
			this.radioButtonVertical.UseVisualStyleBackColor = true;
			this.radioButtonVertical.Click += new System.EventHandler(this.radioButtonDirection_Click);
			// 
			// radioButtonHorizontal
			// 
			this.radioButtonHorizontal.AutoSize = true;
			this.radioButtonHorizontal.Location = new System.Drawing.Point(6, 19);
			this.radioButtonHorizontal.Name = "radioButtonHorizontal";
			this.radioButtonHorizontal.Size = new System.Drawing.Size(209, 17);
			this.radioButtonHorizontal.TabIndex = 0;
			this.radioButtonHorizontal.TabStop = true;
			this.radioButtonHorizontal.Text = "Horizonal Results of One Measurement";
			this.radioButtonHorizontal.UseVisualStyleBackColor = true;
			this.radioButtonHorizontal.Click += new System.EventHandler(this.radioButtonDirection_Click);
			// 
			// tabPageRanges
			// 
			this.tabPageRanges.Controls.Add(this.btDefault);
			this.tabPageRanges.Controls.Add(this.panel3);
			this.tabPageRanges.Controls.Add(this.panel2);
			this.tabPageRanges.Location = new System.Drawing.Point(4, 22);
			this.tabPageRanges.Name = "tabPageRanges";
			this.tabPageRanges.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageRanges.Size = new System.Drawing.Size(511, 266);
			this.tabPageRanges.TabIndex = 2;
			this.tabPageRanges.Text = "Ranges";
			this.tabPageRanges.UseVisualStyleBackColor = true;
			// 
			// btDefault
			// 
			this.btDefault.Location = new System.Drawing.Point(7, 174);
			this.btDefault.Name = "btDefault";
			this.btDefault.Size = new System.Drawing.Size(140, 23);
			this.btDefault.TabIndex = 6;
			this.btDefault.Text = "Default Values and Colors";
			this.btDefault.UseVisualStyleBackColor = true;
			this.btDefault.Click += new System.EventHandler(this.btDefault_Click);
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.cbLayout);
			this.panel3.Controls.Add(this.panel1);
			this.panel3.Location = new System.Drawing.Point(0, 61);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(231, 107);
			this.panel3.TabIndex = 5;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(145, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Reference Values for Layout:";
			// 
			// cbLayout
			// 
			this.cbLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLayout.FormattingEnabled = true;
			this.cbLayout.Location = new System.Drawing.Point(6, 18);
			this.cbLayout.Name = "cbLayout";
			this.cbLayout.Size = new System.Drawing.Size(140, 21);
			this.cbLayout.TabIndex = 1;
			this.cbLayout.SelectedIndexChanged += new System.EventHandler(this.cbLayout_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbOutliers);
			this.panel1.Controls.Add(this.rbComparison);
			this.panel1.Location = new System.Drawing.Point(6, 45);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(215, 53);
			this.panel1.TabIndex = 3;
			// 
			// rbOutliers
			// 
			this.rbOutliers.AutoSize = true;
			this.rbOutliers.Location = new System.Drawing.Point(0, 3);
			this.rbOutliers.Name = "rbOutliers";
			this.rbOutliers.Size = new System.Drawing.Size(90, 17);
			this.rbOutliers.TabIndex = 1;
			this.rbOutliers.TabStop = true;
			this.rbOutliers.Text = "Show Outliers";
			this.rbOutliers.UseVisualStyleBackColor = true;
			this.rbOutliers.CheckedChanged += new System.EventHandler(this.rbOutliers_CheckedChanged);
			// 
			// rbComparison
			// 
			this.rbComparison.AutoSize = true;
			this.rbComparison.Location = new System.Drawing.Point(0, 26);
			this.rbComparison.Name = "rbComparison";
			this.rbComparison.Size = new System.Drawing.Size(216, 17);
			this.rbComparison.TabIndex = 0;
			this.rbComparison.TabStop = true;
			this.rbComparison.Text = "Comparison with previous measurements";
			this.rbComparison.UseVisualStyleBackColor = true;
			this.rbComparison.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.colorFlow1);
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(429, 55);
			this.panel2.TabIndex = 4;
			// 
			// colorFlow1
			// 
			this.colorFlow1.GoodColor = System.Drawing.Color.Lime;
			this.colorFlow1.HighBadColor = System.Drawing.Color.Red;
			this.colorFlow1.Location = new System.Drawing.Point(3, 2);
			this.colorFlow1.LowBadColor = System.Drawing.Color.Red;
			this.colorFlow1.Name = "colorFlow1";
			this.colorFlow1.Size = new System.Drawing.Size(421, 49);
			this.colorFlow1.TabIndex = 0;
			this.colorFlow1.ValuesChanged += new System.EventHandler(this.colorFlow1_ValuesChanged);
			// 
			// tabPageMeasurement
			// 
			this.tabPageMeasurement.Controls.Add(this.label6);
			this.tabPageMeasurement.Controls.Add(this.label4);
			this.tabPageMeasurement.Controls.Add(this.tbStimulateEachElectrode);
			this.tabPageMeasurement.Controls.Add(this.label3);
			this.tabPageMeasurement.Controls.Add(this.label2);
			this.tabPageMeasurement.Controls.Add(this.tbStimulateAllElectrodes);
			this.tabPageMeasurement.Location = new System.Drawing.Point(4, 22);
			this.tabPageMeasurement.Name = "tabPageMeasurement";
			this.tabPageMeasurement.Size = new System.Drawing.Size(511, 266);
			this.tabPageMeasurement.TabIndex = 3;
			this.tabPageMeasurement.Text = "Measurement";
			this.tabPageMeasurement.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(3, 13);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(154, 13);
			this.label6.TabIndex = 6;
			this.label6.Text = "First Stimulate All Elektrodes for";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(215, 46);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "s before Measurement";
			// 
			// tbStimulateEachElectrode
			// 
			this.tbStimulateEachElectrode.Location = new System.Drawing.Point(150, 43);
			this.tbStimulateEachElectrode.Name = "tbStimulateEachElectrode";
			this.tbStimulateEachElectrode.Size = new System.Drawing.Size(61, 20);
			this.tbStimulateEachElectrode.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 46);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(141, 13);
			this.label3.TabIndex = 3;
			this.label3.Text = "Stimulate Each Electrode for";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(228, 13);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(12, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "s";
			// 
			// tbStimulateAllElectrodes
			// 
			this.tbStimulateAllElectrodes.Location = new System.Drawing.Point(163, 10);
			this.tbStimulateAllElectrodes.Name = "tbStimulateAllElectrodes";
			this.tbStimulateAllElectrodes.Size = new System.Drawing.Size(61, 20);
			this.tbStimulateAllElectrodes.TabIndex = 1;
			// 
			// tabPageImpedanceTestFrequency
			// 
			this.tabPageImpedanceTestFrequency.Controls.Add(this.groupBox3);
			this.tabPageImpedanceTestFrequency.Controls.Add(this.groupBox2);
			this.tabPageImpedanceTestFrequency.Location = new System.Drawing.Point(4, 22);
			this.tabPageImpedanceTestFrequency.Name = "tabPageImpedanceTestFrequency";
			this.tabPageImpedanceTestFrequency.Size = new System.Drawing.Size(511, 266);
			this.tabPageImpedanceTestFrequency.TabIndex = 4;
			this.tabPageImpedanceTestFrequency.Text = "Impedance test freq.";
			this.tabPageImpedanceTestFrequency.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioButton2);
			this.groupBox2.Controls.Add(this.radioButton1);
			this.groupBox2.Location = new System.Drawing.Point(65, 56);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(200, 100);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Choose test frequency";
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Checked = true;
			this.radioButton2.Location = new System.Drawing.Point(36, 55);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(53, 17);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "1 kHz";
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point(36, 32);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(59, 17);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.Text = "100 Hz";
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(294, 310);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(375, 310);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btApply
			// 
			this.btApply.Enabled = false;
			this.btApply.Location = new System.Drawing.Point(456, 310);
			this.btApply.Name = "btApply";
			this.btApply.Size = new System.Drawing.Size(75, 23);
			this.btApply.TabIndex = 3;
			this.btApply.Text = "Apply";
			this.btApply.UseVisualStyleBackColor = true;
			this.btApply.Click += new System.EventHandler(this.btApply_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.numericUpDown1);
			this.groupBox3.Location = new System.Drawing.Point(278, 56);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(193, 100);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Set test amplitude";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(34, 43);
			this.numericUpDown1.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(57, 20);
			this.numericUpDown1.TabIndex = 0;
			this.numericUpDown1.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(97, 45);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(22, 13);
			this.label7.TabIndex = 1;
			this.label7.Text = "mV";
			// 
			// Preferences
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(543, 341);
			this.Controls.Add(this.btApply);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.tabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Preferences";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preferences";
			this.Shown += new System.EventHandler(this.Preferences_Shown);
			this.tabControl.ResumeLayout(false);
			this.tabPageDatabase.ResumeLayout(false);
			this.tabPageDatabase.PerformLayout();
			this.tabPageExport.ResumeLayout(false);
			this.tabPageExport.PerformLayout();
			this.groupBoxExportPattern.ResumeLayout(false);
			this.groupBoxExportPattern.PerformLayout();
			this.groupBoxExportR.ResumeLayout(false);
			this.groupBoxExportR.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabPageRanges.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tabPageMeasurement.ResumeLayout(false);
			this.tabPageMeasurement.PerformLayout();
			this.tabPageImpedanceTestFrequency.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
