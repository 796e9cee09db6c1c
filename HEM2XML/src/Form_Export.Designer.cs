namespace HEM2XML
{
    partial class Form_Export
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Export));
            this.btnExport = new System.Windows.Forms.Button();
            this.cboFgdbList = new System.Windows.Forms.ComboBox();
            this.lblFgdb = new System.Windows.Forms.Label();
            this.statusLabelExport = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStripExport = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBarExport = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkBxInline = new System.Windows.Forms.CheckBox();
            this.txtEndDate = new System.Windows.Forms.TextBox();
            this.lblEndDate = new System.Windows.Forms.Label();
            this.txtStartDate = new System.Windows.Forms.TextBox();
            this.lblStartDate = new System.Windows.Forms.Label();
            this.txtCycleYear = new System.Windows.Forms.TextBox();
            this.lblCycleYear = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtContact = new System.Windows.Forms.TextBox();
            this.lblContact = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.lblKeywords = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtOrganization = new System.Windows.Forms.TextBox();
            this.lblOrganization = new System.Windows.Forms.Label();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnQuery = new System.Windows.Forms.Button();
            this.gBxOperators = new System.Windows.Forms.GroupBox();
            this.btnWC = new System.Windows.Forms.Button();
            this.btnNot = new System.Windows.Forms.Button();
            this.btnParens = new System.Windows.Forms.Button();
            this.btnUS = new System.Windows.Forms.Button();
            this.btnOr = new System.Windows.Forms.Button();
            this.btnLTE = new System.Windows.Forms.Button();
            this.btnLT = new System.Windows.Forms.Button();
            this.btnAnd = new System.Windows.Forms.Button();
            this.btnGTE = new System.Windows.Forms.Button();
            this.btnGT = new System.Windows.Forms.Button();
            this.btnLike = new System.Windows.Forms.Button();
            this.btnNE = new System.Windows.Forms.Button();
            this.btnEqual = new System.Windows.Forms.Button();
            this.lblQuery = new System.Windows.Forms.Label();
            this.txtBxQuery = new System.Windows.Forms.TextBox();
            this.gBxAttributes = new System.Windows.Forms.GroupBox();
            this.lstBxAttributes = new System.Windows.Forms.ListBox();
            this.statusStripExport.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.gBxOperators.SuspendLayout();
            this.gBxAttributes.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.Location = new System.Drawing.Point(71, 389);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 14;
            this.btnExport.Text = "Build XML";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // cboFgdbList
            // 
            this.cboFgdbList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFgdbList.FormattingEnabled = true;
            this.cboFgdbList.Location = new System.Drawing.Point(132, 12);
            this.cboFgdbList.Name = "cboFgdbList";
            this.cboFgdbList.Size = new System.Drawing.Size(185, 21);
            this.cboFgdbList.TabIndex = 15;
            this.cboFgdbList.SelectedIndexChanged += new System.EventHandler(this.cboFgdbList_SelectedIndexChanged);
            // 
            // lblFgdb
            // 
            this.lblFgdb.AutoSize = true;
            this.lblFgdb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFgdb.Location = new System.Drawing.Point(31, 15);
            this.lblFgdb.Name = "lblFgdb";
            this.lblFgdb.Size = new System.Drawing.Size(95, 13);
            this.lblFgdb.TabIndex = 16;
            this.lblFgdb.Text = "Select Dataset:";
            // 
            // statusLabelExport
            // 
            this.statusLabelExport.Name = "statusLabelExport";
            this.statusLabelExport.Size = new System.Drawing.Size(0, 17);
            // 
            // statusStripExport
            // 
            this.statusStripExport.AutoSize = false;
            this.statusStripExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabelExport,
            this.statusLabel});
            this.statusStripExport.Location = new System.Drawing.Point(0, 415);
            this.statusStripExport.Name = "statusStripExport";
            this.statusStripExport.Size = new System.Drawing.Size(350, 22);
            this.statusStripExport.SizingGrip = false;
            this.statusStripExport.TabIndex = 17;
            this.statusStripExport.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = false;
            this.statusLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.statusLabel.Size = new System.Drawing.Size(190, 17);
            this.statusLabel.Text = " ";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBarExport
            // 
            this.progressBarExport.Location = new System.Drawing.Point(197, 418);
            this.progressBarExport.Name = "progressBarExport";
            this.progressBarExport.Size = new System.Drawing.Size(153, 21);
            this.progressBarExport.TabIndex = 18;
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(200, 389);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 41);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(324, 342);
            this.tabControl1.TabIndex = 27;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.txtEmail);
            this.tabPage1.Controls.Add(this.lblEmail);
            this.tabPage1.Controls.Add(this.txtContact);
            this.tabPage1.Controls.Add(this.lblContact);
            this.tabPage1.Controls.Add(this.txtComment);
            this.tabPage1.Controls.Add(this.lblComment);
            this.tabPage1.Controls.Add(this.txtKeywords);
            this.tabPage1.Controls.Add(this.lblKeywords);
            this.tabPage1.Controls.Add(this.txtTitle);
            this.tabPage1.Controls.Add(this.lblTitle);
            this.tabPage1.Controls.Add(this.txtOrganization);
            this.tabPage1.Controls.Add(this.lblOrganization);
            this.tabPage1.Controls.Add(this.txtAuthor);
            this.tabPage1.Controls.Add(this.lblAuthor);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(316, 316);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Header Values";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkBxInline);
            this.groupBox1.Controls.Add(this.txtEndDate);
            this.groupBox1.Controls.Add(this.lblEndDate);
            this.groupBox1.Controls.Add(this.txtStartDate);
            this.groupBox1.Controls.Add(this.lblStartDate);
            this.groupBox1.Controls.Add(this.txtCycleYear);
            this.groupBox1.Controls.Add(this.lblCycleYear);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(294, 111);
            this.groupBox1.TabIndex = 28;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Event Dates";
            // 
            // chkBxInline
            // 
            this.chkBxInline.Checked = true;
            this.chkBxInline.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBxInline.Location = new System.Drawing.Point(17, 34);
            this.chkBxInline.Name = "chkBxInline";
            this.chkBxInline.Size = new System.Drawing.Size(78, 37);
            this.chkBxInline.TabIndex = 33;
            this.chkBxInline.Text = "Use Inline values";
            this.chkBxInline.UseVisualStyleBackColor = true;
            this.chkBxInline.CheckedChanged += new System.EventHandler(this.chkBxInline_CheckedChanged);
            // 
            // txtEndDate
            // 
            this.txtEndDate.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtEndDate.Enabled = false;
            this.txtEndDate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.txtEndDate.Location = new System.Drawing.Point(177, 71);
            this.txtEndDate.Name = "txtEndDate";
            this.txtEndDate.Size = new System.Drawing.Size(101, 20);
            this.txtEndDate.TabIndex = 32;
            this.txtEndDate.Text = "INLINE";
            // 
            // lblEndDate
            // 
            this.lblEndDate.AutoSize = true;
            this.lblEndDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEndDate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblEndDate.Location = new System.Drawing.Point(107, 78);
            this.lblEndDate.Name = "lblEndDate";
            this.lblEndDate.Size = new System.Drawing.Size(64, 13);
            this.lblEndDate.TabIndex = 31;
            this.lblEndDate.Text = "End Date:";
            // 
            // txtStartDate
            // 
            this.txtStartDate.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtStartDate.Enabled = false;
            this.txtStartDate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.txtStartDate.Location = new System.Drawing.Point(177, 45);
            this.txtStartDate.Name = "txtStartDate";
            this.txtStartDate.Size = new System.Drawing.Size(101, 20);
            this.txtStartDate.TabIndex = 30;
            this.txtStartDate.Text = "INLINE";
            // 
            // lblStartDate
            // 
            this.lblStartDate.AutoSize = true;
            this.lblStartDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartDate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblStartDate.Location = new System.Drawing.Point(102, 52);
            this.lblStartDate.Name = "lblStartDate";
            this.lblStartDate.Size = new System.Drawing.Size(69, 13);
            this.lblStartDate.TabIndex = 29;
            this.lblStartDate.Text = "Start Date:";
            // 
            // txtCycleYear
            // 
            this.txtCycleYear.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtCycleYear.Enabled = false;
            this.txtCycleYear.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.txtCycleYear.Location = new System.Drawing.Point(177, 19);
            this.txtCycleYear.Name = "txtCycleYear";
            this.txtCycleYear.Size = new System.Drawing.Size(101, 20);
            this.txtCycleYear.TabIndex = 28;
            this.txtCycleYear.Text = "INLINE";
            // 
            // lblCycleYear
            // 
            this.lblCycleYear.AutoSize = true;
            this.lblCycleYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCycleYear.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCycleYear.Location = new System.Drawing.Point(99, 26);
            this.lblCycleYear.Name = "lblCycleYear";
            this.lblCycleYear.Size = new System.Drawing.Size(72, 13);
            this.lblCycleYear.TabIndex = 27;
            this.lblCycleYear.Text = "Cycle Year:";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(116, 287);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(183, 20);
            this.txtEmail.TabIndex = 27;
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmail.Location = new System.Drawing.Point(22, 294);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(89, 13);
            this.lblEmail.TabIndex = 26;
            this.lblEmail.Text = "Contact Email:";
            // 
            // txtContact
            // 
            this.txtContact.Location = new System.Drawing.Point(116, 261);
            this.txtContact.Name = "txtContact";
            this.txtContact.Size = new System.Drawing.Size(183, 20);
            this.txtContact.TabIndex = 25;
            // 
            // lblContact
            // 
            this.lblContact.AutoSize = true;
            this.lblContact.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblContact.Location = new System.Drawing.Point(29, 268);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new System.Drawing.Size(81, 13);
            this.lblContact.TabIndex = 24;
            this.lblContact.Text = "Contact Info:";
            // 
            // txtComment
            // 
            this.txtComment.Location = new System.Drawing.Point(116, 235);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(183, 20);
            this.txtComment.TabIndex = 23;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComment.Location = new System.Drawing.Point(49, 242);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(62, 13);
            this.lblComment.TabIndex = 22;
            this.lblComment.Text = "Comment:";
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(116, 209);
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(183, 20);
            this.txtKeywords.TabIndex = 21;
            // 
            // lblKeywords
            // 
            this.lblKeywords.AutoSize = true;
            this.lblKeywords.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeywords.Location = new System.Drawing.Point(46, 216);
            this.lblKeywords.Name = "lblKeywords";
            this.lblKeywords.Size = new System.Drawing.Size(65, 13);
            this.lblKeywords.TabIndex = 20;
            this.lblKeywords.Text = "Keywords:";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(116, 183);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(183, 20);
            this.txtTitle.TabIndex = 19;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(14, 190);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(97, 13);
            this.lblTitle.TabIndex = 18;
            this.lblTitle.Text = "Document Title:";
            // 
            // txtOrganization
            // 
            this.txtOrganization.Location = new System.Drawing.Point(116, 153);
            this.txtOrganization.Name = "txtOrganization";
            this.txtOrganization.Size = new System.Drawing.Size(183, 20);
            this.txtOrganization.TabIndex = 17;
            // 
            // lblOrganization
            // 
            this.lblOrganization.AutoSize = true;
            this.lblOrganization.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrganization.Location = new System.Drawing.Point(29, 160);
            this.lblOrganization.Name = "lblOrganization";
            this.lblOrganization.Size = new System.Drawing.Size(82, 13);
            this.lblOrganization.TabIndex = 16;
            this.lblOrganization.Text = "Organization:";
            // 
            // txtAuthor
            // 
            this.txtAuthor.Location = new System.Drawing.Point(116, 127);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Size = new System.Drawing.Size(183, 20);
            this.txtAuthor.TabIndex = 15;
            // 
            // lblAuthor
            // 
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuthor.Location = new System.Drawing.Point(63, 134);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(48, 13);
            this.lblAuthor.TabIndex = 14;
            this.lblAuthor.Text = "Author:";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.btnClear);
            this.tabPage2.Controls.Add(this.btnQuery);
            this.tabPage2.Controls.Add(this.gBxOperators);
            this.tabPage2.Controls.Add(this.lblQuery);
            this.tabPage2.Controls.Add(this.txtBxQuery);
            this.tabPage2.Controls.Add(this.gBxAttributes);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(316, 316);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Filter Attributes";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // btnClear
            // 
            this.btnClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClear.Location = new System.Drawing.Point(166, 285);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 6;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnQuery
            // 
            this.btnQuery.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnQuery.Location = new System.Drawing.Point(85, 285);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 23);
            this.btnQuery.TabIndex = 5;
            this.btnQuery.Text = "Apply";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // gBxOperators
            // 
            this.gBxOperators.Controls.Add(this.btnWC);
            this.gBxOperators.Controls.Add(this.btnNot);
            this.gBxOperators.Controls.Add(this.btnParens);
            this.gBxOperators.Controls.Add(this.btnUS);
            this.gBxOperators.Controls.Add(this.btnOr);
            this.gBxOperators.Controls.Add(this.btnLTE);
            this.gBxOperators.Controls.Add(this.btnLT);
            this.gBxOperators.Controls.Add(this.btnAnd);
            this.gBxOperators.Controls.Add(this.btnGTE);
            this.gBxOperators.Controls.Add(this.btnGT);
            this.gBxOperators.Controls.Add(this.btnLike);
            this.gBxOperators.Controls.Add(this.btnNE);
            this.gBxOperators.Controls.Add(this.btnEqual);
            this.gBxOperators.Location = new System.Drawing.Point(144, 6);
            this.gBxOperators.Name = "gBxOperators";
            this.gBxOperators.Size = new System.Drawing.Size(157, 160);
            this.gBxOperators.TabIndex = 4;
            this.gBxOperators.TabStop = false;
            this.gBxOperators.Text = "Operators";
            // 
            // btnWC
            // 
            this.btnWC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnWC.Location = new System.Drawing.Point(40, 114);
            this.btnWC.Name = "btnWC";
            this.btnWC.Size = new System.Drawing.Size(16, 23);
            this.btnWC.TabIndex = 12;
            this.btnWC.Text = "%";
            this.btnWC.UseVisualStyleBackColor = true;
            this.btnWC.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnNot
            // 
            this.btnNot.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNot.Location = new System.Drawing.Point(102, 114);
            this.btnNot.Name = "btnNot";
            this.btnNot.Size = new System.Drawing.Size(34, 23);
            this.btnNot.TabIndex = 11;
            this.btnNot.Text = "Not";
            this.btnNot.UseVisualStyleBackColor = true;
            this.btnNot.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnParens
            // 
            this.btnParens.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnParens.Location = new System.Drawing.Point(62, 114);
            this.btnParens.Name = "btnParens";
            this.btnParens.Size = new System.Drawing.Size(34, 23);
            this.btnParens.TabIndex = 10;
            this.btnParens.Text = "( )";
            this.btnParens.UseVisualStyleBackColor = true;
            this.btnParens.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnUS
            // 
            this.btnUS.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUS.Location = new System.Drawing.Point(22, 114);
            this.btnUS.Name = "btnUS";
            this.btnUS.Size = new System.Drawing.Size(16, 23);
            this.btnUS.TabIndex = 9;
            this.btnUS.Text = "-";
            this.btnUS.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnUS.UseVisualStyleBackColor = true;
            this.btnUS.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnOr
            // 
            this.btnOr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOr.Location = new System.Drawing.Point(102, 85);
            this.btnOr.Name = "btnOr";
            this.btnOr.Size = new System.Drawing.Size(34, 23);
            this.btnOr.TabIndex = 8;
            this.btnOr.Text = "Or";
            this.btnOr.UseVisualStyleBackColor = true;
            this.btnOr.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnLTE
            // 
            this.btnLTE.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLTE.Location = new System.Drawing.Point(62, 85);
            this.btnLTE.Name = "btnLTE";
            this.btnLTE.Size = new System.Drawing.Size(34, 23);
            this.btnLTE.TabIndex = 7;
            this.btnLTE.Text = "<=";
            this.btnLTE.UseVisualStyleBackColor = true;
            this.btnLTE.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnLT
            // 
            this.btnLT.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLT.Location = new System.Drawing.Point(22, 85);
            this.btnLT.Name = "btnLT";
            this.btnLT.Size = new System.Drawing.Size(34, 23);
            this.btnLT.TabIndex = 6;
            this.btnLT.Text = "<";
            this.btnLT.UseVisualStyleBackColor = true;
            this.btnLT.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnAnd
            // 
            this.btnAnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAnd.Location = new System.Drawing.Point(102, 56);
            this.btnAnd.Name = "btnAnd";
            this.btnAnd.Size = new System.Drawing.Size(34, 23);
            this.btnAnd.TabIndex = 5;
            this.btnAnd.Text = "And";
            this.btnAnd.UseVisualStyleBackColor = true;
            this.btnAnd.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnGTE
            // 
            this.btnGTE.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGTE.Location = new System.Drawing.Point(62, 56);
            this.btnGTE.Name = "btnGTE";
            this.btnGTE.Size = new System.Drawing.Size(34, 23);
            this.btnGTE.TabIndex = 4;
            this.btnGTE.Text = ">=";
            this.btnGTE.UseVisualStyleBackColor = true;
            this.btnGTE.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnGT
            // 
            this.btnGT.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGT.Location = new System.Drawing.Point(22, 56);
            this.btnGT.Name = "btnGT";
            this.btnGT.Size = new System.Drawing.Size(34, 23);
            this.btnGT.TabIndex = 3;
            this.btnGT.Text = ">";
            this.btnGT.UseVisualStyleBackColor = true;
            this.btnGT.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnLike
            // 
            this.btnLike.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLike.Location = new System.Drawing.Point(102, 27);
            this.btnLike.Name = "btnLike";
            this.btnLike.Size = new System.Drawing.Size(34, 23);
            this.btnLike.TabIndex = 2;
            this.btnLike.Text = "Like";
            this.btnLike.UseVisualStyleBackColor = true;
            this.btnLike.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnNE
            // 
            this.btnNE.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNE.Location = new System.Drawing.Point(62, 27);
            this.btnNE.Name = "btnNE";
            this.btnNE.Size = new System.Drawing.Size(34, 23);
            this.btnNE.TabIndex = 1;
            this.btnNE.Text = "< >";
            this.btnNE.UseVisualStyleBackColor = true;
            this.btnNE.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // btnEqual
            // 
            this.btnEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEqual.Location = new System.Drawing.Point(22, 27);
            this.btnEqual.Name = "btnEqual";
            this.btnEqual.Size = new System.Drawing.Size(34, 23);
            this.btnEqual.TabIndex = 0;
            this.btnEqual.Text = "=";
            this.btnEqual.UseVisualStyleBackColor = true;
            this.btnEqual.Click += new System.EventHandler(this.operatorBtns_Click);
            // 
            // lblQuery
            // 
            this.lblQuery.AutoSize = true;
            this.lblQuery.Location = new System.Drawing.Point(15, 181);
            this.lblQuery.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new System.Drawing.Size(234, 13);
            this.lblQuery.TabIndex = 3;
            this.lblQuery.Text = "SELECT * FROM FEATURE LAYERS WHERE:";
            // 
            // txtBxQuery
            // 
            this.txtBxQuery.Location = new System.Drawing.Point(18, 221);
            this.txtBxQuery.Multiline = true;
            this.txtBxQuery.Name = "txtBxQuery";
            this.txtBxQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBxQuery.Size = new System.Drawing.Size(283, 58);
            this.txtBxQuery.TabIndex = 2;
            // 
            // gBxAttributes
            // 
            this.gBxAttributes.Controls.Add(this.lstBxAttributes);
            this.gBxAttributes.Location = new System.Drawing.Point(18, 6);
            this.gBxAttributes.Name = "gBxAttributes";
            this.gBxAttributes.Size = new System.Drawing.Size(118, 160);
            this.gBxAttributes.TabIndex = 1;
            this.gBxAttributes.TabStop = false;
            this.gBxAttributes.Text = "Attributes";
            // 
            // lstBxAttributes
            // 
            this.lstBxAttributes.FormattingEnabled = true;
            this.lstBxAttributes.Items.AddRange(new object[] {
            "Cycle_Year",
            "End_Date",
            "EventDate",
            "EventType",
            "ReachSMDate",
            "Source_DataDesc",
            "Source_FeatureID",
            "Source_Originator",
            "Start_Date"});
            this.lstBxAttributes.Location = new System.Drawing.Point(12, 19);
            this.lstBxAttributes.Name = "lstBxAttributes";
            this.lstBxAttributes.Size = new System.Drawing.Size(100, 134);
            this.lstBxAttributes.Sorted = true;
            this.lstBxAttributes.TabIndex = 0;
            this.lstBxAttributes.DoubleClick += new System.EventHandler(this.lstBxAttributes_DoubleClick);
            // 
            // Form_Export
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 437);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progressBarExport);
            this.Controls.Add(this.statusStripExport);
            this.Controls.Add(this.lblFgdb);
            this.Controls.Add(this.cboFgdbList);
            this.Controls.Add(this.btnExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form_Export";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export events to NHDEvent XML";
            this.statusStripExport.ResumeLayout(false);
            this.statusStripExport.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.gBxOperators.ResumeLayout(false);
            this.gBxAttributes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.ComboBox cboFgdbList;
        private System.Windows.Forms.Label lblFgdb;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelExport;
        private System.Windows.Forms.StatusStrip statusStripExport;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ProgressBar progressBarExport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtContact;
        private System.Windows.Forms.Label lblContact;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtKeywords;
        private System.Windows.Forms.Label lblKeywords;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtOrganization;
        private System.Windows.Forms.Label lblOrganization;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkBxInline;
        private System.Windows.Forms.TextBox txtEndDate;
        private System.Windows.Forms.Label lblEndDate;
        private System.Windows.Forms.TextBox txtStartDate;
        private System.Windows.Forms.Label lblStartDate;
        private System.Windows.Forms.TextBox txtCycleYear;
        private System.Windows.Forms.Label lblCycleYear;
        private System.Windows.Forms.GroupBox gBxAttributes;
        private System.Windows.Forms.ListBox lstBxAttributes;
        private System.Windows.Forms.TextBox txtBxQuery;
        private System.Windows.Forms.Label lblQuery;
        private System.Windows.Forms.GroupBox gBxOperators;
        private System.Windows.Forms.Button btnAnd;
        private System.Windows.Forms.Button btnGTE;
        private System.Windows.Forms.Button btnGT;
        private System.Windows.Forms.Button btnLike;
        private System.Windows.Forms.Button btnNE;
        private System.Windows.Forms.Button btnEqual;
        private System.Windows.Forms.Button btnNot;
        private System.Windows.Forms.Button btnParens;
        private System.Windows.Forms.Button btnUS;
        private System.Windows.Forms.Button btnOr;
        private System.Windows.Forms.Button btnLTE;
        private System.Windows.Forms.Button btnLT;
        private System.Windows.Forms.Button btnWC;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.Button btnClear;
    }
}
