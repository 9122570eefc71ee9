/*
 * The form gathers a SQL data source, a report query with its @ parameters, report details and
 * report-server settings, then writes a report definition (.rdl) through SQLReport and publishes
 * it through SoapInterface. Connection and server settings are read from a registry key on Load
 * and written back on Closing, with the password values passed through the Encryption instance.
 * The hasChanged flag is set by most edits and cleared only after GenerateRDL opens a file; it
 * decides whether Publish must regenerate the .rdl and whether VSEdit is enabled. Parameter
 * definitions live in ParamTable, keyed by name and shown read-only in the grid through oDataView;
 * GetParameters scans the query for @names, and each one must have a row before generating or
 * publishing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;

namespace SQLRepServ
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		// Encryption key (can be any 8 chars long string)
		private const string cEncryptionKey = "CHANGEME";
		/// <summary>
		/// Used both to decrypt passwords in ReadRegistryValues and to encrypt them in
		/// SaveRegistryValues with the same key constant, so a stored value reads back only while
		/// the provider and the key stay as they are.
		/// </summary>
		private Encryption oEncryption = new Encryption(Encryption.SymmProvEnum.DES);

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.TextBox txtDatabase;
		private System.Windows.Forms.TextBox txtSQLUser;
		private System.Windows.Forms.TextBox txtSQLPass;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbList;
		private System.Windows.Forms.RadioButton rbTable;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtSQLQuery;
		private System.Windows.Forms.TextBox txtReportAuthor;
		private System.Windows.Forms.TextBox txtReportDescription;
		private System.Windows.Forms.TextBox txtReportName;
		private System.Windows.Forms.CheckBox chkLoginWI;
		private System.Windows.Forms.CheckBox chkLoginSQL;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox txtReportFileName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox txtWSDLUser;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txtWSDLPass;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox txtWSDLDomain;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.ListBox lstProjects;
		private System.Windows.Forms.Button btnGetProjects;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox txtRDLFile;
		private System.Windows.Forms.Button btnOpenRDL;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Panel pnlWin;
		private System.Windows.Forms.Panel pnlSQL;
		private System.Windows.Forms.TextBox txtWINDomain;
		private System.Windows.Forms.TextBox txtWINPass;
		private System.Windows.Forms.TextBox txtWINUser;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox txtSQLUserTest;
		private System.Windows.Forms.TextBox txtSQLPassTest;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Panel pnlSQLTest;
		/// <summary>
		/// One row per query parameter, each field held as text. ParamName is the primary key, so
		/// Rows.Find can look a parameter up by name and adding a second row with the same name
		/// throws.
		/// </summary>
		private System.Data.DataTable ParamTable = null;
		private System.Windows.Forms.Button btnSQLParamAdd;
		private System.Windows.Forms.Button btnSQLParamDelete;
		private System.Windows.Forms.Button btnSQLParamEdit;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.DataGrid dgSQLParameters;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9;
		/// <summary>
		/// Read-only view that the grid is bound to. It is also the key for BindingContext, whose
		/// CurrencyManager Position the edit and delete handlers use directly as an index into
		/// ParamTable.Rows. That works only because the view has no sort or filter.
		/// </summary>
		private System.Data.DataView oDataView;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn11;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn12;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn13;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn14;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn10;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn15;
		/// <summary>
		/// Holds the names last returned by GetParameters; it is null when the query was empty.
		/// </summary>
		string[] param = null;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.RadioButton rbLandscape;
		private System.Windows.Forms.RadioButton rbPortrait;
		private System.Windows.Forms.Button btnNewProject;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn0;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn16;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn17;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn18;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn19;
		private System.Windows.Forms.Button btnVSEdit;
		private System.Windows.Forms.Button btnGenerateRDL;

		//setting this to true will limit support to the (LOCAL) database
		private bool isDemo = true;
		/// <summary>
		/// True after any edit that affects the generated file. GenerateRDL resets it once a file
		/// is opened, and VSEdit runs only while it is false. Load fills the text boxes, and their
		/// TextChanged handlers set it, so the first publish normally regenerates.
		/// </summary>
		private bool hasChanged = false;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the parameter table before binding it. The table name "SQLParameters" matches the
		/// MappingName of dataGridTableStyle2, which is how the grid picks that style's Name, Type
		/// and Prompt columns.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ParamTable = new DataTable("SQLParameters");

			DataColumn ParamTableDataColumn = null;

			// ParamName must stay column 0, because the edit path in AddParameter clears every
			// column from index 1 onward and relies on the key being left intact.
			ParamTableDataColumn = new DataColumn("ParamName");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ParamType");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ParamPrompt");
			ParamTable.Columns.Add(ParamTableDataColumn);

			// Holds "0", "1" or "2", written by AddParameter, for no value list, a fixed
			// comma-separated list, or a list drawn from a query.
			ParamTableDataColumn = new DataColumn("ValueType");
			ParamTable.Columns.Add(ParamTableDataColumn);

			// Comma-joined labels, kept in the same order as the comma-joined values in the next
			// column.
			ParamTableDataColumn = new DataColumn("ValueNonQueryLabels");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ValueNonQueryValues");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ValueQueryDS");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ValueQueryValueFields");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ValueQueryLabelFields");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("ValueQuery");
			ParamTable.Columns.Add(ParamTableDataColumn);

			// Holds "0", "1" or "2", written by AddParameter, for no default, a fixed default, or
			// a default drawn from a query.
			ParamTableDataColumn = new DataColumn("DefType");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("DefNonQueryValue");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("DefQueryDS");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("DefQueryValueField");
			ParamTable.Columns.Add(ParamTableDataColumn);

			ParamTableDataColumn = new DataColumn("DefQuery");
			ParamTable.Columns.Add(ParamTableDataColumn);

			// Make the ParamName field the primary key.
			DataColumn[] oPKColumns = new DataColumn[1];
			// A single-column key on ParamName is what lets VerifySettings and
			// btnSQLParamAdd_Click call Rows.Find with a bare parameter name such as "@Id".
			oPKColumns[0] = ParamTable.Columns["ParamName"];
			ParamTable.PrimaryKey = oPKColumns;

			// Create a DataView using the DataTable.
			oDataView = new DataView(ParamTable);
			// Set a DataGrid control's DataSource to the DataView.
			oDataView.AllowEdit = false;
			// With both editing and adding turned off, rows change only through AddParameter and
			// btnSQLParamDelete_Click.
			oDataView.AllowNew = false;
			this.dgSQLParameters.DataSource = this.oDataView;

		}

		/// <summary>
		/// Caches a successful SQLReport.VerifyDatabase check, which uses the query-test user and
		/// password, so the server is not contacted again. Only the server and database TextChanged
		/// handlers reset it to false.
		/// </summary>
		bool bVerifiedDatabase = false;
		#region ... other methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtDatabase = new System.Windows.Forms.TextBox();
			this.txtSQLUser = new System.Windows.Forms.TextBox();
			this.txtSQLPass = new System.Windows.Forms.TextBox();
			this.btnRun = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.txtSQLQuery = new System.Windows.Forms.TextBox();
			this.txtReportAuthor = new System.Windows.Forms.TextBox();
			this.txtReportDescription = new System.Windows.Forms.TextBox();
			this.txtReportName = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbList = new System.Windows.Forms.RadioButton();
			this.rbTable = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnVSEdit = new System.Windows.Forms.Button();
			this.btnSQLParamEdit = new System.Windows.Forms.Button();
			this.btnSQLParamDelete = new System.Windows.Forms.Button();
			this.btnSQLParamAdd = new System.Windows.Forms.Button();
			this.dgSQLParameters = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn16 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn17 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn18 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn19 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn0 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn10 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn11 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn12 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn13 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn14 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn15 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.pnlSQLTest = new System.Windows.Forms.Panel();
			this.txtSQLUserTest = new System.Windows.Forms.TextBox();
			this.txtSQLPassTest = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.pnlWin = new System.Windows.Forms.Panel();
			this.txtWINDomain = new System.Windows.Forms.TextBox();
			this.txtWINPass = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.txtWINUser = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.btnOpenRDL = new System.Windows.Forms.Button();
			this.txtRDLFile = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.pnlSQL = new System.Windows.Forms.Panel();
			this.chkLoginSQL = new System.Windows.Forms.CheckBox();
			this.chkLoginWI = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.btnNewProject = new System.Windows.Forms.Button();
			this.lstProjects = new System.Windows.Forms.ListBox();
			this.btnGetProjects = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.txtWSDLUser = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.txtWSDLDomain = new System.Windows.Forms.TextBox();
			this.txtWSDLPass = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.txtReportFileName = new System.Windows.Forms.TextBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.rbLandscape = new System.Windows.Forms.RadioButton();
			this.rbPortrait = new System.Windows.Forms.RadioButton();
			this.btnGenerateRDL = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgSQLParameters)).BeginInit();
			this.pnlSQLTest.SuspendLayout();
			this.pnlWin.SuspendLayout();
			this.pnlSQL.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "SQL Server";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(172, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Database";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "User Name";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(84, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "User Password";
			// 
			// txtServer
			// 
			this.txtServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtServer.Location = new System.Drawing.Point(72, 12);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(92, 20);
			this.txtServer.TabIndex = 6;
			this.txtServer.Text = "";
			this.txtServer.TextChanged += new System.EventHandler(this.txtServer_TextChanged);
			// 
			// txtDatabase
			// 
			this.txtDatabase.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtDatabase.Location = new System.Drawing.Point(232, 12);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(116, 20);
			this.txtDatabase.TabIndex = 7;
			this.txtDatabase.Text = "";
			this.txtDatabase.TextChanged += new System.EventHandler(this.txtDatabase_TextChanged);
			// 
			// txtSQLUser
			// 
			this.txtSQLUser.Location = new System.Drawing.Point(88, 4);
			this.txtSQLUser.Name = "txtSQLUser";
			this.txtSQLUser.Size = new System.Drawing.Size(96, 20);
			this.txtSQLUser.TabIndex = 9;
			this.txtSQLUser.Text = "";
			this.txtSQLUser.TextChanged += new System.EventHandler(this.txtSQLUser_TextChanged);
			// 
			// txtSQLPass
			// 
			this.txtSQLPass.Location = new System.Drawing.Point(88, 24);
			this.txtSQLPass.Name = "txtSQLPass";
			this.txtSQLPass.PasswordChar = '*';
			this.txtSQLPass.Size = new System.Drawing.Size(96, 20);
			this.txtSQLPass.TabIndex = 10;
			this.txtSQLPass.Text = "";
			this.txtSQLPass.TextChanged += new System.EventHandler(this.txtSQLPass_TextChanged);
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(492, 592);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(72, 24);
			this.btnRun.TabIndex = 33;
			this.btnRun.Text = "&Publish";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(568, 592);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(72, 24);
			this.btnExit.TabIndex = 34;
			this.btnExit.Text = "E&xit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
			// 
			// txtSQLQuery
			// 
			this.txtSQLQuery.Location = new System.Drawing.Point(364, 32);
			this.txtSQLQuery.Multiline = true;
			this.txtSQLQuery.Name = "txtSQLQuery";
			this.txtSQLQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtSQLQuery.Size = new System.Drawing.Size(244, 188);
			this.txtSQLQuery.TabIndex = 15;
			this.txtSQLQuery.Text = "";
			this.txtSQLQuery.TextChanged += new System.EventHandler(this.txtSQLQuery_TextChanged);
			// 
			// txtReportAuthor
			// 
			this.txtReportAuthor.Location = new System.Drawing.Point(136, 60);
			this.txtReportAuthor.Name = "txtReportAuthor";
			this.txtReportAuthor.Size = new System.Drawing.Size(380, 20);
			this.txtReportAuthor.TabIndex = 3;
			this.txtReportAuthor.Text = "";
			this.txtReportAuthor.TextChanged += new System.EventHandler(this.txtReportAuthor_TextChanged);
			// 
			// txtReportDescription
			// 
			this.txtReportDescription.Location = new System.Drawing.Point(136, 36);
			this.txtReportDescription.Name = "txtReportDescription";
			this.txtReportDescription.Size = new System.Drawing.Size(380, 20);
			this.txtReportDescription.TabIndex = 2;
			this.txtReportDescription.Text = "";
			this.txtReportDescription.TextChanged += new System.EventHandler(this.txtReportDescription_TextChanged);
			// 
			// txtReportName
			// 
			this.txtReportName.Location = new System.Drawing.Point(136, 12);
			this.txtReportName.Name = "txtReportName";
			this.txtReportName.Size = new System.Drawing.Size(380, 20);
			this.txtReportName.TabIndex = 1;
			this.txtReportName.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 60);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 23);
			this.label6.TabIndex = 20;
			this.label6.Text = "Report Author:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 36);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(104, 23);
			this.label7.TabIndex = 19;
			this.label7.Text = "Report Description:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 12);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(104, 23);
			this.label8.TabIndex = 18;
			this.label8.Text = "Report Name:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbList);
			this.groupBox1.Controls.Add(this.rbTable);
			this.groupBox1.Location = new System.Drawing.Point(524, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(124, 72);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Report Type";
			this.groupBox1.Visible = false;
			// 
			// rbList
			// 
			this.rbList.Enabled = false;
			this.rbList.Location = new System.Drawing.Point(12, 44);
			this.rbList.Name = "rbList";
			this.rbList.Size = new System.Drawing.Size(104, 16);
			this.rbList.TabIndex = 5;
			this.rbList.Text = "List";
			// 
			// rbTable
			// 
			this.rbTable.Checked = true;
			this.rbTable.Enabled = false;
			this.rbTable.Location = new System.Drawing.Point(12, 24);
			this.rbTable.Name = "rbTable";
			this.rbTable.Size = new System.Drawing.Size(104, 16);
			this.rbTable.TabIndex = 4;
			this.rbTable.TabStop = true;
			this.rbTable.Text = "Table";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.panel1);
			this.groupBox2.Location = new System.Drawing.Point(16, 88);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(632, 316);
			this.groupBox2.TabIndex = 25;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Report Data Source Settings";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnVSEdit);
			this.panel1.Controls.Add(this.btnSQLParamEdit);
			this.panel1.Controls.Add(this.btnSQLParamDelete);
			this.panel1.Controls.Add(this.btnSQLParamAdd);
			this.panel1.Controls.Add(this.dgSQLParameters);
			this.panel1.Controls.Add(this.pnlSQLTest);
			this.panel1.Controls.Add(this.label18);
			this.panel1.Controls.Add(this.pnlWin);
			this.panel1.Controls.Add(this.btnOpenRDL);
			this.panel1.Controls.Add(this.txtRDLFile);
			this.panel1.Controls.Add(this.label14);
			this.panel1.Controls.Add(this.pnlSQL);
			this.panel1.Controls.Add(this.chkLoginSQL);
			this.panel1.Controls.Add(this.chkLoginWI);
			this.panel1.Controls.Add(this.label9);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.txtSQLQuery);
			this.panel1.Controls.Add(this.txtDatabase);
			this.panel1.Controls.Add(this.txtServer);
			this.panel1.Location = new System.Drawing.Point(8, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(616, 300);
			this.panel1.TabIndex = 12;
			// 
			// btnVSEdit
			// 
			this.btnVSEdit.Enabled = false;
			this.btnVSEdit.Location = new System.Drawing.Point(552, 276);
			this.btnVSEdit.Name = "btnVSEdit";
			this.btnVSEdit.Size = new System.Drawing.Size(56, 20);
			this.btnVSEdit.TabIndex = 24;
			this.btnVSEdit.Text = "VSEdit";
			this.btnVSEdit.Click += new System.EventHandler(this.btnVSEdit_Click);
			// 
			// btnSQLParamEdit
			// 
			this.btnSQLParamEdit.Location = new System.Drawing.Point(140, 174);
			this.btnSQLParamEdit.Name = "btnSQLParamEdit";
			this.btnSQLParamEdit.Size = new System.Drawing.Size(46, 19);
			this.btnSQLParamEdit.TabIndex = 20;
			this.btnSQLParamEdit.Text = "&Edit";
			this.btnSQLParamEdit.Click += new System.EventHandler(this.btnSQLParamEdit_Click);
			// 
			// btnSQLParamDelete
			// 
			this.btnSQLParamDelete.Location = new System.Drawing.Point(186, 174);
			this.btnSQLParamDelete.Name = "btnSQLParamDelete";
			this.btnSQLParamDelete.Size = new System.Drawing.Size(46, 19);
			this.btnSQLParamDelete.TabIndex = 21;
			this.btnSQLParamDelete.Text = "&Delete";
			this.btnSQLParamDelete.Click += new System.EventHandler(this.btnSQLParamDelete_Click);
			// 
			// btnSQLParamAdd
			// 
			this.btnSQLParamAdd.Location = new System.Drawing.Point(94, 174);
			this.btnSQLParamAdd.Name = "btnSQLParamAdd";
			this.btnSQLParamAdd.Size = new System.Drawing.Size(46, 19);
			this.btnSQLParamAdd.TabIndex = 19;
			this.btnSQLParamAdd.Text = "&Add";
			this.btnSQLParamAdd.Click += new System.EventHandler(this.btnSQLParamAdd_Click);
			// 
			// dgSQLParameters
			// 
			this.dgSQLParameters.DataMember = "";
			this.dgSQLParameters.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgSQLParameters.Location = new System.Drawing.Point(92, 172);
			this.dgSQLParameters.Name = "dgSQLParameters";
			this.dgSQLParameters.Size = new System.Drawing.Size(260, 100);
			this.dgSQLParameters.TabIndex = 18;
			this.dgSQLParameters.CurrentCellChanged += new System.EventHandler(this.dgSQLParameters_CurrentCellChanged);
			this.dgSQLParameters.Enter += new System.EventHandler(this.dgSQLParameters_Enter);
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.AllowSorting = false;
			this.dataGridTableStyle2.DataGrid = this.dgSQLParameters;
			this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn16,
																												  this.dataGridTextBoxColumn17,
																												  this.dataGridTextBoxColumn18,
																												  this.dataGridTextBoxColumn19});
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle2.MappingName = "SQLParameters";
			this.dataGridTableStyle2.RowHeadersVisible = false;
			// 
			// dataGridTextBoxColumn16
			// 
			this.dataGridTextBoxColumn16.Format = "";
			this.dataGridTextBoxColumn16.FormatInfo = null;
			this.dataGridTextBoxColumn16.HeaderText = "None";
			this.dataGridTextBoxColumn16.MappingName = "";
			this.dataGridTextBoxColumn16.Width = 0;
			// 
			// dataGridTextBoxColumn17
			// 
			this.dataGridTextBoxColumn17.Format = "";
			this.dataGridTextBoxColumn17.FormatInfo = null;
			this.dataGridTextBoxColumn17.HeaderText = "Name";
			this.dataGridTextBoxColumn17.MappingName = "ParamName";
			this.dataGridTextBoxColumn17.Width = 70;
			// 
			// dataGridTextBoxColumn18
			// 
			this.dataGridTextBoxColumn18.Format = "";
			this.dataGridTextBoxColumn18.FormatInfo = null;
			this.dataGridTextBoxColumn18.HeaderText = "Type";
			this.dataGridTextBoxColumn18.MappingName = "ParamType";
			this.dataGridTextBoxColumn18.Width = 45;
			// 
			// dataGridTextBoxColumn19
			// 
			this.dataGridTextBoxColumn19.Format = "";
			this.dataGridTextBoxColumn19.FormatInfo = null;
			this.dataGridTextBoxColumn19.HeaderText = "Prompt";
			this.dataGridTextBoxColumn19.MappingName = "ParamPrompt";
			this.dataGridTextBoxColumn19.Width = 120;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.AllowSorting = false;
			this.dataGridTableStyle1.DataGrid = this.dgSQLParameters;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn0,
																												  this.dataGridTextBoxColumn1,
																												  this.dataGridTextBoxColumn2,
																												  this.dataGridTextBoxColumn3,
																												  this.dataGridTextBoxColumn4,
																												  this.dataGridTextBoxColumn5,
																												  this.dataGridTextBoxColumn6,
																												  this.dataGridTextBoxColumn7,
																												  this.dataGridTextBoxColumn8,
																												  this.dataGridTextBoxColumn9,
																												  this.dataGridTextBoxColumn10,
																												  this.dataGridTextBoxColumn11,
																												  this.dataGridTextBoxColumn12,
																												  this.dataGridTextBoxColumn13,
																												  this.dataGridTextBoxColumn14,
																												  this.dataGridTextBoxColumn15});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "_SQLParameters";
			this.dataGridTableStyle1.RowHeadersVisible = false;
			this.dgSQLParameters.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										 this.dataGridTableStyle2,
																										 this.dataGridTableStyle1});
			// 
			// dataGridTextBoxColumn0
			// 
			this.dataGridTextBoxColumn0.Format = "";
			this.dataGridTextBoxColumn0.FormatInfo = null;
			this.dataGridTextBoxColumn0.HeaderText = "None";
			this.dataGridTextBoxColumn0.MappingName = "";
			this.dataGridTextBoxColumn0.Width = 0;
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Name";
			this.dataGridTextBoxColumn1.MappingName = "ParamName";
			this.dataGridTextBoxColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Type";
			this.dataGridTextBoxColumn2.MappingName = "ParamType";
			this.dataGridTextBoxColumn2.Width = 45;
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "Prompt";
			this.dataGridTextBoxColumn3.MappingName = "ParamPrompt";
			this.dataGridTextBoxColumn3.Width = 75;
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "ValType";
			this.dataGridTextBoxColumn4.MappingName = "ValueType";
			this.dataGridTextBoxColumn4.Width = 0;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Format = "";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			this.dataGridTextBoxColumn5.HeaderText = "NonQueryLabels";
			this.dataGridTextBoxColumn5.MappingName = "ValueNonQueryLabels";
			this.dataGridTextBoxColumn5.Width = 200;
			// 
			// dataGridTextBoxColumn6
			// 
			this.dataGridTextBoxColumn6.Format = "";
			this.dataGridTextBoxColumn6.FormatInfo = null;
			this.dataGridTextBoxColumn6.HeaderText = "NonQueryValues";
			this.dataGridTextBoxColumn6.MappingName = "ValueNonQueryValues";
			this.dataGridTextBoxColumn6.Width = 200;
			// 
			// dataGridTextBoxColumn7
			// 
			this.dataGridTextBoxColumn7.Format = "";
			this.dataGridTextBoxColumn7.FormatInfo = null;
			this.dataGridTextBoxColumn7.HeaderText = "QueryDS";
			this.dataGridTextBoxColumn7.MappingName = "ValueQueryDS";
			this.dataGridTextBoxColumn7.Width = 75;
			// 
			// dataGridTextBoxColumn8
			// 
			this.dataGridTextBoxColumn8.Format = "";
			this.dataGridTextBoxColumn8.FormatInfo = null;
			this.dataGridTextBoxColumn8.HeaderText = "QueryFields";
			this.dataGridTextBoxColumn8.MappingName = "ValueQueryValueFields";
			this.dataGridTextBoxColumn8.Width = 200;
			// 
			// dataGridTextBoxColumn9
			// 
			this.dataGridTextBoxColumn9.Format = "";
			this.dataGridTextBoxColumn9.FormatInfo = null;
			this.dataGridTextBoxColumn9.HeaderText = "QueryLabelFields";
			this.dataGridTextBoxColumn9.MappingName = "ValueQueryLabelFields";
			this.dataGridTextBoxColumn9.Width = 200;
			// 
			// dataGridTextBoxColumn10
			// 
			this.dataGridTextBoxColumn10.Format = "";
			this.dataGridTextBoxColumn10.FormatInfo = null;
			this.dataGridTextBoxColumn10.HeaderText = "ValueQuery";
			this.dataGridTextBoxColumn10.MappingName = "ValueQuery";
			this.dataGridTextBoxColumn10.Width = 200;
			// 
			// dataGridTextBoxColumn11
			// 
			this.dataGridTextBoxColumn11.Format = "";
			this.dataGridTextBoxColumn11.FormatInfo = null;
			this.dataGridTextBoxColumn11.HeaderText = "DefType";
			this.dataGridTextBoxColumn11.MappingName = "DefType";
			this.dataGridTextBoxColumn11.Width = 0;
			// 
			// dataGridTextBoxColumn12
			// 
			this.dataGridTextBoxColumn12.Format = "";
			this.dataGridTextBoxColumn12.FormatInfo = null;
			this.dataGridTextBoxColumn12.HeaderText = "DefNonQueryValue";
			this.dataGridTextBoxColumn12.MappingName = "DefNonQueryValue";
			this.dataGridTextBoxColumn12.Width = 120;
			// 
			// dataGridTextBoxColumn13
			// 
			this.dataGridTextBoxColumn13.Format = "";
			this.dataGridTextBoxColumn13.FormatInfo = null;
			this.dataGridTextBoxColumn13.HeaderText = "DefQueryDS";
			this.dataGridTextBoxColumn13.MappingName = "DefQueryDS";
			this.dataGridTextBoxColumn13.Width = 75;
			// 
			// dataGridTextBoxColumn14
			// 
			this.dataGridTextBoxColumn14.Format = "";
			this.dataGridTextBoxColumn14.FormatInfo = null;
			this.dataGridTextBoxColumn14.HeaderText = "DefQueryValueField";
			this.dataGridTextBoxColumn14.MappingName = "DefQueryValueField";
			this.dataGridTextBoxColumn14.Width = 120;
			// 
			// dataGridTextBoxColumn15
			// 
			this.dataGridTextBoxColumn15.Format = "";
			this.dataGridTextBoxColumn15.FormatInfo = null;
			this.dataGridTextBoxColumn15.HeaderText = "DefQuery";
			this.dataGridTextBoxColumn15.MappingName = "DefQuery";
			this.dataGridTextBoxColumn15.Width = 200;
			// 
			// pnlSQLTest
			// 
			this.pnlSQLTest.Controls.Add(this.txtSQLUserTest);
			this.pnlSQLTest.Controls.Add(this.txtSQLPassTest);
			this.pnlSQLTest.Controls.Add(this.label19);
			this.pnlSQLTest.Controls.Add(this.label20);
			this.pnlSQLTest.Location = new System.Drawing.Point(364, 224);
			this.pnlSQLTest.Name = "pnlSQLTest";
			this.pnlSQLTest.Size = new System.Drawing.Size(244, 47);
			this.pnlSQLTest.TabIndex = 16;
			// 
			// txtSQLUserTest
			// 
			this.txtSQLUserTest.Location = new System.Drawing.Point(152, 3);
			this.txtSQLUserTest.Name = "txtSQLUserTest";
			this.txtSQLUserTest.Size = new System.Drawing.Size(88, 20);
			this.txtSQLUserTest.TabIndex = 16;
			this.txtSQLUserTest.Text = "";
			// 
			// txtSQLPassTest
			// 
			this.txtSQLPassTest.Location = new System.Drawing.Point(152, 23);
			this.txtSQLPassTest.Name = "txtSQLPassTest";
			this.txtSQLPassTest.PasswordChar = '*';
			this.txtSQLPassTest.Size = new System.Drawing.Size(88, 20);
			this.txtSQLPassTest.TabIndex = 17;
			this.txtSQLPassTest.Text = "";
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(8, 27);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(144, 16);
			this.label19.TabIndex = 3;
			this.label19.Text = "Query Test SQL Password";
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(8, 7);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(144, 16);
			this.label20.TabIndex = 2;
			this.label20.Text = "Query Test SQL User";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(12, 172);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(76, 32);
			this.label18.TabIndex = 30;
			this.label18.Text = "SQL Params.";
			// 
			// pnlWin
			// 
			this.pnlWin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlWin.Controls.Add(this.txtWINDomain);
			this.pnlWin.Controls.Add(this.txtWINPass);
			this.pnlWin.Controls.Add(this.label17);
			this.pnlWin.Controls.Add(this.label15);
			this.pnlWin.Controls.Add(this.txtWINUser);
			this.pnlWin.Controls.Add(this.label16);
			this.pnlWin.Enabled = false;
			this.pnlWin.Location = new System.Drawing.Point(156, 92);
			this.pnlWin.Name = "pnlWin";
			this.pnlWin.Size = new System.Drawing.Size(196, 72);
			this.pnlWin.TabIndex = 12;
			// 
			// txtWINDomain
			// 
			this.txtWINDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtWINDomain.Location = new System.Drawing.Point(88, 44);
			this.txtWINDomain.Name = "txtWINDomain";
			this.txtWINDomain.Size = new System.Drawing.Size(96, 20);
			this.txtWINDomain.TabIndex = 14;
			this.txtWINDomain.Text = "";
			this.txtWINDomain.TextChanged += new System.EventHandler(this.txtWINDomain_TextChanged);
			// 
			// txtWINPass
			// 
			this.txtWINPass.Location = new System.Drawing.Point(88, 24);
			this.txtWINPass.Name = "txtWINPass";
			this.txtWINPass.PasswordChar = '*';
			this.txtWINPass.Size = new System.Drawing.Size(96, 20);
			this.txtWINPass.TabIndex = 13;
			this.txtWINPass.Text = "";
			this.txtWINPass.TextChanged += new System.EventHandler(this.txtWINPass_TextChanged);
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(4, 24);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(84, 16);
			this.label17.TabIndex = 10;
			this.label17.Text = "User Password";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(4, 4);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(84, 16);
			this.label15.TabIndex = 8;
			this.label15.Text = "User Name";
			// 
			// txtWINUser
			// 
			this.txtWINUser.Location = new System.Drawing.Point(88, 4);
			this.txtWINUser.Name = "txtWINUser";
			this.txtWINUser.Size = new System.Drawing.Size(96, 20);
			this.txtWINUser.TabIndex = 12;
			this.txtWINUser.Text = "";
			this.txtWINUser.TextChanged += new System.EventHandler(this.txtWINUser_TextChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(4, 44);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(84, 16);
			this.label16.TabIndex = 12;
			this.label16.Text = "User Domain";
			// 
			// btnOpenRDL
			// 
			this.btnOpenRDL.Location = new System.Drawing.Point(524, 276);
			this.btnOpenRDL.Name = "btnOpenRDL";
			this.btnOpenRDL.Size = new System.Drawing.Size(24, 20);
			this.btnOpenRDL.TabIndex = 23;
			this.btnOpenRDL.Text = "...";
			this.btnOpenRDL.Click += new System.EventHandler(this.btnOpenRDL_Click);
			// 
			// txtRDLFile
			// 
			this.txtRDLFile.Location = new System.Drawing.Point(92, 276);
			this.txtRDLFile.Name = "txtRDLFile";
			this.txtRDLFile.Size = new System.Drawing.Size(428, 20);
			this.txtRDLFile.TabIndex = 22;
			this.txtRDLFile.Text = "";
			this.txtRDLFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtRDLFile_KeyDown);
			this.txtRDLFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRDLFile_KeyPress);
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(12, 280);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(48, 16);
			this.label14.TabIndex = 24;
			this.label14.Text = "RDL File";
			// 
			// pnlSQL
			// 
			this.pnlSQL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSQL.Controls.Add(this.txtSQLUser);
			this.pnlSQL.Controls.Add(this.txtSQLPass);
			this.pnlSQL.Controls.Add(this.label4);
			this.pnlSQL.Controls.Add(this.label3);
			this.pnlSQL.Location = new System.Drawing.Point(156, 36);
			this.pnlSQL.Name = "pnlSQL";
			this.pnlSQL.Size = new System.Drawing.Size(196, 52);
			this.pnlSQL.TabIndex = 9;
			// 
			// chkLoginSQL
			// 
			this.chkLoginSQL.Checked = true;
			this.chkLoginSQL.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLoginSQL.Location = new System.Drawing.Point(8, 42);
			this.chkLoginSQL.Name = "chkLoginSQL";
			this.chkLoginSQL.Size = new System.Drawing.Size(144, 16);
			this.chkLoginSQL.TabIndex = 8;
			this.chkLoginSQL.Text = "SQL Authentication";
			this.chkLoginSQL.CheckedChanged += new System.EventHandler(this.chkLoginSQL_CheckedChanged);
			// 
			// chkLoginWI
			// 
			this.chkLoginWI.Location = new System.Drawing.Point(8, 94);
			this.chkLoginWI.Name = "chkLoginWI";
			this.chkLoginWI.Size = new System.Drawing.Size(144, 16);
			this.chkLoginWI.TabIndex = 11;
			this.chkLoginWI.Text = "Windows Authentication";
			this.chkLoginWI.CheckedChanged += new System.EventHandler(this.chkLoginWI_CheckedChanged);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(364, 16);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(72, 16);
			this.label9.TabIndex = 17;
			this.label9.Text = "ReportQuery";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.groupBox5);
			this.groupBox3.Controls.Add(this.groupBox4);
			this.groupBox3.Controls.Add(this.label10);
			this.groupBox3.Controls.Add(this.txtReportFileName);
			this.groupBox3.Location = new System.Drawing.Point(16, 412);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(632, 168);
			this.groupBox3.TabIndex = 26;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "SQL Reports Server Settings";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.btnNewProject);
			this.groupBox5.Controls.Add(this.lstProjects);
			this.groupBox5.Controls.Add(this.btnGetProjects);
			this.groupBox5.Location = new System.Drawing.Point(232, 48);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(388, 108);
			this.groupBox5.TabIndex = 29;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Project";
			// 
			// btnNewProject
			// 
			this.btnNewProject.Location = new System.Drawing.Point(296, 76);
			this.btnNewProject.Name = "btnNewProject";
			this.btnNewProject.Size = new System.Drawing.Size(84, 24);
			this.btnNewProject.TabIndex = 31;
			this.btnNewProject.Text = "C&reate New";
			this.btnNewProject.Click += new System.EventHandler(this.btnNewProject_Click);
			// 
			// lstProjects
			// 
			this.lstProjects.Location = new System.Drawing.Point(8, 20);
			this.lstProjects.Name = "lstProjects";
			this.lstProjects.Size = new System.Drawing.Size(284, 82);
			this.lstProjects.TabIndex = 29;
			// 
			// btnGetProjects
			// 
			this.btnGetProjects.Location = new System.Drawing.Point(296, 52);
			this.btnGetProjects.Name = "btnGetProjects";
			this.btnGetProjects.Size = new System.Drawing.Size(84, 24);
			this.btnGetProjects.TabIndex = 30;
			this.btnGetProjects.Text = "Get &Projects";
			this.btnGetProjects.Click += new System.EventHandler(this.btnGetProjects_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label11);
			this.groupBox4.Controls.Add(this.txtWSDLUser);
			this.groupBox4.Controls.Add(this.label13);
			this.groupBox4.Controls.Add(this.txtWSDLDomain);
			this.groupBox4.Controls.Add(this.txtWSDLPass);
			this.groupBox4.Controls.Add(this.label12);
			this.groupBox4.Location = new System.Drawing.Point(12, 48);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(208, 108);
			this.groupBox4.TabIndex = 26;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Reporting Server Credentials";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(12, 28);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(84, 16);
			this.label11.TabIndex = 8;
			this.label11.Text = "User Name";
			// 
			// txtWSDLUser
			// 
			this.txtWSDLUser.Location = new System.Drawing.Point(96, 28);
			this.txtWSDLUser.Name = "txtWSDLUser";
			this.txtWSDLUser.Size = new System.Drawing.Size(96, 20);
			this.txtWSDLUser.TabIndex = 26;
			this.txtWSDLUser.Text = "";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(12, 76);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(84, 16);
			this.label13.TabIndex = 12;
			this.label13.Text = "User Domain";
			// 
			// txtWSDLDomain
			// 
			this.txtWSDLDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtWSDLDomain.Location = new System.Drawing.Point(96, 76);
			this.txtWSDLDomain.Name = "txtWSDLDomain";
			this.txtWSDLDomain.Size = new System.Drawing.Size(96, 20);
			this.txtWSDLDomain.TabIndex = 28;
			this.txtWSDLDomain.Text = "";
			// 
			// txtWSDLPass
			// 
			this.txtWSDLPass.Location = new System.Drawing.Point(96, 52);
			this.txtWSDLPass.Name = "txtWSDLPass";
			this.txtWSDLPass.PasswordChar = '*';
			this.txtWSDLPass.Size = new System.Drawing.Size(96, 20);
			this.txtWSDLPass.TabIndex = 27;
			this.txtWSDLPass.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(12, 52);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(84, 16);
			this.label12.TabIndex = 10;
			this.label12.Text = "User Password";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(16, 24);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(84, 16);
			this.label10.TabIndex = 6;
			this.label10.Text = "Web Svc. URL";
			// 
			// txtReportFileName
			// 
			this.txtReportFileName.Location = new System.Drawing.Point(104, 20);
			this.txtReportFileName.Name = "txtReportFileName";
			this.txtReportFileName.Size = new System.Drawing.Size(516, 20);
			this.txtReportFileName.TabIndex = 25;
			this.txtReportFileName.Text = "";
			this.txtReportFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtReportFileName_KeyDown);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.rbLandscape);
			this.groupBox6.Controls.Add(this.rbPortrait);
			this.groupBox6.Location = new System.Drawing.Point(524, 8);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(124, 72);
			this.groupBox6.TabIndex = 32;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Report Orientation";
			this.groupBox6.Visible = false;
			// 
			// rbLandscape
			// 
			this.rbLandscape.Enabled = false;
			this.rbLandscape.Location = new System.Drawing.Point(12, 44);
			this.rbLandscape.Name = "rbLandscape";
			this.rbLandscape.Size = new System.Drawing.Size(104, 16);
			this.rbLandscape.TabIndex = 5;
			this.rbLandscape.Text = "Landscape";
			// 
			// rbPortrait
			// 
			this.rbPortrait.Checked = true;
			this.rbPortrait.Enabled = false;
			this.rbPortrait.Location = new System.Drawing.Point(12, 24);
			this.rbPortrait.Name = "rbPortrait";
			this.rbPortrait.Size = new System.Drawing.Size(104, 16);
			this.rbPortrait.TabIndex = 4;
			this.rbPortrait.TabStop = true;
			this.rbPortrait.Text = "Portrait";
			// 
			// btnGenerateRDL
			// 
			this.btnGenerateRDL.Location = new System.Drawing.Point(416, 592);
			this.btnGenerateRDL.Name = "btnGenerateRDL";
			this.btnGenerateRDL.Size = new System.Drawing.Size(72, 24);
			this.btnGenerateRDL.TabIndex = 32;
			this.btnGenerateRDL.Text = "&Create .rdl";
			this.btnGenerateRDL.Click += new System.EventHandler(this.btnGenerateRDL_Click);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(664, 621);
			this.Controls.Add(this.btnGenerateRDL);
			this.Controls.Add(this.groupBox6);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txtReportAuthor);
			this.Controls.Add(this.txtReportDescription);
			this.Controls.Add(this.txtReportName);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnRun);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Reporting Services Publisher";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgSQLParameters)).EndInit();
			this.pnlSQLTest.ResumeLayout(false);
			this.pnlWin.ResumeLayout(false);
			this.pnlSQL.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The STAThread attribute on Main gives the form and its file dialogs the
			// single-threaded apartment they need.
			Application.Run(new frmMain());
		}
		#endregion

		#region Events
		/// <summary>
		/// Clears the path and marks the settings as changed before the dialog is shown. The FileOk
		/// handler wired to openFileDialog runs inside ShowDialog.
		/// </summary>
		private void btnOpenRDL_Click(object sender, System.EventArgs e)
		{
			txtRDLFile.Text = "";
			hasChanged = true;
			btnVSEdit.Enabled = false;
			openFileDialog.Filter = "RDL Files|*.rdl";
			openFileDialog.ShowDialog();
			// hasChanged was set true above and nothing here clears it. The error can therefore
			// appear only if code run during ShowDialog reset hasChanged while the report name is
			// still empty.
			if(txtReportName.Text == "" && !hasChanged)
			{
				MessageBox.Show("Could not read the report name from the .rdl file !", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);	
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Returns true only when the user confirms a file and DoReportSyntax returns non-empty
		/// text. RDLFileName and txtRDLFile are updated as soon as the file opens, and hasChanged
		/// is cleared and VSEdit enabled whenever a file was opened, whatever the outcome. If the
		/// dialog is cancelled, it returns false and changes nothing.
		/// </summary>
		private bool GenerateRDL(int reptype, ref string RDLFileName)
		{
			bool success = false;
			System.IO.Stream myStream;
			System.IO.StreamWriter sw;
			SQLReport sqlreport;

			// SQL authentication uses the user/password overload. Windows authentication uses the
			// overload that also takes the domain. Both pass the query-test login and the
			// parameter table.
			if(chkLoginSQL.Checked)
				sqlreport = new SQLReport(txtServer.Text, txtDatabase.Text, txtSQLUser.Text, txtSQLPass.Text, 
					txtSQLQuery.Text, txtSQLUserTest.Text, txtSQLPassTest.Text, ParamTable);
			else
				sqlreport = new SQLReport(txtServer.Text, txtDatabase.Text, txtWINUser.Text, txtWINPass.Text,
					txtWINDomain.Text, txtSQLQuery.Text, txtSQLUserTest.Text, txtSQLPassTest.Text, ParamTable);

			// Suggests the current .rdl path so that regenerating overwrites the same file by
			// default.
			saveFileDialog.Filter="Report Definition Files|*.rdl";
			if(txtRDLFile.Text != "")
				saveFileDialog.FileName = txtRDLFile.Text;

			if(saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "" )
			{
				if((myStream = saveFileDialog.OpenFile()) != null)
				{
					this.Cursor = Cursors.WaitCursor;
					this.Refresh();
					RDLFileName = saveFileDialog.FileName;
					txtRDLFile.Text = RDLFileName;
					// reptype is passed through unchanged: 1 for a table, 2 for a list.
					string rdlreport = sqlreport.DoReportSyntax(reptype, 
						txtReportName.Text, txtReportDescription.Text, txtReportAuthor.Text, ParamTable);
					// An empty result is treated as the template file not being found, and nothing
					// is written to the stream.
					if(rdlreport != "")
					{
						success = true;
						sw = new System.IO.StreamWriter(myStream);
						sw.Write(rdlreport );
						sw.Close();
					}
					else
					{
						success = false;
						MessageBox.Show("The Table.template file could not be located in the execution folder !", 
							"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);	
					}

					myStream.Close();
					hasChanged = false;
					btnVSEdit.Enabled = true;
					this.Cursor = Cursors.Default;
				}
			}

			return success;
		}

		/// <summary>
		/// Passing false skips the project-selection check, so a file can be generated without a
		/// report server. rbTable starts checked in the designer and its group is hidden and
		/// disabled, so reptype is 1 unless code elsewhere changes it. The return value is not
		/// used.
		/// </summary>
		private void btnGenerateRDL_Click(object sender, System.EventArgs e)
		{
			// Verify settings
			if(VerifySettings(false))
			{
				int reptype;
				string RDLFileName = "";
				if(rbTable.Checked) 
					reptype = 1;
				else
					reptype = 2;

				GenerateRDL(reptype, ref RDLFileName);
			}
		}

		/// <summary>
		/// The publish path: validate including the project, regenerate the .rdl only if something
		/// changed, replace the report on the server, then store the data source login for it.
		/// </summary>
		private void btnRun_Click(object sender, System.EventArgs e)
		{
			// Verify settings
			if(VerifySettings(true))
			{
				int reptype;
				string RDLFileName ="";
				bool rdlOK = false;

				if(rbTable.Checked) 
					reptype = 1;
				else
					reptype = 2;

				// If there have been conditions chanhed then we must re-generate the rdl report
				if(hasChanged)
					rdlOK = GenerateRDL(reptype, ref RDLFileName);
				else
				{
					// Nothing changed since the last generation or file pick, so the path already
					// shown is published as it is.
					RDLFileName = txtRDLFile.Text;
					rdlOK = true;
				}

				if(rdlOK)
				{
					// RDLFilename will be set if the GenerateRDL method was called
					bool success = false;
					this.Cursor = Cursors.WaitCursor;
					SoapInterface oSOAP = new SoapInterface(txtReportFileName.Text, txtWSDLUser.Text, 
						txtWSDLPass.Text, txtWSDLDomain.Text);
					// Its result is overwritten on the next line, so a failed removal (for
					// example, a report that was never published) does not stop the publish.
					success = oSOAP.UnPublishReport(txtReportName.Text, lstProjects.Text);
					success = oSOAP.PublishReport(txtReportName.Text, RDLFileName, lstProjects.Text);
					this.Cursor = Cursors.Default;

					if(success)
					{
						this.Cursor = Cursors.WaitCursor;
						// The first argument tells StoreCredentials whether the login is Windows.
						// The SQL case sends an empty domain.
						if(chkLoginSQL.Checked)
							success = oSOAP.StoreCredentials(false, txtReportName.Text, lstProjects.Text,
								txtSQLUser.Text, txtSQLPass.Text, "");
						else
							success = oSOAP.StoreCredentials(true, txtReportName.Text, lstProjects.Text, 
								txtWINUser.Text, txtWINPass.Text, txtWINDomain.Text);

						this.Cursor = Cursors.Default;
				
						if(success)
							MessageBox.Show(RDLFileName + " file has been created and published !");	
						else
							MessageBox.Show("The report has been published, but its data source credentials could not be stored !", "Error", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);	
					}
					else
						MessageBox.Show("The report could not be published !", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);	
				}
			}
		}

		bool VerifySettings(bool WithPublish)
		{
			int ParamCount = 0;
			bool verified = true;

			// If the query (or connection settings) have been changed then verify for parameters!
			if(hasChanged)
			{
				this.Cursor = Cursors.WaitCursor;
				// ParamCount enters as 0, as GetParameters requires, and is then reused as the
				// loop index. An empty query gives null, which skips this check; the blank-query
				// check further down catches that case.
				param = GetParameters(txtSQLQuery.Text.Trim(), ref ParamCount);
				if(param != null)
				{
					for(ParamCount = 0; ParamCount < param.Length; ParamCount++)
					{
						if(ParamTable.Rows.Find(param[ParamCount]) == null)
						{
							verified = false;
							break;
						}
					}
				}
				this.Cursor = Cursors.Default;
			}

			if(verified)
			{
				// Reset so that only passing every remaining check returns true.
				verified = false;
				// Skips the server round trip once a check has succeeded for the current server
				// and database text.
				if(!bVerifiedDatabase)
				{
					this.Cursor = Cursors.WaitCursor; 
					bVerifiedDatabase = SQLReport.VerifyDatabase(txtServer.Text, txtDatabase.Text, 
						txtSQLUserTest.Text, txtSQLPassTest.Text);	
					this.Cursor = Cursors.Default;
				}

				if(bVerifiedDatabase)
				{
					if(txtSQLQuery.Text.Trim() != "")
					{
						if((WithPublish && lstProjects.SelectedIndex >= 0) || !WithPublish)
						{
							if(txtReportName.Text.Trim() != "")
							{
								if(txtReportDescription.Text.Trim() != "")
								{
									verified = true;
								}
								else
								{
									MessageBox.Show("The report description can not be blank !", "Error", 
										MessageBoxButtons.OK, MessageBoxIcon.Error);	
									txtReportDescription.Focus();
								}
							}
							else
							{
								MessageBox.Show("The report name can not be blank !", "Error", 
									MessageBoxButtons.OK, MessageBoxIcon.Error);	
								txtReportName.Focus();
							}
						}
						else
							MessageBox.Show("No project is currently selected ! Can not perform operation !", "Error", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);	
					}
					else
						MessageBox.Show("The query can not be blank !", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);	
				}
				else
					MessageBox.Show("The specified database can not be reached !", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);	
			}
			else
				MessageBox.Show("Not all query parameters have been defined !", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);	
			
			return verified;
		}

		/// <summary>
		/// The two checkboxes behave as an exclusive pair. Setting the other box's Checked fires
		/// its handler, which sets this one to the value it already has, so no further event
		/// follows and the recursion stops. Trying to clear the checked box switches to the other
		/// mode instead, so one mode is always selected.
		/// </summary>
		private void chkLoginWI_CheckedChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
			if(chkLoginWI.Checked)
			{
				chkLoginSQL.Checked = false;
				pnlSQL.Enabled = false;
				pnlWin.Enabled = true;
				txtWINUser.Focus();
			}
			else
			{
				chkLoginSQL.Checked = true;
				pnlSQL.Enabled = true;
				pnlWin.Enabled = false;
			}
		}

		private void chkLoginSQL_CheckedChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
			if(chkLoginSQL.Checked)
			{
				chkLoginWI.Checked = false;
				pnlSQL.Enabled = true;
				pnlWin.Enabled = false;
				txtSQLUser.Focus();
			}
			else
			{
				chkLoginWI.Checked = true;
				pnlSQL.Enabled = false;
				pnlWin.Enabled = true;
			}
		}

		/// <summary>
		/// Any key in the web service URL box drops the fetched projects. A project listed for an
		/// old URL then cannot stay selected, and publishing needs Get Projects to be run again.
		/// </summary>
		private void txtReportFileName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.lstProjects.Items.Clear();
		}

		/// <summary>
		/// Makes the path box read-only to the keyboard, so the path changes only through the open
		/// dialog or GenerateRDL.
		/// </summary>
		private void txtRDLFile_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		
			e.Handled = true;
		}

		/// <summary>
		/// Also needed because marking KeyDown as handled does not stop the typed character from
		/// reaching the box.
		/// </summary>
		private void txtRDLFile_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Turns any cell move into a whole-row selection anchored on column 0, so the row the user
		/// sees matches the CurrencyManager position used by Edit and Delete. It does nothing when
		/// the table is empty.
		/// </summary>
		private void dgSQLParameters_CurrentCellChanged(object sender, System.EventArgs e)
		{
			if(ParamTable.Rows.Count != 0)
			{
				// the current row of the binding, which a rebound grid has not taken yet
				int iRow = this.dgSQLParameters.BindingContext[this.oDataView].Position;
				this.dgSQLParameters.Select(iRow);
				this.dgSQLParameters.CurrentCell=new DataGridCell(iRow, 0);
			}
		}

		private void dgSQLParameters_Enter(object sender, System.EventArgs e)
		{
			// Selects the current row as soon as the grid gets focus.
			dgSQLParameters_CurrentCellChanged(this.dgSQLParameters, EventArgs.Empty);	
		}

		public static string[] GetParameters(string SQLQuery, ref int iCount)
		{
			int i;
			char[] del = {' '};
			string[] temparray = null;

			if(SQLQuery != "")
			{
				// Remove all spaces around '=']
				string[] paramlist;
				string[] querylist = SQLQuery.Replace(" = ", "=").Trim().Split(del);
				for(i = 0; i< querylist.Length; i++)
				{
					// The delimiter array is reused: after the space split it now splits each
					// token on '='.
					del[0] = '=';
					paramlist = querylist[i].Split(del);
					if(paramlist[paramlist.Length-1].StartsWith("@"))
						iCount++;
				}

				temparray = new string[iCount];
				// Reset so that the second pass can use the count as the write index.
				iCount = 0;
				for(i = 0; i < querylist.Length; i++)
				{
					del[0] = '=';
					paramlist = querylist[i].Split(del);
					if(paramlist[paramlist.Length-1].StartsWith("@"))
					{
						temparray[iCount] = paramlist[paramlist.Length-1]; 
						temparray[iCount] = temparray[iCount].Replace("(","");
						temparray[iCount] = temparray[iCount].Replace(")","");
						iCount++;
					}
				}
			}

			return temparray;

		}

		/// <summary>
		/// Only the last row may be removed, which keeps the indexes of the remaining rows and the
		/// dataset-name suffixes they carry stable.
		/// </summary>
		private void btnSQLParamDelete_Click(object sender, System.EventArgs e)
		{
			// Identify position in data grid.
			// Create new binding manager based on the grid's 
			//BindingContext.
			CurrencyManager oCr = (CurrencyManager)this.dgSQLParameters.BindingContext[this.oDataView];
			if(oCr.Position>=0)
			{
				if(oCr.Position == oCr.Count-1)
				{
					hasChanged = true;
					btnVSEdit.Enabled = false;
					this.dgSQLParameters.DataSource = null;
					ParamTable.Rows.RemoveAt(oCr.Position);	
					this.dgSQLParameters.DataSource = this.oDataView;
					this.dgSQLParameters_CurrentCellChanged(this.dgSQLParameters, EventArgs.Empty);	
				}
				else
					MessageBox.Show("You can only delete the last parameter !", "Error", MessageBoxButtons.OK, 
						MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Writes the dialog's values into a new row or, when Edit is true, into the existing row
		/// at index iCount. The same iCount becomes the suffix of the query dataset names. When
		/// adding, it is the parameter's position in the query; for the second parameter, for
		/// example, the names are "RecordsDataSetParam1" and "RecordsDataSetParamDef1". Only the
		/// fields for the chosen value and default kinds are filled, so fields for other kinds stay
		/// empty.
		/// </summary>
		void AddParameter(frmParameters fParameters, ref int iCount, bool Edit)
		{
			this.Cursor = Cursors.WaitCursor;
		
			DataRow oNewRow;
			if(!Edit)
				oNewRow = ParamTable.NewRow();
			else
			{
				// When editing, columns other than ParamName are cleared first so that fields from
				// a previously chosen kind do not linger.
				oNewRow = ParamTable.Rows[iCount];
				for(int i = 1; i< ParamTable.Columns.Count; i++)
					oNewRow[i] = null;
			}
					
			oNewRow["ParamName"] = fParameters.txtParamName.Text;
			oNewRow["ParamType"] = fParameters.cmbParamType.Text;
			oNewRow["ParamPrompt"] = fParameters.txtParamPrompt.Text;

			if(fParameters.rbValNone.Checked)
				oNewRow["ValueType"] = "0";
			else if(fParameters.rbValNonQuery.Checked)
			{
				string sLabels="";
				string sValues="";
				oNewRow["ValueType"] = "1";

				// Builds parallel comma-separated strings. Rows with labels "Low" and "High" and
				// values 1 and 2 give "Low,High" and "1,2".
				foreach(DataRow oItem in fParameters.ParamValues.Rows)
				{
					if(sLabels == "")
					{
						sLabels = oItem["ParamLabel"].ToString();
						sValues = oItem["ParamValue"].ToString();
					}
					else
					{
						sLabels = sLabels + "," + oItem["ParamLabel"].ToString();
						sValues = sValues + "," + oItem["ParamValue"].ToString();
					}				
				}

				oNewRow["ValueNonQueryLabels"] = sLabels;
				oNewRow["ValueNonQueryValues"] = sValues;
			}
			else if(fParameters.rbValQuery.Checked)
			{
				oNewRow["ValueType"] = "2";
				oNewRow["ValueQueryDS"] = "RecordsDataSetParam" + iCount.ToString();
				oNewRow["ValueQueryValueFields"] = fParameters.cmbValQueryValueField.Text;
				oNewRow["ValueQueryLabelFields"] = fParameters.cmbValQueryLabelField.Text;
				oNewRow["ValueQuery"] = fParameters.txtParamSQL.Text;
			}

			if(fParameters.rbDefNone.Checked)
				oNewRow["DefType"] = "0";
			else if(fParameters.rbDefNonQuery.Checked)
			{
				oNewRow["DefType"] = "1";
				oNewRow["DefNonQueryValue"] = fParameters.txtDefNonQueryValue.Text;
			}
			else if(fParameters.rbDefQuery.Checked)
			{
				oNewRow["DefType"] = "2";
				oNewRow["DefQueryDS"] = "RecordsDataSetParamDef" + iCount.ToString();
				oNewRow["DefQueryValueField"] = fParameters.cmbDefQueryValueField.Text;
				oNewRow["DefQuery"] = fParameters.txtDefParamSQL.Text;
			}

			if(!Edit)
			{
				// Mono's grid loses track of rows added or removed while it is bound: change them unbound
				this.dgSQLParameters.DataSource = null;
				ParamTable.Rows.Add(oNewRow);
				this.dgSQLParameters.DataSource = this.oDataView;
			}

			// Re-selects the current row after the rebind or the in-place change.
			this.dgSQLParameters_CurrentCellChanged(this.dgSQLParameters, EventArgs.Empty);	
			hasChanged = true;
			btnVSEdit.Enabled = false;
			fParameters.Dispose();

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the dialog pre-filled from the selected row and writes the result back into that
		/// same row, at the same index.
		/// </summary>
		private void btnSQLParamEdit_Click(object sender, System.EventArgs e)
		{
			// Identify position in data grid.
			// Create new binding manager based on the grid's 
			//BindingContext.
			CurrencyManager oCr = (CurrencyManager)this.dgSQLParameters.BindingContext[this.oDataView];
			if(oCr.Position>=0)
			{
				int ParamCount = oCr.Position;
				frmParameters fParameters = new frmParameters(ParamTable.Rows[oCr.Position], txtServer.Text, 
					txtDatabase.Text, txtSQLUserTest.Text, txtSQLPassTest.Text);
				fParameters.ShowDialog();
				this.Refresh();
			
				if(fParameters.bOK)
					AddParameter(fParameters, ref ParamCount, true);

				fParameters.Dispose();
			}
		}

		private void btnSQLParamAdd_Click(object sender, System.EventArgs e)
		{
			if(txtDatabase.Text.Trim() != "")
			{
				if(!bVerifiedDatabase)
				{
					this.Cursor = Cursors.WaitCursor; 
					bVerifiedDatabase = SQLReport.VerifyDatabase(txtServer.Text, txtDatabase.Text, 
						txtSQLUserTest.Text, txtSQLPassTest.Text);	
					this.Cursor = Cursors.Default;
				}

				if(bVerifiedDatabase)
				{
					if(txtSQLQuery.Text.Trim() != "")
					{
						this.Cursor = Cursors.WaitCursor;
						int ParamCount = 0;
						param = GetParameters(txtSQLQuery.Text.Trim(), ref ParamCount);
						if(param != null)
						{
							bool bFound = true;
							for(ParamCount = 0; ParamCount < param.Length; ParamCount++)
							{
								if(ParamTable.Rows.Find(param[ParamCount]) == null)
								{
									bFound = false;
									break;
								}
							}

							if(!bFound)
							{
								frmParameters fParameters = new frmParameters(param[ParamCount],txtServer.Text, 
									txtDatabase.Text, txtSQLUserTest.Text, txtSQLPassTest.Text);
								fParameters.ShowDialog();
								this.Refresh();

								if(fParameters.bOK)
									AddParameter(fParameters, ref ParamCount, false);

								fParameters.Dispose();
							}
							else
								MessageBox.Show("All query parameters have already been defined !", "Error", 
									MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						this.Cursor = Cursors.Default;
					}
					else
						MessageBox.Show("The query can not be blank !", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					MessageBox.Show("The specified database can not be reached !", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
				MessageBox.Show("The database field is empty !", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void txtSQLQuery_TextChanged(object sender, System.EventArgs e)
		{
			// if the sql query has been changed the previouslygenerated connection data become in valid!
			this.ParamTable.Clear();
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtDatabase_TextChanged(object sender, System.EventArgs e)
		{
			// User type into the database field so the flag to make sure the database is set as we wil ...
			//we should then re-verify the server/database before it is used!
			bVerifiedDatabase = false;
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtServer_TextChanged(object sender, System.EventArgs e)
		{
			// User type into the server field so the flag to make sure the database is set as we will ...
			//we should then re-verify the server/database before it is used!
			bVerifiedDatabase = false;
			hasChanged = true;
			btnVSEdit.Enabled = false;	
		}

		/// <summary>
		/// Makes sure the settings key and every value ReadRegistryValues reads exist before it
		/// runs. Writing under HKEY_LOCAL_MACHINE normally requires administrative rights. If the
		/// key exists but lacks a value, GetValue returns null and the ToString call in
		/// ReadRegistryValues throws.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Opens registry key and sees if it already exists or not
			// creates the configuration key with default values if it is not found
			RegistryKey OurKey = Registry.LocalMachine.OpenSubKey("Software\\SQL Reporting Server Publisher");
			if(OurKey != null)
			{
				// Key already exists so close it and carry on
				OurKey.Close();
			}
			else
			{
				// Key does not exist so create it and set default values
				// for most common configurations
				OurKey = Registry.LocalMachine.CreateSubKey("Software\\SQL Reporting Server Publisher"); 
				OurKey.SetValue("Server", "(LOCAL)");
				OurKey.SetValue("Database", "");
				OurKey.SetValue("SQLUser", "sa");
				OurKey.SetValue("SQLPass", "");
				OurKey.SetValue("WINUser", "");
				OurKey.SetValue("WINPass", "");
				OurKey.SetValue("WINDomain", "EXAMPLEDOMAIN");
				OurKey.SetValue("SQLUserTest", "");
				OurKey.SetValue("SQLPassTest", "");
				OurKey.SetValue("ReportFileName", "http://localhost/reportserver/reportservice.asmx?WSDL");
				OurKey.SetValue("WSDLUser", "");
				OurKey.SetValue("WSDLPass", "");
				OurKey.SetValue("WSDLDomain", "");
				OurKey.Close();
			}

			ReadRegistryValues();

			// Applied after the registry values are read, so a saved server is replaced by
			// "(LOCAL)", and that is the value saved again on closing.
			if(isDemo)
			{
				// Can only access local database in demo mode
				txtServer.Enabled = false;
				txtServer.Text = "(LOCAL)";
			}
		}

		/// <summary>
		/// Password values are decrypted with the same key that SaveRegistryValues uses to encrypt
		/// them.
		/// </summary>
		private void ReadRegistryValues()
		{
			RegistryKey OurKey = Registry.LocalMachine.OpenSubKey("Software\\SQL Reporting Server Publisher");
			txtServer.Text = OurKey.GetValue("Server").ToString();
			txtDatabase.Text = OurKey.GetValue("Database").ToString();
			txtSQLUser.Text = OurKey.GetValue("SQLUser").ToString();
			txtSQLPass.Text = oEncryption.Decrypting(OurKey.GetValue("SQLPass").ToString(), cEncryptionKey);
			txtWINUser.Text = OurKey.GetValue("WINUser").ToString();
			txtWINPass.Text = oEncryption.Decrypting(OurKey.GetValue("WINPass").ToString(), cEncryptionKey);
			txtWINDomain.Text = OurKey.GetValue("WINDomain").ToString();
			txtSQLUserTest.Text = OurKey.GetValue("SQLUserTest").ToString();
			txtSQLPassTest.Text = oEncryption.Decrypting(OurKey.GetValue("SQLPassTest").ToString(), cEncryptionKey);
			txtReportFileName.Text = OurKey.GetValue("ReportFileName").ToString();
			txtWSDLUser.Text = OurKey.GetValue("WSDLUser").ToString();
			txtWSDLPass.Text = oEncryption.Decrypting(OurKey.GetValue("WSDLPass").ToString(), cEncryptionKey);
			txtWSDLDomain.Text = OurKey.GetValue("WSDLDomain").ToString();
			OurKey.Close();
		}

		/// <summary>
		/// Runs only from Closing. The report name, query and parameters are not saved, so they
		/// start empty on every run.
		/// </summary>
		private void SaveRegistryValues()
		{
			// Instead of writing to registry everytime a user entry is changed we use
			// the Form Closing event to save the final value
			// Defensive programming
			RegistryKey OurKey = Registry.LocalMachine.CreateSubKey("Software\\SQL Reporting Server Publisher"); 
			OurKey.SetValue("Server", txtServer.Text);
			OurKey.SetValue("Database", txtDatabase.Text);
			OurKey.SetValue("SQLUser", txtSQLUser.Text);
			OurKey.SetValue("SQLPass", oEncryption.Encrypting(txtSQLPass.Text, cEncryptionKey) );
			OurKey.SetValue("WINUser", txtWINUser.Text);
			OurKey.SetValue("WINPass", oEncryption.Encrypting(txtWINPass.Text, cEncryptionKey) );
			OurKey.SetValue("WINDomain", txtWINDomain.Text);
			OurKey.SetValue("SQLUserTest", txtSQLUserTest.Text);
			OurKey.SetValue("SQLPassTest", oEncryption.Encrypting(txtSQLPassTest.Text, cEncryptionKey) );
			OurKey.SetValue("ReportFileName", txtReportFileName.Text);
			OurKey.SetValue("WSDLUser", txtWSDLUser.Text);
			OurKey.SetValue("WSDLPass", oEncryption.Encrypting(txtWSDLPass.Text, cEncryptionKey) );
			OurKey.SetValue("WSDLDomain", txtWSDLDomain.Text);	
			OurKey.Close();
	
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SaveRegistryValues();
		}

		/// <summary>
		/// Lists the folders at the root path "/". The list is cleared before the result is
		/// checked, so a failed call leaves it empty.
		/// </summary>
		private void btnGetProjects_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			SoapInterface oSOAP = new SoapInterface(txtReportFileName.Text, txtWSDLUser.Text, 
				txtWSDLPass.Text, txtWSDLDomain.Text);
			string[] projects = oSOAP.GetProjects("/");
			this.lstProjects.Items.Clear();
			this.Cursor = Cursors.Default;
			if(projects != null)
			{
				for(int i = 0; i < projects.Length; i++)
					lstProjects.Items.Add(projects[i]);
			}
			else
				MessageBox.Show("Could not connect to the specified web service ! Please check the it's url and credentials !", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void btnNewProject_Click(object sender, System.EventArgs e)
		{
			bool ret = false;

			frmGetString fGetString = new frmGetString();
			fGetString.ShowDialog();
			this.Refresh();

			if(fGetString.bOK)
			{
				this.Cursor = Cursors.WaitCursor;
				SoapInterface oSOAP = new SoapInterface(txtReportFileName.Text, txtWSDLUser.Text, 
					txtWSDLPass.Text, txtWSDLDomain.Text);
				// On success, the project list is fetched again so that the new folder can be
				// selected.
				ret = oSOAP.CreateProject(fGetString.txtProject.Text);
				this.Cursor = Cursors.Default;
				if(ret)
					this.btnGetProjects_Click(this.btnGetProjects, EventArgs.Empty); 
				else
					MessageBox.Show("Could not create the specified project folder !", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			fGetString.Dispose();
		}

		private void txtReportDescription_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtReportAuthor_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		/// <summary>
		/// The data source logins are passed to SQLReport in GenerateRDL, so changing them requires
		/// a new .rdl.
		/// </summary>
		private void txtSQLUser_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtSQLPass_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtWINUser_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtWINPass_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		private void txtWINDomain_TextChanged(object sender, System.EventArgs e)
		{
			hasChanged = true;
			btnVSEdit.Enabled = false;
		}

		/// <summary>
		/// Runs only when the .rdl on disk matches the current settings. It copies the file to the
		/// temp folder, writes a solution and report project around it from resource templates,
		/// opens the solution and waits for it to exit, then moves the edited copy back over the
		/// original. For "C:\r\Sales.rdl", RDLDir is "C:\r\" and RDLFileName is "Sales", giving
		/// "Sales.sln" and "Sales.rptproj".
		/// </summary>
		private void btnVSEdit_Click(object sender, System.EventArgs e)
		{
			if(!hasChanged)
			{
				this.Cursor = Cursors.WaitCursor;

				string RDLFileName = this.txtRDLFile.Text.Substring(this.txtRDLFile.Text.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				string RDLDir = this.txtRDLFile.Text.Substring(0, this.txtRDLFile.Text.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				string TempDir = System.IO.Path.GetTempPath();
			
				// Needs a '.' in the file name; without one, LastIndexOf returns -1 and Substring
				// throws.
				RDLFileName = RDLFileName.Substring(0, RDLFileName.LastIndexOf("."));
				System.IO.File.Copy(RDLDir+RDLFileName+".rdl",TempDir+RDLFileName+".rdl",true);

				System.IO.StreamWriter sw;
				Assembly myAssembly = Assembly.GetExecutingAssembly();

				ResourceManager rm = new ResourceManager("SQLRepServ.SQLResources" ,myAssembly);
				string sSln = rm.GetString("solution");
				string sProj = rm.GetString("project");

				// Puts the report's file and project names into the template text in place of the
				// resource placeholders.
				sProj = sProj.Replace("reportname.rdl", RDLFileName + ".rdl");
				sSln = sSln.Replace("ProjectName", RDLFileName);

				sw = new System.IO.StreamWriter(TempDir+RDLFileName+".sln");
				sw.Write(sSln);
				sw.Close();

				sw = new System.IO.StreamWriter(TempDir+RDLFileName+".rptproj");
				sw.Write(sProj);
				sw.Close();

				this.Cursor = Cursors.Default;
				this.WindowState = FormWindowState.Minimized;
				try
				{
					System.Diagnostics.Process p = System.Diagnostics.Process.Start(TempDir+RDLFileName+".sln");
					p.WaitForExit();
				}
				catch
				{
					MessageBox.Show("Could not open the .sln file. Please verify that Visual Studio.NET is installed on your machine !",
						"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);	
				}
				finally
				{
					this.WindowState = FormWindowState.Normal;
					System.IO.File.Delete(TempDir+RDLFileName+".sln");
					System.IO.File.Delete(TempDir+RDLFileName+".suo");
					System.IO.File.Delete(TempDir+RDLFileName+".rptproj");
					System.IO.File.Delete(TempDir+RDLFileName+".rptproj.user");
					System.IO.File.Delete(RDLDir+RDLFileName+".rdl");
					System.IO.File.Move(TempDir+RDLFileName+".rdl", RDLDir+RDLFileName+".rdl");
				}
			}
		}
		#endregion
	}
}
