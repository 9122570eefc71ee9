/*
 * A modal dialog for editing one report parameter: its type, its prompt, an optional list of
 * allowed values and an optional default value. Allowed values are either typed into a label/value
 * grid backed by ParamValues, or come from a SQL query whose result columns fill the value and
 * label combo boxes; the default is likewise a typed value or a query column. One constructor
 * starts from just a parameter name, the other loads a stored DataRow. Leaving either SQL box
 * fetches column names through frmMain.GetParameters and SQLReport.GetFields, using the stored
 * connection settings. Results are left in the public controls, ParamValues and bOK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace SQLRepServ
{
	public class frmParameters : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox txtParamName;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.ComboBox cmbParamType;
		public System.Windows.Forms.TextBox txtParamPrompt;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.RadioButton rbValQuery;
		public System.Windows.Forms.RadioButton rbValNonQuery;
		public System.Windows.Forms.RadioButton rbValNone;
		private System.Windows.Forms.Panel pnlValQuery;
		private System.Windows.Forms.Panel pnlValNonQuery;
		private System.Windows.Forms.DataGrid dgValuesNonQuery;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel pnlValNone;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.RadioButton rbDefQuery;
		public System.Windows.Forms.RadioButton rbDefNonQuery;
		public System.Windows.Forms.RadioButton rbDefNone;
		private System.Windows.Forms.Panel pnlDefNonQuery;
		private System.Windows.Forms.Panel pnlDefNone;
		private System.Windows.Forms.Panel pnlDefQuery;
		public System.Windows.Forms.TextBox txtDefNonQueryValue;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Data.DataView oDataView;
		/// <summary>
		/// Holds two string columns, ParamLabel and ParamValue; the table name "ParamValue" matches
		/// dataGridTableStyle1's MappingName, which is what lets the grid's column style apply.
		/// </summary>
		public System.Data.DataTable ParamValues = null;
		public System.Windows.Forms.ComboBox cmbValQueryLabelField;
		public System.Windows.Forms.ComboBox cmbValQueryValueField;
		public System.Windows.Forms.ComboBox cmbDefQueryValueField;
		public System.Windows.Forms.TextBox txtParamSQL;
		private System.Windows.Forms.Panel pnlParamSQL;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel pnlDefParamSQL;
		public System.Windows.Forms.TextBox txtDefParamSQL;
		private System.Windows.Forms.Label label7;
		/// <summary>
		/// Set on the first Activated event so the prompt box gets focus only once.
		/// </summary>
		private bool bActivated = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Connection settings kept only to pass to SQLReport.GetFields when a SQL box loses focus.
		/// </summary>
		private string _Server = "";
		private string _Database = "";
		private string _SQLUser = "";
		private string _SQLPassword = "";
		/// <summary>
		/// Column lists from the last value and default queries; each is reset to null whenever its
		/// SQL box is left.
		/// </summary>
		private DataTable dtParam = null;
		private DataTable dtDefParam = null;
		/// <summary>
		/// True only after OK with a non-blank prompt; Cancel sets it false.
		/// </summary>
		public bool bOK = false;

		public frmParameters(string param, string Server, string Database, string SQLUser, string SQLPassword)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ParamValues = new DataTable("ParamValue");
			DataColumn col = new DataColumn("ParamLabel");
			ParamValues.Columns.Add(col);
			col = new DataColumn("ParamValue");
			ParamValues.Columns.Add(col);
			// The grid is bound to this view, so rows edited in the grid land in ParamValues.
			oDataView = new DataView(ParamValues);
			dgValuesNonQuery.DataSource = oDataView;

			_Server = Server;
			_Database = Database;
			_SQLUser = SQLUser;
			_SQLPassword = SQLPassword;

			this.txtParamName.Text = param;
			this.Cursor = Cursors.WaitCursor;
			cmbValQueryValueField.Items.Clear();
			cmbValQueryLabelField.Items.Clear();
			cmbDefQueryValueField.Items.Clear();
			this.Cursor = Cursors.Default;
		}
		public frmParameters(DataRow drow, string Server, string Database, string SQLUser, string SQLPassword)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Cursor = Cursors.WaitCursor;
			cmbValQueryValueField.Items.Clear();
			cmbValQueryLabelField.Items.Clear();
			cmbDefQueryValueField.Items.Clear();

			ParamValues = new DataTable("ParamValue");
			DataColumn col = new DataColumn("ParamLabel");
			ParamValues.Columns.Add(col);
			col = new DataColumn("ParamValue");
			ParamValues.Columns.Add(col);
			oDataView = new DataView(ParamValues);

			this.txtParamName.Text = drow["ParamName"].ToString();
			this.cmbParamType.Text = drow["ParamType"].ToString();
			this.txtParamPrompt.Text = drow["ParamPrompt"].ToString();
			// Code "1" selects the typed list and "2" the query; any other value leaves the
			// designer default, None, checked.
			switch (drow["ValueType"].ToString())
			{
				case "1":
					string[] sepValues = {","};
					int i;
					// The row count comes from the comma-split values, and labels are split the
					// same way and indexed by i. For example, values "1,2,3" with labels "A,B,C"
					// give rows (A,1), (B,2), (C,3). If there are fewer labels than values, an
					// IndexOutOfRangeException is thrown. An empty value string still yields one
					// row of empty strings.
					for (i=0; i<drow["ValueNonQueryValues"].ToString().Split(sepValues, StringSplitOptions.None).Length; i++)
					{
						DataRow row1 = ParamValues.NewRow();
						row1["ParamLabel"] = drow["ValueNonQueryLabels"].ToString().Split(sepValues, StringSplitOptions.None)[i];
						row1["ParamValue"] = drow["ValueNonQueryValues"].ToString().Split(sepValues, StringSplitOptions.None)[i];
						ParamValues.Rows.Add(row1);
					}
					// Checking the radio button raises its CheckedChanged handler, which shows the
					// grid panel.
					this.rbValNonQuery.Checked = true;
					break;
				case "2":
					this.txtParamSQL.Text = drow["ValueQuery"].ToString();
					// These only set the combo text; the item lists stay empty until the SQL box
					// is left, and leaving it clears this text.
					this.cmbValQueryValueField.Text = drow["ValueQueryValueFields"].ToString();
					this.cmbValQueryLabelField.Text = drow["ValueQueryLabelFields"].ToString();
					this.rbValQuery.Checked = true;
					break;
			}
			switch (drow["DefType"].ToString())
			{
				case "1":
					this.txtDefNonQueryValue.Text = drow["DefNonQueryValue"].ToString();
					this.rbDefNonQuery.Checked = true;
					break;
				case "2":
					this.txtDefParamSQL.Text = drow["DefQuery"].ToString();
					this.cmbDefQueryValueField.Text = drow["DefQueryValueField"].ToString();
					this.rbDefQuery.Checked = true;
					break;
			}
			// Bound here, after the saved rows have been added to ParamValues.
			dgValuesNonQuery.DataSource = oDataView;

			_Server = Server;
			_Database = Database;
			_SQLUser = SQLUser;
			_SQLPassword = SQLPassword;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtParamName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbParamType = new System.Windows.Forms.ComboBox();
			this.txtParamPrompt = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbValQuery = new System.Windows.Forms.RadioButton();
			this.rbValNonQuery = new System.Windows.Forms.RadioButton();
			this.rbValNone = new System.Windows.Forms.RadioButton();
			this.pnlValNonQuery = new System.Windows.Forms.Panel();
			this.dgValuesNonQuery = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.pnlParamSQL = new System.Windows.Forms.Panel();
			this.txtParamSQL = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pnlValNone = new System.Windows.Forms.Panel();
			this.pnlValQuery = new System.Windows.Forms.Panel();
			this.cmbValQueryLabelField = new System.Windows.Forms.ComboBox();
			this.cmbValQueryValueField = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbDefQuery = new System.Windows.Forms.RadioButton();
			this.rbDefNonQuery = new System.Windows.Forms.RadioButton();
			this.rbDefNone = new System.Windows.Forms.RadioButton();
			this.pnlDefNone = new System.Windows.Forms.Panel();
			this.pnlDefQuery = new System.Windows.Forms.Panel();
			this.cmbDefQueryValueField = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.pnlDefNonQuery = new System.Windows.Forms.Panel();
			this.txtDefNonQueryValue = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.pnlDefParamSQL = new System.Windows.Forms.Panel();
			this.txtDefParamSQL = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.pnlValNonQuery.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgValuesNonQuery)).BeginInit();
			this.pnlParamSQL.SuspendLayout();
			this.pnlValQuery.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.pnlDefQuery.SuspendLayout();
			this.pnlDefNonQuery.SuspendLayout();
			this.pnlDefParamSQL.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(28, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name";
			// 
			// txtParamName
			// 
			this.txtParamName.Location = new System.Drawing.Point(80, 16);
			this.txtParamName.Name = "txtParamName";
			this.txtParamName.ReadOnly = true;
			this.txtParamName.Size = new System.Drawing.Size(116, 20);
			this.txtParamName.TabIndex = 1;
			this.txtParamName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(28, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Type";
			// 
			// cmbParamType
			// 
			this.cmbParamType.Items.AddRange(new object[] {
															  "Boolean",
															  "DateTime",
															  "Integer",
															  "Float",
															  "String"});
			this.cmbParamType.Location = new System.Drawing.Point(80, 40);
			this.cmbParamType.Name = "cmbParamType";
			this.cmbParamType.Size = new System.Drawing.Size(116, 21);
			this.cmbParamType.TabIndex = 3;
			this.cmbParamType.Text = "String";
			// 
			// txtParamPrompt
			// 
			this.txtParamPrompt.Location = new System.Drawing.Point(80, 64);
			this.txtParamPrompt.Name = "txtParamPrompt";
			this.txtParamPrompt.Size = new System.Drawing.Size(116, 20);
			this.txtParamPrompt.TabIndex = 5;
			this.txtParamPrompt.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(28, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Prompt";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbValQuery);
			this.groupBox1.Controls.Add(this.rbValNonQuery);
			this.groupBox1.Controls.Add(this.rbValNone);
			this.groupBox1.Controls.Add(this.pnlValNonQuery);
			this.groupBox1.Controls.Add(this.pnlParamSQL);
			this.groupBox1.Controls.Add(this.pnlValNone);
			this.groupBox1.Controls.Add(this.pnlValQuery);
			this.groupBox1.Location = new System.Drawing.Point(28, 100);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 228);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Available Values";
			// 
			// rbValQuery
			// 
			this.rbValQuery.Location = new System.Drawing.Point(16, 72);
			this.rbValQuery.Name = "rbValQuery";
			this.rbValQuery.Size = new System.Drawing.Size(88, 16);
			this.rbValQuery.TabIndex = 2;
			this.rbValQuery.Text = "Query";
			this.rbValQuery.CheckedChanged += new System.EventHandler(this.rbValQuery_CheckedChanged);
			// 
			// rbValNonQuery
			// 
			this.rbValNonQuery.Location = new System.Drawing.Point(16, 48);
			this.rbValNonQuery.Name = "rbValNonQuery";
			this.rbValNonQuery.Size = new System.Drawing.Size(88, 16);
			this.rbValNonQuery.TabIndex = 1;
			this.rbValNonQuery.Text = "Non-Query";
			this.rbValNonQuery.CheckedChanged += new System.EventHandler(this.rbValNonQuery_CheckedChanged);
			// 
			// rbValNone
			// 
			this.rbValNone.Checked = true;
			this.rbValNone.Location = new System.Drawing.Point(16, 24);
			this.rbValNone.Name = "rbValNone";
			this.rbValNone.Size = new System.Drawing.Size(88, 16);
			this.rbValNone.TabIndex = 0;
			this.rbValNone.TabStop = true;
			this.rbValNone.Text = "None";
			this.rbValNone.CheckedChanged += new System.EventHandler(this.rbValNone_CheckedChanged);
			// 
			// pnlValNonQuery
			// 
			this.pnlValNonQuery.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlValNonQuery.Controls.Add(this.dgValuesNonQuery);
			this.pnlValNonQuery.Location = new System.Drawing.Point(120, 20);
			this.pnlValNonQuery.Name = "pnlValNonQuery";
			this.pnlValNonQuery.Size = new System.Drawing.Size(310, 80);
			this.pnlValNonQuery.TabIndex = 4;
			this.pnlValNonQuery.Visible = false;
			// 
			// dgValuesNonQuery
			// 
			this.dgValuesNonQuery.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgValuesNonQuery.CaptionVisible = false;
			this.dgValuesNonQuery.DataMember = "";
			this.dgValuesNonQuery.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgValuesNonQuery.Location = new System.Drawing.Point(0, 0);
			this.dgValuesNonQuery.Name = "dgValuesNonQuery";
			this.dgValuesNonQuery.RowHeaderWidth = 16;
			this.dgValuesNonQuery.Size = new System.Drawing.Size(306, 76);
			this.dgValuesNonQuery.TabIndex = 0;
			this.dgValuesNonQuery.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										  this.dataGridTableStyle1});
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.dgValuesNonQuery;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn1,
																												  this.dataGridTextBoxColumn2});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "ParamValue";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Value";
			this.dataGridTextBoxColumn1.MappingName = "ParamValue";
			this.dataGridTextBoxColumn1.Width = 135;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Label";
			this.dataGridTextBoxColumn2.MappingName = "ParamLabel";
			this.dataGridTextBoxColumn2.Width = 135;
			// 
			// pnlParamSQL
			// 
			this.pnlParamSQL.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlParamSQL.Controls.Add(this.txtParamSQL);
			this.pnlParamSQL.Controls.Add(this.label4);
			this.pnlParamSQL.Enabled = false;
			this.pnlParamSQL.Location = new System.Drawing.Point(120, 108);
			this.pnlParamSQL.Name = "pnlParamSQL";
			this.pnlParamSQL.Size = new System.Drawing.Size(312, 108);
			this.pnlParamSQL.TabIndex = 13;
			// 
			// txtParamSQL
			// 
			this.txtParamSQL.Location = new System.Drawing.Point(4, 20);
			this.txtParamSQL.Multiline = true;
			this.txtParamSQL.Name = "txtParamSQL";
			this.txtParamSQL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtParamSQL.Size = new System.Drawing.Size(300, 80);
			this.txtParamSQL.TabIndex = 11;
			this.txtParamSQL.Text = "";
			this.txtParamSQL.Leave += new System.EventHandler(this.txtParamSQL_Leave);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(4, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(92, 16);
			this.label4.TabIndex = 14;
			this.label4.Text = "SQL Text";
			// 
			// pnlValNone
			// 
			this.pnlValNone.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlValNone.Location = new System.Drawing.Point(120, 20);
			this.pnlValNone.Name = "pnlValNone";
			this.pnlValNone.Size = new System.Drawing.Size(310, 80);
			this.pnlValNone.TabIndex = 5;
			// 
			// pnlValQuery
			// 
			this.pnlValQuery.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlValQuery.Controls.Add(this.cmbValQueryLabelField);
			this.pnlValQuery.Controls.Add(this.cmbValQueryValueField);
			this.pnlValQuery.Controls.Add(this.label5);
			this.pnlValQuery.Controls.Add(this.label6);
			this.pnlValQuery.Location = new System.Drawing.Point(120, 20);
			this.pnlValQuery.Name = "pnlValQuery";
			this.pnlValQuery.Size = new System.Drawing.Size(310, 80);
			this.pnlValQuery.TabIndex = 3;
			this.pnlValQuery.Visible = false;
			// 
			// cmbValQueryLabelField
			// 
			this.cmbValQueryLabelField.Location = new System.Drawing.Point(124, 40);
			this.cmbValQueryLabelField.Name = "cmbValQueryLabelField";
			this.cmbValQueryLabelField.Size = new System.Drawing.Size(116, 21);
			this.cmbValQueryLabelField.TabIndex = 10;
			// 
			// cmbValQueryValueField
			// 
			this.cmbValQueryValueField.Location = new System.Drawing.Point(124, 16);
			this.cmbValQueryValueField.Name = "cmbValQueryValueField";
			this.cmbValQueryValueField.Size = new System.Drawing.Size(116, 21);
			this.cmbValQueryValueField.TabIndex = 9;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(52, 44);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "Label Field";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(52, 20);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(64, 16);
			this.label6.TabIndex = 6;
			this.label6.Text = "Value Field";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbDefQuery);
			this.groupBox2.Controls.Add(this.rbDefNonQuery);
			this.groupBox2.Controls.Add(this.rbDefNone);
			this.groupBox2.Controls.Add(this.pnlDefNone);
			this.groupBox2.Controls.Add(this.pnlDefQuery);
			this.groupBox2.Controls.Add(this.pnlDefNonQuery);
			this.groupBox2.Controls.Add(this.pnlDefParamSQL);
			this.groupBox2.Location = new System.Drawing.Point(28, 336);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(440, 176);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Default Value";
			// 
			// rbDefQuery
			// 
			this.rbDefQuery.Location = new System.Drawing.Point(16, 72);
			this.rbDefQuery.Name = "rbDefQuery";
			this.rbDefQuery.Size = new System.Drawing.Size(88, 16);
			this.rbDefQuery.TabIndex = 2;
			this.rbDefQuery.Text = "Query";
			this.rbDefQuery.CheckedChanged += new System.EventHandler(this.rbDefQuery_CheckedChanged);
			// 
			// rbDefNonQuery
			// 
			this.rbDefNonQuery.Location = new System.Drawing.Point(16, 48);
			this.rbDefNonQuery.Name = "rbDefNonQuery";
			this.rbDefNonQuery.Size = new System.Drawing.Size(88, 16);
			this.rbDefNonQuery.TabIndex = 1;
			this.rbDefNonQuery.Text = "Non-Query";
			this.rbDefNonQuery.CheckedChanged += new System.EventHandler(this.rbDefNonQuery_CheckedChanged);
			// 
			// rbDefNone
			// 
			this.rbDefNone.Checked = true;
			this.rbDefNone.Location = new System.Drawing.Point(16, 24);
			this.rbDefNone.Name = "rbDefNone";
			this.rbDefNone.Size = new System.Drawing.Size(88, 16);
			this.rbDefNone.TabIndex = 0;
			this.rbDefNone.TabStop = true;
			this.rbDefNone.Text = "None";
			this.rbDefNone.CheckedChanged += new System.EventHandler(this.rbDefNone_CheckedChanged);
			// 
			// pnlDefNone
			// 
			this.pnlDefNone.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlDefNone.Location = new System.Drawing.Point(120, 24);
			this.pnlDefNone.Name = "pnlDefNone";
			this.pnlDefNone.Size = new System.Drawing.Size(310, 36);
			this.pnlDefNone.TabIndex = 5;
			// 
			// pnlDefQuery
			// 
			this.pnlDefQuery.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlDefQuery.Controls.Add(this.cmbDefQueryValueField);
			this.pnlDefQuery.Controls.Add(this.label8);
			this.pnlDefQuery.Location = new System.Drawing.Point(120, 24);
			this.pnlDefQuery.Name = "pnlDefQuery";
			this.pnlDefQuery.Size = new System.Drawing.Size(310, 36);
			this.pnlDefQuery.TabIndex = 3;
			this.pnlDefQuery.Visible = false;
			// 
			// cmbDefQueryValueField
			// 
			this.cmbDefQueryValueField.Location = new System.Drawing.Point(124, 6);
			this.cmbDefQueryValueField.Name = "cmbDefQueryValueField";
			this.cmbDefQueryValueField.Size = new System.Drawing.Size(116, 21);
			this.cmbDefQueryValueField.TabIndex = 9;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(52, 10);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(64, 16);
			this.label8.TabIndex = 6;
			this.label8.Text = "Value Field";
			// 
			// pnlDefNonQuery
			// 
			this.pnlDefNonQuery.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlDefNonQuery.Controls.Add(this.txtDefNonQueryValue);
			this.pnlDefNonQuery.Controls.Add(this.label10);
			this.pnlDefNonQuery.Location = new System.Drawing.Point(120, 24);
			this.pnlDefNonQuery.Name = "pnlDefNonQuery";
			this.pnlDefNonQuery.Size = new System.Drawing.Size(310, 36);
			this.pnlDefNonQuery.TabIndex = 4;
			this.pnlDefNonQuery.Visible = false;
			// 
			// txtDefNonQueryValue
			// 
			this.txtDefNonQueryValue.Location = new System.Drawing.Point(124, 6);
			this.txtDefNonQueryValue.Name = "txtDefNonQueryValue";
			this.txtDefNonQueryValue.Size = new System.Drawing.Size(116, 20);
			this.txtDefNonQueryValue.TabIndex = 15;
			this.txtDefNonQueryValue.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(52, 10);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(64, 16);
			this.label10.TabIndex = 11;
			this.label10.Text = "Value";
			// 
			// pnlDefParamSQL
			// 
			this.pnlDefParamSQL.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlDefParamSQL.Controls.Add(this.txtDefParamSQL);
			this.pnlDefParamSQL.Controls.Add(this.label7);
			this.pnlDefParamSQL.Enabled = false;
			this.pnlDefParamSQL.Location = new System.Drawing.Point(120, 68);
			this.pnlDefParamSQL.Name = "pnlDefParamSQL";
			this.pnlDefParamSQL.Size = new System.Drawing.Size(312, 100);
			this.pnlDefParamSQL.TabIndex = 14;
			// 
			// txtDefParamSQL
			// 
			this.txtDefParamSQL.Location = new System.Drawing.Point(4, 20);
			this.txtDefParamSQL.Multiline = true;
			this.txtDefParamSQL.Name = "txtDefParamSQL";
			this.txtDefParamSQL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDefParamSQL.Size = new System.Drawing.Size(300, 72);
			this.txtDefParamSQL.TabIndex = 11;
			this.txtDefParamSQL.Text = "";
			this.txtDefParamSQL.Leave += new System.EventHandler(this.txtDefParamSQL_Leave);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(4, 4);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(92, 16);
			this.label7.TabIndex = 14;
			this.label7.Text = "SQL Text";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(288, 528);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "&Ok";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(372, 528);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmParameters
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(498, 571);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txtParamPrompt);
			this.Controls.Add(this.txtParamName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmbParamType);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmParameters";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Parameters";
			this.Activated += new System.EventHandler(this.frmParameters_Activated);
			this.groupBox1.ResumeLayout(false);
			this.pnlValNonQuery.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgValuesNonQuery)).EndInit();
			this.pnlParamSQL.ResumeLayout(false);
			this.pnlValQuery.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.pnlDefQuery.ResumeLayout(false);
			this.pnlDefNonQuery.ResumeLayout(false);
			this.pnlDefParamSQL.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These handlers set the panels for their own option without reading Checked, even though
		/// CheckedChanged is raised on unchecking as well as on checking.
		/// </summary>
		private void rbValNone_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlValNone.Visible = true;
			pnlValNonQuery.Visible = false;
			pnlValQuery.Visible = false;
			// The SQL text panel sits below the option panels and is enabled only in query mode.
			pnlParamSQL.Enabled = false;
		}

		private void rbValNonQuery_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlValNone.Visible = false;
			pnlValNonQuery.Visible = true;
			pnlValQuery.Visible = false;
			pnlParamSQL.Enabled = false;
			dgValuesNonQuery.Focus();
		}

		private void rbValQuery_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlValNone.Visible = false;
			pnlValNonQuery.Visible = false;
			pnlValQuery.Visible = true;
			pnlParamSQL.Enabled = true;
			txtParamSQL.Focus();
		}

		private void rbDefNone_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlDefNone.Visible = true;
			pnlDefNonQuery.Visible = false;
			pnlDefQuery.Visible = false;
			pnlDefParamSQL.Enabled = false;
		}

		private void rbDefNonQuery_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlDefNone.Visible = false;
			pnlDefNonQuery.Visible = true;
			pnlDefQuery.Visible = false;
			pnlDefParamSQL.Enabled = false;
			txtDefNonQueryValue.Focus();
		}

		private void rbDefQuery_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlDefNone.Visible = false;
			pnlDefNonQuery.Visible = false;
			pnlDefQuery.Visible = true;
			pnlDefParamSQL.Enabled = true;
			txtDefParamSQL.Focus();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Trimming rejects a prompt made only of spaces.
			if (this.txtParamPrompt.Text.Trim() != "")
			{
				bOK = true;
				// No DialogResult is set; the outcome is carried by bOK.
				this.Close();
			}
			else
			{
				MessageBox.Show("Please define a prompt value for the parameter !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtParamPrompt.Focus();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			bOK = false;
			this.Close();
		}

		private void txtParamSQL_Leave(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// Clearing here also discards any field names loaded by the constructor; when the
			// query yields columns, the first one is then selected in both boxes.
			cmbValQueryValueField.Items.Clear();
			cmbValQueryLabelField.Items.Clear();
			this.cmbValQueryValueField.Text = "";
			this.cmbValQueryLabelField.Text = "";
			dtParam = null;
			if(this.txtParamSQL.Text.Trim() != "")
			{
                int i = 0;
				// make sure params in SQLText is handled
                string SQLText = this.txtParamSQL.Text;
				// Every string returned for the SQL text is replaced with the literal NULL, so the
				// query can be run for its columns without parameter values. The counter passed by
				// ref is not read afterwards.
				string[] pars = frmMain.GetParameters(SQLText, ref i);
				for (int par=0; par<pars.Length; par++)
				{
                    SQLText = SQLText.Replace(pars[par], "NULL");
				}
                // get fields
                dtParam = SQLReport.GetFields(_Server, _Database, _SQLUser, _SQLPassword, SQLText);
				// A null result leaves both combo boxes empty.
				if(dtParam != null)
				{
					foreach (DataRow row in dtParam.Rows)
					{
						cmbValQueryValueField.Items.Add(row["ColumnName"].ToString());
						cmbValQueryLabelField.Items.Add(row["ColumnName"].ToString());
					}
					// Setting SelectedIndex to 0 throws ArgumentOutOfRangeException if the
					// returned table has no rows.
					cmbValQueryValueField.SelectedIndex = 0;
					cmbValQueryLabelField.SelectedIndex = 0;
				}
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Mirrors txtParamSQL_Leave for the default query, but fills only one combo box.
		/// </summary>
		private void txtDefParamSQL_Leave(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			cmbDefQueryValueField.Items.Clear();
			this.cmbDefQueryValueField.Text = "";
			dtDefParam = null;
			if(this.txtDefParamSQL.Text.Trim() != "")
			{
                int i = 0;
                // make sure params in SQLText is handled
                string SQLText = this.txtDefParamSQL.Text;
				string[] pars = frmMain.GetParameters(SQLText, ref i);
				for (int par=0; par<pars.Length; par++)
				{
                    SQLText = SQLText.Replace(pars[par], "NULL");
				}
                // get fields
				dtDefParam = SQLReport.GetFields(_Server, _Database, _SQLUser, _SQLPassword, SQLText);
				if(dtDefParam != null)
				{
					foreach (DataRow row in dtDefParam.Rows)
					{
						cmbDefQueryValueField.Items.Add(row["ColumnName"].ToString());
					}
					// As above, this throws if the default query returns no columns.
					cmbDefQueryValueField.SelectedIndex = 0;
				}
			}
			this.Cursor = Cursors.Default;
		}

		private void frmParameters_Activated(object sender, System.EventArgs e)
		{
			// Activated fires each time the form regains focus; the flag limits the focus move to
			// the first activation.
			if (!bActivated)
			{
				bActivated = true;
				this.txtParamPrompt.Focus();
			}
		}
	}
}
