/*
 * Tests the .rdl files the program writes, either through frmMain's buttons or by calling
 * SQLReport directly. Each file is loaded as XML and queried with the report definition namespace
 * bound to the prefix r. The tests cover the Table template filled with query columns and with
 * parameters added through the Parameters dialog, XML escaping of typed text, blank-field checks,
 * optional template blocks, reading a report name back from a file, and the temporary .sln and
 * .rptproj used for editing. NewRdlFile is shared with PublishTests, which publishes the files it
 * creates.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SQLRepServ.Tests
{
	public class ReportTests
	{
		// A new .rdl path in a folder of its own.
		public static string NewRdlFile()
		{
			// A separate folder per file keeps tests from overwriting each other. The "R" plus
			// GUID name is also unique, which the VSEdit test relies on when it searches the temp
			// folder for files with that name.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, "R" + Guid.NewGuid().ToString("N") + ".rdl");
		}

		static string[] Select(XmlDocument rdl, string path)
		{
			XmlNamespaceManager names = new XmlNamespaceManager(rdl.NameTable);
			names.AddNamespace("r", "http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition");
			return rdl.SelectNodes(path, names).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
		}

		[Fact]
		public void CreateRdlWritesTheTemplateFilledFromTheDatabaseColumnsAndTheParameters()
		{
			string file = NewRdlFile();
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				// Country gets a fixed list of label and value rows, so its values DE and CA must
				// appear in the definition.
				Ui.AddParameter(form, "Country", dialog =>
				{
					dialog.rbValNonQuery.Checked = true;
					dialog.ParamValues.Rows.Add("Germany", "DE");
					dialog.ParamValues.Rows.Add("Canada", "CA");
				});
				// Minimum takes both its valid values and its default from queries. Leave moves
				// the focus off each SQL box the way a user would; Amount and Lowest, checked
				// below, are the column aliases in these two queries.
				Ui.AddParameter(form, "Minimum", dialog =>
				{
					dialog.rbValQuery.Checked = true;
					dialog.txtParamSQL.Text = "SELECT Balance AS Amount FROM Customers";
					Ui.Leave(dialog.txtParamSQL, dialog.txtParamPrompt);
					dialog.rbDefQuery.Checked = true;
					dialog.txtDefParamSQL.Text = "SELECT MIN(Balance) AS Lowest FROM Customers WHERE Country = @Country";
					Ui.Leave(dialog.txtDefParamSQL, dialog.txtParamPrompt);
				});
				Ui.Get<TextBox>(form, "txtReportName").Text = "Balances";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = "Customers by balance";

				// No message box is expected, and once the file is written the edit button must be
				// enabled.
				Assert.Empty(Ui.Click(form, "btnGenerateRDL", Ui.ChooseFile(file)));
				Assert.True(Ui.Get<Button>(form, "btnVSEdit").Enabled);
			}

			XmlDocument rdl = new XmlDocument();
			rdl.Load(file);
			// These are the Customers columns in order, and each must yield exactly one Field and
			// one TableColumn.
			string[] columns = { "CustomerID", "Name", "Country", "Balance", "Since" };
			Assert.Equal(columns, Select(rdl, "//r:DataSet[@Name='RecordsDataSet']/r:Fields/r:Field/@Name"));
			Assert.Equal(columns.Length, Select(rdl, "//r:TableColumn").Length);
			Assert.Equal(new[] { Ui.Query }, Select(rdl, "//r:DataSet[@Name='RecordsDataSet']//r:CommandText"));
			// There is one data set for the main query, plus one for Minimum's values query and
			// one for its default query, since Minimum is the only parameter that uses queries.
			Assert.Equal(new[] { "RecordsDataSet", "RecordsDataSetParam1", "RecordsDataSetParamDef1" }, Select(rdl, "//r:DataSet/@Name"));
			// The default query refers to @Country, so its data set must carry that query
			// parameter.
			Assert.Equal(new[] { "@Country" }, Select(rdl, "//r:DataSet[@Name='RecordsDataSetParamDef1']//r:QueryParameter/@Name"));
			// Parameter names come from the @ names in the main query, in order of appearance, not
			// from the prompts typed into the dialog.
			Assert.Equal(new[] { "Country", "MinBalance" }, Select(rdl, "//r:ReportParameter/@Name"));
			Assert.Equal(new[] { "DE", "CA" }, Select(rdl, "//r:ReportParameter[@Name='Country']//r:ParameterValue/r:Value"));
			// The union returns its nodes in document order, so the data set name comes before the
			// value field.
			Assert.Equal(new[] { "RecordsDataSetParam1", "Amount" }, Select(rdl, "//r:ReportParameter[@Name='MinBalance']/r:ValidValues//r:DataSetName | //r:ReportParameter[@Name='MinBalance']/r:ValidValues//r:ValueField"));
			Assert.Equal(new[] { "Lowest" }, Select(rdl, "//r:ReportParameter[@Name='MinBalance']/r:DefaultValue//r:ValueField"));
			Assert.Equal(new[] { "Balances" }, Select(rdl, "//r:Textbox[@Name='ReportName']/r:Value"));
			Assert.Equal(new[] { "Customers by balance" }, Select(rdl, "/r:Report/r:Description"));
		}

		[Fact]
		public void CreateRdlWritesQueriesAndTextsAsXmlTextAndHasNoTemplateForAList()
		{
			// The queries and texts contain <, ' and &, which must be escaped in the XML to read
			// back unchanged.
			string file = NewRdlFile(), query = "SELECT Name FROM Customers WHERE Balance < @MinBalance", values = "SELECT Balance FROM Customers WHERE Name <> 'A & B'";
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = query;
				Ui.AddParameter(form, "Min & max", dialog =>
				{
					dialog.rbValQuery.Checked = true;
					dialog.txtParamSQL.Text = values;
					Ui.Leave(dialog.txtParamSQL, dialog.txtParamPrompt);
				});
				Ui.Get<TextBox>(form, "txtReportName").Text = "Names";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = "Sales & returns";
				Assert.Empty(Ui.Click(form, "btnGenerateRDL", Ui.ChooseFile(file)));
				XmlDocument rdl = new XmlDocument();
				rdl.Load(file);
				// Both command texts read back exactly as typed, which shows they were written as
				// XML text and not as raw markup.
				Assert.Equal(new[] { query, values }, Select(rdl, "//r:CommandText"));
				Assert.Equal(new[] { "Min & max" }, Select(rdl, "//r:ReportParameter/r:Prompt"));
				Assert.Equal(new[] { "Sales & returns" }, Select(rdl, "/r:Report/r:Description"));

				// the List report type (its button is disabled) reads no template
				Ui.Get<RadioButton>(form, "rbList").Checked = true;
				Assert.Equal(new[] { "The Table.template file could not be located in the execution folder !" }, Ui.Click(form, "btnGenerateRDL", Ui.ChooseFile(NewRdlFile())));
			}
		}

		[Fact]
		public void CreateRdlRefusesABlankReportNameOrDescription()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = "SELECT Name FROM Customers";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = "Names";
				// Only the name is empty here, so only the name check can fail; the next step
				// shows that a single space also counts as a blank description.
				Assert.Equal(new[] { "The report name can not be blank !" }, Ui.Click(form, "btnGenerateRDL"));
				Ui.Get<TextBox>(form, "txtReportName").Text = "Names";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = " ";
				Assert.Equal(new[] { "The report description can not be blank !" }, Ui.Click(form, "btnGenerateRDL"));
			}
		}

		[Fact]
		public void TemplateWritesAnIfdefBlockOnlyWhenItsValueIsGiven()
		{
			using (frmMain form = Ui.StartConnected())
			{
				DataTable parameters = Ui.Parameters(form);
				// SQLReport is built directly so that DoReportSyntax can be called without a file
				// dialog, using the form's parameter table with no rows added.
				SQLReport report = new SQLReport("(LOCAL)", Ui.Database, Ui.SqlUser, Ui.SqlPassword, "SELECT Name FROM Customers", Ui.SqlUser, Ui.SqlPassword, parameters);
				XmlDocument withoutAuthor = new XmlDocument(), withAuthor = new XmlDocument();
				// The fourth argument is the author: an empty value leaves out the whole Author
				// element, while other elements such as Description are still written.
				withoutAuthor.LoadXml(report.DoReportSyntax(1, "Names", "All names", "", parameters));
				withAuthor.LoadXml(report.DoReportSyntax(1, "Names", "All names", "Ann", parameters));

				Assert.Empty(Select(withoutAuthor, "/r:Report/r:Author"));
				Assert.Equal(new[] { "All names" }, Select(withoutAuthor, "/r:Report/r:Description"));
				Assert.Equal(new[] { "Ann" }, Select(withAuthor, "/r:Report/r:Author"));
			}
		}

		[Fact]
		public void OpenRdlTakesTheFileAndReadsItsReportName()
		{
			string file = NewRdlFile();
			// A Textbox named ReportName inside the definition namespace is all the file needs for
			// its name to be read.
			File.WriteAllText(file, "<Report xmlns='http://schemas.microsoft.com/sqlserver/reporting/2003/10/reportdefinition'><Body><ReportItems>" +
				"<Textbox Name='ReportName'><Value>Sales</Value></Textbox></ReportItems></Body></Report>");
			using (frmMain form = Ui.Start())
			{
				Assert.Empty(Ui.Click(form, "btnOpenRDL", Ui.ChooseFile(file)));
				Assert.Equal("Sales", Ui.Get<TextBox>(form, "txtReportName").Text);
				Assert.Equal(file, Ui.Get<TextBox>(form, "txtRDLFile").Text);
				Assert.True(Ui.Get<Button>(form, "btnVSEdit").Enabled);

				// A Report element with no namespace and no ReportName textbox makes the read fail
				// with a message box.
				File.WriteAllText(file, "<Report/>");
				Assert.Equal(new[] { "Could not read the report name from the .rdl file !" }, Ui.Click(form, "btnOpenRDL", Ui.ChooseFile(file)));
			}
		}

		[Fact]
		public void VSEditWritesATemporarySolutionAndPutsTheRdlBackUnchanged()
		{
			// The temporary solution files take the .rdl file's name and are written to the system
			// temp folder.
			string file = NewRdlFile(), name = Path.GetFileNameWithoutExtension(file), temp = Path.GetTempPath();
			string solution = null, project = null;
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = "SELECT Name FROM Customers";
				Ui.Get<TextBox>(form, "txtReportName").Text = "Names";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = "All names";
				Ui.Click(form, "btnGenerateRDL", Ui.ChooseFile(file));
				string definition = File.ReadAllText(file);

				// The answer runs while the error box is still open, the only moment the .sln and
				// .rptproj exist; by the time the click returns they must be gone.
				string[] messages = Ui.Click(form, "btnVSEdit", message =>
				{
					solution = File.ReadAllText(temp + name + ".sln");
					project = File.ReadAllText(temp + name + ".rptproj");
				}).ToArray();

				// Opening the solution is expected to fail with exactly one message box, and the
				// temporary files must still be cleaned up.
				Assert.StartsWith("Could not open the .sln file.", messages.Single());
				Assert.Contains("\"" + name + ".rptproj\"", solution);
				Assert.Contains("<Name>" + name + ".rdl</Name>", project);
				// The .rdl must come back with exactly the same text it had before the edit.
				Assert.Equal(definition, File.ReadAllText(file));
				Assert.Empty(Directory.GetFiles(temp, name + ".*"));
			}
		}
	}
}
