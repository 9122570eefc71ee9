using System;
using System.Xml;

namespace SQLRepServ
{
	public partial class frmMain
	{
		private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Take the chosen .rdl and read its report name from the Value of the Textbox named ReportName,
			// as Table.template writes it; an unreadable file leaves the name empty
			txtRDLFile.Text = openFileDialog.FileName;
			txtReportName.Text = "";
			try
			{
				XmlDocument RDLDocument = new XmlDocument();
				RDLDocument.Load(openFileDialog.FileName);
				XmlNode ReportNameValue = RDLDocument.SelectSingleNode("//*[local-name()='Textbox'][@Name='ReportName']/*[local-name()='Value']");
				if(ReportNameValue != null)
					txtReportName.Text = ReportNameValue.InnerText;
			}
			catch(XmlException)
			{
			}
			hasChanged = false;
			btnVSEdit.Enabled = true;
		}
	}
}
