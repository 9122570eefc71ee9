/*
 * Tests how frmMain keeps its settings under one key in HKLM. The first start writes default
 * values, and exit writes every field back, storing passwords in a form other than the typed text.
 * A fixed server value overrides any server saved in the key. Because the key is shared machine
 * state, the tests run one at a time and delete the key when they need a clean start.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SQLRepServ.Tests
{
	public class SettingsTests
	{
		const string Key = "Software\\SQL Reporting Server Publisher";

		[Fact]
		public void FirstStartCreatesTheKeyWithDefaultsAndDemoModePinsTheServer()
		{
			// The false argument means no error is raised if the key is missing, so the next start
			// is a real first start.
			Registry.LocalMachine.DeleteSubKeyTree(Key, false);
			using (frmMain form = Ui.Start())
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(Key);
				Assert.Equal("sa", key.GetValue("SQLUser"));
				Assert.Equal("", key.GetValue("SQLPass"));
				Assert.Equal("http://localhost/reportserver/reportservice.asmx?WSDL", Ui.Get<TextBox>(form, "txtReportFileName").Text);
				Assert.Equal("EXAMPLEDOMAIN", Ui.Get<TextBox>(form, "txtWINDomain").Text);
				Assert.Equal("", Ui.Get<TextBox>(form, "txtSQLPass").Text);
			}

			// Even with a different server saved in the key, the form shows (LOCAL) and locks the
			// box against editing.
			Registry.LocalMachine.CreateSubKey(Key).SetValue("Server", "OTHERSERVER");
			using (frmMain form = Ui.Start())
			{
				Assert.Equal("(LOCAL)", Ui.Get<TextBox>(form, "txtServer").Text);
				Assert.False(Ui.Get<TextBox>(form, "txtServer").Enabled);
			}
		}

		[Fact]
		public void ExitSavesEveryFieldAndTheNextStartShowsThemWithPasswordsEncrypted()
		{
			string[] fields = { "txtDatabase", "txtSQLUser", "txtSQLPass", "txtWINUser", "txtWINPass", "txtWINDomain",
				"txtSQLUserTest", "txtSQLPassTest", "txtReportFileName", "txtWSDLUser", "txtWSDLPass", "txtWSDLDomain" };
			frmMain form = Ui.Start();
			foreach (string field in fields)
				Ui.Get<TextBox>(form, field).Text = field + "-value";
			Ui.Click(form, "btnExit");
			Assert.True(form.IsDisposed);

			RegistryKey key = Registry.LocalMachine.OpenSubKey(Key);
			Assert.Equal("txtSQLUser-value", key.GetValue("SQLUser"));
			// No stored password contains the typed text, so each one is saved in a different form
			// than it was entered.
			foreach (string password in new[] { "SQLPass", "WINPass", "SQLPassTest", "WSDLPass" })
				Assert.DoesNotContain("value", (string)key.GetValue(password));

			// A new form reading the key shows every field with its typed value, so all values,
			// passwords included, round-trip through the registry.
			using (form = Ui.Start())
				foreach (string field in fields)
					Assert.Equal(field + "-value", Ui.Get<TextBox>(form, field).Text);
			// the tests after this one start from the first start's defaults again
			Registry.LocalMachine.DeleteSubKeyTree(Key, false);
		}

		[Fact]
		public void AuthenticationCheckBoxesSwitchTheCredentialPanels()
		{
			using (frmMain form = Ui.Start())
			{
				Ui.Get<CheckBox>(form, "chkLoginWI").Checked = true;
				Assert.False(Ui.Get<CheckBox>(form, "chkLoginSQL").Checked);
				Assert.True(Ui.Get<Panel>(form, "pnlWin").Enabled);
				Assert.False(Ui.Get<Panel>(form, "pnlSQL").Enabled);

				Ui.Get<CheckBox>(form, "chkLoginWI").Checked = false;
				Assert.True(Ui.Get<CheckBox>(form, "chkLoginSQL").Checked);
				Assert.True(Ui.Get<Panel>(form, "pnlSQL").Enabled);
				Assert.False(Ui.Get<Panel>(form, "pnlWin").Enabled);
			}
		}
	}
}
