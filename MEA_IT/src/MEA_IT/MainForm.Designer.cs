namespace MEA_IT
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the components held by the form.
		/// </summary>
		/// <param name="disposing">true to release managed resources as well.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.btPreferences = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lbSerialNumber = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btInfo = new System.Windows.Forms.Button();
            this.btMeasure = new System.Windows.Forms.Button();
            this.lvSortedResults = new System.Windows.Forms.ListView();
            this.chChannelId = new System.Windows.Forms.ColumnHeader();
            this.chElectrode = new System.Windows.Forms.ColumnHeader();
            this.chImpedance = new System.Windows.Forms.ColumnHeader();
            this.chPhaseShift = new System.Windows.Forms.ColumnHeader();
            this.chR = new System.Windows.Forms.ColumnHeader();
            this.chC = new System.Windows.Forms.ColumnHeader();
            this.ilSorted = new System.Windows.Forms.ImageList(this.components);
            this.panelMEA = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.tbMea_ID = new System.Windows.Forms.TextBox();
            this.tbLayout = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btLoad = new System.Windows.Forms.Button();
            this.tbFirstUsage = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.panelMEAUnits = new System.Windows.Forms.Panel();
            this.rbNone = new System.Windows.Forms.RadioButton();
            this.rbFirst = new System.Windows.Forms.RadioButton();
            this.rbLast = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lbCurrentMeasurementDate = new System.Windows.Forms.Label();
            this.rbOutliers = new System.Windows.Forms.RadioButton();
            this.rbAbsValues = new System.Windows.Forms.RadioButton();
            this.cbCompare = new System.Windows.Forms.ComboBox();
            this.lbCompareTo = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.panel4 = new System.Windows.Forms.Panel();
            this.colorFlow = new ColorFlow();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tbSampleDate = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tbLvComment = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.comboBox2);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.btPreferences);
            this.panel1.Controls.Add(this.btHelp);
            this.panel1.Controls.Add(this.lbSerialNumber);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btInfo);
            this.panel1.Location = new System.Drawing.Point(8, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(820, 33);
            this.panel1.TabIndex = 0;
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(240, 5);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(121, 21);
            this.comboBox2.TabIndex = 11;
            this.comboBox2.Visible = false;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(435, 5);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 10;
            this.comboBox1.Visible = false;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(370, 9);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(59, 13);
            this.label11.TabIndex = 9;
            this.label11.Text = "Headstage";
            this.label11.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(205, 8);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(29, 13);
            this.label10.TabIndex = 8;
            this.label10.Text = "SCU";
            this.label10.Visible = false;
            // 
            // btPreferences
            // 
            this.btPreferences.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btPreferences.Location = new System.Drawing.Point(567, 3);
            this.btPreferences.Name = "btPreferences";
            this.btPreferences.Size = new System.Drawing.Size(86, 23);
            this.btPreferences.TabIndex = 7;
            this.btPreferences.Text = "Preferences...";
            this.btPreferences.UseVisualStyleBackColor = true;
            this.btPreferences.Click += new System.EventHandler(this.btPreferences_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btHelp.Location = new System.Drawing.Point(659, 3);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 5;
            this.btHelp.Text = "Help...";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // lbSerialNumber
            // 
            this.lbSerialNumber.AutoSize = true;
            this.lbSerialNumber.Location = new System.Drawing.Point(63, 8);
            this.lbSerialNumber.Name = "lbSerialNumber";
            this.lbSerialNumber.Size = new System.Drawing.Size(78, 13);
            this.lbSerialNumber.TabIndex = 1;
            this.lbSerialNumber.Text = "No Connection";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "MEA-IT:";
            // 
            // btInfo
            // 
            this.btInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btInfo.Location = new System.Drawing.Point(740, 3);
            this.btInfo.Name = "btInfo";
            this.btInfo.Size = new System.Drawing.Size(75, 23);
            this.btInfo.TabIndex = 6;
            this.btInfo.Text = "Info...";
            this.btInfo.UseVisualStyleBackColor = true;
            this.btInfo.Click += new System.EventHandler(this.btInfo_Click);
            // 
            // btMeasure
            // 
            this.btMeasure.Location = new System.Drawing.Point(84, 4);
            this.btMeasure.Name = "btMeasure";
            this.btMeasure.Size = new System.Drawing.Size(75, 23);
            this.btMeasure.TabIndex = 0;
            this.btMeasure.Text = "Measure...";
            this.btMeasure.UseVisualStyleBackColor = true;
            this.btMeasure.Click += new System.EventHandler(this.btMeasure_Click);
            // 
            // lvSortedResults
            // 
            this.lvSortedResults.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvSortedResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSortedResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvSortedResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chChannelId,
            this.chElectrode,
            this.chImpedance,
            this.chPhaseShift,
            this.chR,
            this.chC});
            this.lvSortedResults.FullRowSelect = true;
            this.lvSortedResults.HideSelection = false;
            this.lvSortedResults.HoverSelection = true;
            this.lvSortedResults.LabelWrap = false;
            this.lvSortedResults.Location = new System.Drawing.Point(464, 148);
            this.lvSortedResults.Name = "lvSortedResults";
            this.lvSortedResults.ShowItemToolTips = true;
            this.lvSortedResults.Size = new System.Drawing.Size(364, 243);
            this.lvSortedResults.SmallImageList = this.ilSorted;
            this.lvSortedResults.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.lvSortedResults.TabIndex = 2;
            this.lvSortedResults.UseCompatibleStateImageBehavior = false;
            this.lvSortedResults.View = System.Windows.Forms.View.Details;
            this.lvSortedResults.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvSortedResults_ColumnClick);
            // 
            // chChannelId
            // 
            this.chChannelId.Text = "ID";
            this.chChannelId.Width = 30;
            // 
            // chElectrode
            // 
            this.chElectrode.Text = "Electrode";
            // 
            // chImpedance
            // 
            this.chImpedance.Text = "Impedance";
            this.chImpedance.Width = 70;
            // 
            // chPhaseShift
            // 
            this.chPhaseShift.Text = "Phase Shift";
            // 
            // chR
            // 
            this.chR.Text = "R";
            // 
            // chC
            // 
            this.chC.Text = "C";
            // 
            // ilSorted
            // 
            this.ilSorted.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSorted.ImageStream")));
            this.ilSorted.TransparentColor = System.Drawing.Color.Transparent;
            this.ilSorted.Images.SetKeyName(0, "downSort.png");
            this.ilSorted.Images.SetKeyName(1, "UpSort.png");
            // 
            // panelMEA
            // 
            this.panelMEA.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMEA.ContextMenuStrip = this.contextMenuStrip1;
            this.panelMEA.Location = new System.Drawing.Point(8, 106);
            this.panelMEA.Name = "panelMEA";
            this.panelMEA.Size = new System.Drawing.Size(450, 450);
            this.panelMEA.TabIndex = 1;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(159, 70);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(158, 22);
            this.toolStripMenuItem1.Text = "toggle selection";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(158, 22);
            this.toolStripMenuItem2.Text = "deselect all";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(158, 22);
            this.toolStripMenuItem3.Text = "deselect none";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // tbMea_ID
            // 
            this.tbMea_ID.Location = new System.Drawing.Point(3, 19);
            this.tbMea_ID.Name = "tbMea_ID";
            this.tbMea_ID.ReadOnly = true;
            this.tbMea_ID.Size = new System.Drawing.Size(126, 20);
            this.tbMea_ID.TabIndex = 7;
            // 
            // tbLayout
            // 
            this.tbLayout.Location = new System.Drawing.Point(135, 19);
            this.tbLayout.Name = "tbLayout";
            this.tbLayout.ReadOnly = true;
            this.tbLayout.Size = new System.Drawing.Size(148, 20);
            this.tbLayout.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "MEA-ID";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(132, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Layout";
            // 
            // tbComment
            // 
            this.tbComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbComment.Location = new System.Drawing.Point(416, 19);
            this.tbComment.Name = "tbComment";
            this.tbComment.Size = new System.Drawing.Size(395, 20);
            this.tbComment.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(413, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Comment";
            // 
            // btCancel
            // 
            this.btCancel.Enabled = false;
            this.btCancel.Location = new System.Drawing.Point(165, 4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btSave
            // 
            this.btSave.Enabled = false;
            this.btSave.Location = new System.Drawing.Point(246, 4);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 23);
            this.btSave.TabIndex = 2;
            this.btSave.Text = "Save";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btExport
            // 
            this.btExport.Enabled = false;
            this.btExport.Location = new System.Drawing.Point(327, 4);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(75, 23);
            this.btExport.TabIndex = 3;
            this.btExport.Text = "Export...";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.btLoad);
            this.panel3.Controls.Add(this.btMeasure);
            this.panel3.Controls.Add(this.btCancel);
            this.panel3.Controls.Add(this.btSave);
            this.panel3.Controls.Add(this.btExport);
            this.panel3.Location = new System.Drawing.Point(8, 562);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(411, 32);
            this.panel3.TabIndex = 3;
            // 
            // btLoad
            // 
            this.btLoad.Location = new System.Drawing.Point(3, 4);
            this.btLoad.Name = "btLoad";
            this.btLoad.Size = new System.Drawing.Size(75, 23);
            this.btLoad.TabIndex = 4;
            this.btLoad.Text = "Load...";
            this.btLoad.UseVisualStyleBackColor = true;
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            // 
            // tbFirstUsage
            // 
            this.tbFirstUsage.Location = new System.Drawing.Point(289, 19);
            this.tbFirstUsage.Name = "tbFirstUsage";
            this.tbFirstUsage.ReadOnly = true;
            this.tbFirstUsage.Size = new System.Drawing.Size(121, 20);
            this.tbFirstUsage.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(286, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(118, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Time of Initial Operation";
            // 
            // panelMEAUnits
            // 
            this.panelMEAUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMEAUnits.Location = new System.Drawing.Point(464, 451);
            this.panelMEAUnits.Name = "panelMEAUnits";
            this.panelMEAUnits.Size = new System.Drawing.Size(105, 105);
            this.panelMEAUnits.TabIndex = 4;
            // 
            // rbNone
            // 
            this.rbNone.AutoSize = true;
            this.rbNone.Checked = true;
            this.rbNone.Location = new System.Drawing.Point(6, 37);
            this.rbNone.Name = "rbNone";
            this.rbNone.Size = new System.Drawing.Size(49, 17);
            this.rbNone.TabIndex = 1;
            this.rbNone.TabStop = true;
            this.rbNone.Text = "none";
            this.rbNone.UseVisualStyleBackColor = true;
            this.rbNone.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // rbFirst
            // 
            this.rbFirst.AutoSize = true;
            this.rbFirst.Location = new System.Drawing.Point(119, 37);
            this.rbFirst.Name = "rbFirst";
            this.rbFirst.Size = new System.Drawing.Size(104, 17);
            this.rbFirst.TabIndex = 2;
            this.rbFirst.Text = "first (00.00.2008)";
            this.rbFirst.UseVisualStyleBackColor = true;
            this.rbFirst.Visible = false;
            this.rbFirst.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // rbLast
            // 
            this.rbLast.AutoSize = true;
            this.rbLast.Location = new System.Drawing.Point(119, 58);
            this.rbLast.Name = "rbLast";
            this.rbLast.Size = new System.Drawing.Size(104, 17);
            this.rbLast.TabIndex = 3;
            this.rbLast.Text = "last (00.00.2008)";
            this.rbLast.UseVisualStyleBackColor = true;
            this.rbLast.Visible = false;
            this.rbLast.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.lbCurrentMeasurementDate);
            this.panel2.Controls.Add(this.rbOutliers);
            this.panel2.Controls.Add(this.rbAbsValues);
            this.panel2.Controls.Add(this.cbCompare);
            this.panel2.Controls.Add(this.rbLast);
            this.panel2.Controls.Add(this.lbCompareTo);
            this.panel2.Controls.Add(this.rbFirst);
            this.panel2.Controls.Add(this.rbNone);
            this.panel2.Location = new System.Drawing.Point(575, 451);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(253, 105);
            this.panel2.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 21);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(60, 13);
            this.label7.TabIndex = 9;
            this.label7.Text = "Evaluation:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 2);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Measurement Date:";
            // 
            // lbCurrentMeasurementDate
            // 
            this.lbCurrentMeasurementDate.AutoSize = true;
            this.lbCurrentMeasurementDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCurrentMeasurementDate.Location = new System.Drawing.Point(116, 2);
            this.lbCurrentMeasurementDate.Name = "lbCurrentMeasurementDate";
            this.lbCurrentMeasurementDate.Size = new System.Drawing.Size(41, 13);
            this.lbCurrentMeasurementDate.TabIndex = 7;
            this.lbCurrentMeasurementDate.Text = "label5";
            // 
            // rbOutliers
            // 
            this.rbOutliers.AutoSize = true;
            this.rbOutliers.Location = new System.Drawing.Point(6, 79);
            this.rbOutliers.Name = "rbOutliers";
            this.rbOutliers.Size = new System.Drawing.Size(90, 17);
            this.rbOutliers.TabIndex = 6;
            this.rbOutliers.Text = "Show Outliers";
            this.rbOutliers.UseVisualStyleBackColor = true;
            this.rbOutliers.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // rbAbsValues
            // 
            this.rbAbsValues.AutoSize = true;
            this.rbAbsValues.Location = new System.Drawing.Point(6, 58);
            this.rbAbsValues.Name = "rbAbsValues";
            this.rbAbsValues.Size = new System.Drawing.Size(110, 17);
            this.rbAbsValues.TabIndex = 5;
            this.rbAbsValues.Text = "Reference Values";
            this.rbAbsValues.UseVisualStyleBackColor = true;
            this.rbAbsValues.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // cbCompare
            // 
            this.cbCompare.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompare.FormattingEnabled = true;
            this.cbCompare.Location = new System.Drawing.Point(119, 79);
            this.cbCompare.Name = "cbCompare";
            this.cbCompare.Size = new System.Drawing.Size(121, 21);
            this.cbCompare.TabIndex = 4;
            this.cbCompare.Visible = false;
            this.cbCompare.SelectedIndexChanged += new System.EventHandler(this.cbCompare_SelectedIndexChanged);
            // 
            // lbCompareTo
            // 
            this.lbCompareTo.AutoSize = true;
            this.lbCompareTo.Location = new System.Drawing.Point(116, 21);
            this.lbCompareTo.Name = "lbCompareTo";
            this.lbCompareTo.Size = new System.Drawing.Size(64, 13);
            this.lbCompareTo.TabIndex = 0;
            this.lbCompareTo.Text = "Compare to:";
            // 
            // panel5
            // 
            this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.tbFirstUsage);
            this.panel5.Controls.Add(this.tbMea_ID);
            this.panel5.Controls.Add(this.label4);
            this.panel5.Controls.Add(this.label6);
            this.panel5.Controls.Add(this.label2);
            this.panel5.Controls.Add(this.tbComment);
            this.panel5.Controls.Add(this.tbLayout);
            this.panel5.Controls.Add(this.label3);
            this.panel5.Location = new System.Drawing.Point(8, 51);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(820, 49);
            this.panel5.TabIndex = 7;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 601);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(834, 22);
            this.statusStrip.TabIndex = 8;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.AutoSize = false;
            this.toolStripStatusLabel.Margin = new System.Windows.Forms.Padding(7, 3, 0, 2);
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(400, 17);
            this.toolStripStatusLabel.Text = "toolStripStatusLabel";
            this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(400, 16);
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.colorFlow);
            this.panel4.Location = new System.Drawing.Point(464, 397);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(364, 48);
            this.panel4.TabIndex = 10;
            // 
            // colorFlow
            // 
            this.colorFlow.GoodColor = System.Drawing.Color.Lime;
            this.colorFlow.HighBadColor = System.Drawing.Color.Red;
            this.colorFlow.Location = new System.Drawing.Point(3, 3);
            this.colorFlow.LowBadColor = System.Drawing.Color.Red;
            this.colorFlow.Name = "colorFlow";
            this.colorFlow.Size = new System.Drawing.Size(356, 42);
            this.colorFlow.TabIndex = 0;
            this.colorFlow.ValuesChanged += new System.EventHandler(this.colorFlow_ValuesChanged);
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel6.Controls.Add(this.tbSampleDate);
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.label8);
            this.panel6.Controls.Add(this.tbLvComment);
            this.panel6.Location = new System.Drawing.Point(464, 106);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(364, 40);
            this.panel6.TabIndex = 18;
            //
            // tbSampleDate
            // 
            this.tbSampleDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSampleDate.Location = new System.Drawing.Point(0, 16);
            this.tbSampleDate.Name = "tbSampleDate";
            this.tbSampleDate.ReadOnly = true;
            this.tbSampleDate.Size = new System.Drawing.Size(128, 20);
            this.tbSampleDate.TabIndex = 21;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "Sample date";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(131, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(51, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "Comment";
            // 
            // tbLvComment
            // 
            this.tbLvComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLvComment.Location = new System.Drawing.Point(134, 16);
            this.tbLvComment.Name = "tbLvComment";
            this.tbLvComment.ReadOnly = true;
            this.tbLvComment.Size = new System.Drawing.Size(230, 20);
            this.tbLvComment.TabIndex = 19;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 623);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panelMEAUnits);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panelMEA);
            this.Controls.Add(this.lvSortedResults);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(842, 650);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MEA-IT";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbSerialNumber;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btInfo;
		private System.Windows.Forms.Button btMeasure;
		private System.Windows.Forms.ListView lvSortedResults;
		private System.Windows.Forms.Panel panelMEA;
		private System.Windows.Forms.TextBox tbMea_ID;
		private System.Windows.Forms.TextBox tbLayout;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbComment;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btSave;
		private System.Windows.Forms.Button btExport;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel panelMEAUnits;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.TextBox tbFirstUsage;
		private System.Windows.Forms.RadioButton rbLast;
		private System.Windows.Forms.RadioButton rbFirst;
		private System.Windows.Forms.RadioButton rbNone;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lbCompareTo;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.ComboBox cbCompare;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
		private System.Windows.Forms.Button btPreferences;
		private System.Windows.Forms.RadioButton rbOutliers;
		private System.Windows.Forms.RadioButton rbAbsValues;
		private System.Windows.Forms.ColumnHeader chChannelId;
		private System.Windows.Forms.ColumnHeader chElectrode;
		private System.Windows.Forms.ColumnHeader chImpedance;
		private System.Windows.Forms.ImageList ilSorted;
		private System.Windows.Forms.Panel panel4;
		private ColorFlow colorFlow;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ColumnHeader chPhaseShift;
		private System.Windows.Forms.ColumnHeader chR;
		private System.Windows.Forms.ColumnHeader chC;
		private System.Windows.Forms.Label lbCurrentMeasurementDate;
		private System.Windows.Forms.Button btLoad;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.TextBox tbSampleDate;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox tbLvComment;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.ComboBox comboBox1;


	}
}
