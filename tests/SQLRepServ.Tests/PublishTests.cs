/*
 * Tests publishing to a report server over SOAP. Some tests drive frmMain through Ui.Click and
 * compare the message box texts it shows; others call SoapInterface directly. NewProject gives
 * each test a new, uniquely named folder on the server, so reports from different tests never
 * meet. DataSourceField reads back what the server stored for a published report's data source,
 * without going through the program's own code. Every test needs the server to be running and the
 * report login from Ui to be valid.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SQLRepServ.Tests
{
	public class PublishTests
	{
		const string Url = "http://localhost/reportserver/reportservice.asmx?WSDL";

		static SoapInterface Service()
		{
			// Each call builds a new SoapInterface with the same report login that StartConnected
			// types into the form.
			return new SoapInterface(Url, Ui.ReportUser, Ui.ReportPassword, "");
		}

		static string NewProject()
		{
			// Format N gives 32 hex digits without dashes, so "P" plus the GUID is a folder name
			// no earlier run has used; the assert stops the test at once if the server refuses to
			// create it.
			string name = "P" + Guid.NewGuid().ToString("N");
			Assert.True(Service().CreateProject(name));
			return name;
		}

		// The data source fields that the report server keeps for the report, read with a SOAP call of its own.
		static string DataSourceField(string report, string field)
		{
			WebClient client = new WebClient { Credentials = new NetworkCredential(Ui.ReportUser, Ui.ReportPassword) };
			client.Headers["Content-Type"] = "text/xml; charset=utf-8";
			XmlDocument response = new XmlDocument();
			// The SOAP envelope goes to the endpoint with ?WSDL stripped, and the server's reply
			// is parsed as XML.
			response.LoadXml(client.UploadString(Url.Replace("?WSDL", ""), "<Envelope xmlns='http://schemas.xmlsoap.org/soap/envelope/'><Body>" +
				"<GetReportDataSources xmlns='http://localhost/reportserver/'><Report>" + report + "</Report></GetReportDataSources></Body></Envelope>"));
			// local-name() matches the field whatever namespace the reply puts it in. Values from
			// all data sources are joined with commas after Distinct, so a single data source
			// gives its plain value, such as "reader", and a missing field gives an empty string.
			return string.Join(",", response.SelectNodes("//*[local-name()='" + field + "']").Cast<XmlNode>().Select(n => n.InnerText).Distinct());
		}

		[Fact]
		public void GetProjectsListsTheServersFoldersOrSaysItCannotConnect()
		{
			// The folder is created before the form starts, so the very first listing must include
			// it.
			string project = NewProject();
			using (frmMain form = Ui.StartConnected())
			{
				// An empty result means the click showed no message box at all.
				Assert.Empty(Ui.Click(form, "btnGetProjects"));
				Assert.Contains(project, Ui.Get<ListBox>(form, "lstProjects").Items.Cast<string>());

				// Only the password changes while the URL and user stay valid, so the failure
				// comes from credentials; the list must also be emptied rather than keep the
				// earlier folders.
				Ui.Get<TextBox>(form, "txtWSDLPass").Text = "wrong";
				Assert.Equal(new[] { "Could not connect to the specified web service ! Please check the it's url and credentials !" }, Ui.Click(form, "btnGetProjects"));
				Assert.Empty(Ui.Get<ListBox>(form, "lstProjects").Items);
			}
		}

		[Fact]
		public void CreateNewAsksANameCreatesTheFolderAndListsItAgain()
		{
			// The first click creates this name and must succeed; the second click reuses it, so
			// the folder already exists and creation must fail.
			string project = "N" + Guid.NewGuid().ToString("N");
			// Both clicks open a frmGetString dialog, and this answer types the name and presses
			// OK.
			Action<Form> name = dialog =>
			{
				((frmGetString)dialog).txtProject.Text = project;
				Ui.Click(dialog, "btnOK");
			};
			using (frmMain form = Ui.StartConnected())
			{
				Assert.Empty(Ui.Click(form, "btnNewProject", name));
				Assert.Contains(project, Ui.Get<ListBox>(form, "lstProjects").Items.Cast<string>());
				Assert.Equal(new[] { "Could not create the specified project folder !" }, Ui.Click(form, "btnNewProject", name));
			}
		}

		[Fact]
		public void PublishCreatesTheReportInTheSelectedProjectAndStoresTheSqlCredentials()
		{
			string project = NewProject(), file = ReportTests.NewRdlFile();
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = "SELECT Name FROM Customers";
				Ui.Get<TextBox>(form, "txtReportName").Text = "Names";
				Ui.Get<TextBox>(form, "txtReportDescription").Text = "All names";
				Ui.Get<TextBox>(form, "txtSQLUser").Text = "reader";
				Ui.Get<TextBox>(form, "txtSQLPass").Text = "reader-pass";
				// With no project selected, btnRun stops before any file dialog opens, so this
				// message box is the only dialog.
				Assert.Equal(new[] { "No project is currently selected ! Can not perform operation !" }, Ui.Click(form, "btnRun"));

				// The list has to be filled from the server before the new folder can be selected
				// in it.
				Ui.Click(form, "btnGetProjects");
				Ui.Get<ListBox>(form, "lstProjects").SelectedItem = project;
				// The save dialog is answered with the NewRdlFile path, and the success message
				// begins with that full path.
				Assert.Equal(new[] { file + " file has been created and published !" }, Ui.Click(form, "btnRun", Ui.ChooseFile(file)));
				// The server path is /folder/name, with the name taken from txtReportName, e.g.
				// "/P…/Names".
				Assert.Equal("reader", DataSourceField("/" + project + "/Names", "UserName"));
				Assert.Equal("reader-pass", DataSourceField("/" + project + "/Names", "Password"));
				// The SQL login from txtSQLUser and txtSQLPass is kept on the server as stored
				// credentials, not as Windows credentials.
				Assert.Equal("Store", DataSourceField("/" + project + "/Names", "CredentialRetrieval"));
				Assert.Equal("false", DataSourceField("/" + project + "/Names", "WindowsCredentials"));

				// published again from the same file, it replaces the report
				Assert.Equal(new[] { file + " file has been created and published !" }, Ui.Click(form, "btnRun"));
			}
		}

		[Fact]
		public void UnPublishReportOfAMissingReportFails()
		{
			// The folder exists but holds no report, so only the report name is missing.
			Assert.False(Service().UnPublishReport("Missing", NewProject()));
		}

		[Fact]
		public void StoreCredentialsForWindowsAuthenticationStoresTheDomainUser()
		{
			string project = NewProject(), file = ReportTests.NewRdlFile();
			// This minimal definition has no namespace and a single data source, which is enough
			// for PublishReport to succeed.
			File.WriteAllText(file, "<Report><DataSources><DataSource Name='RecordsDataSource'><ConnectionProperties><DataProvider>SQL</DataProvider>" +
				"<ConnectString>Server=(LOCAL)</ConnectString></ConnectionProperties></DataSource></DataSources></Report>");
			SoapInterface service = Service();
			Assert.True(service.PublishReport("Names", file, project));

			// With true as the first argument, domain and user are joined with a backslash, so
			// CORP and ann are stored as CORP\ann and flagged as Windows credentials.
			Assert.True(service.StoreCredentials(true, "Names", project, "ann", "ann-pass", "CORP"));
			Assert.Equal("CORP\\ann", DataSourceField("/" + project + "/Names", "UserName"));
			Assert.Equal("true", DataSourceField("/" + project + "/Names", "WindowsCredentials"));
			Assert.Equal("Store", DataSourceField("/" + project + "/Names", "CredentialRetrieval"));
		}
	}
}
