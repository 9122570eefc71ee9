using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// the forms share one message loop and one registry key
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SQLRepServ.Tests
{
	// Drives the program's windows as a user does: clicks a button and answers the modal dialogs it
	// opens, each in turn, from a timer that ticks inside the dialog's message loop. The logins are
	// those that stubs/start gives the stand-ins.
	static class Ui
	{
		public const string SqlUser = "sa", SqlPassword = "Demo-Pass1", Database = "SALES";
		public const string ReportUser = "report", ReportPassword = "Report-Pass1";
		public const string Query = "SELECT * FROM Customers WHERE Country = @Country AND Balance > @MinBalance";

		public static T Get<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		// The main window as Main() opens it.
		public static frmMain Start()
		{
			frmMain form = new frmMain();
			form.Show();
			Application.DoEvents();
			return form;
		}

		// The main window with the test connection to the sample database and the report server.
		public static frmMain StartConnected()
		{
			frmMain form = Start();
			Get<TextBox>(form, "txtDatabase").Text = Database;
			Get<TextBox>(form, "txtSQLUserTest").Text = SqlUser;
			Get<TextBox>(form, "txtSQLPassTest").Text = SqlPassword;
			Get<TextBox>(form, "txtWSDLUser").Text = ReportUser;
			Get<TextBox>(form, "txtWSDLPass").Text = ReportPassword;
			return form;
		}

		// Clicks the button; each dialog it opens, message boxes included, goes to the next answer.
		// Message boxes are closed after their answer, or at once when no answer is left, and their
		// texts are returned.
		public static List<string> Click(Control parent, string button, params Action<Form>[] answers)
		{
			List<string> messages = new List<string>();
			Queue<Action<Form>> next = new Queue<Action<Form>>(answers);
			HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && seen.Add(f)).ToList())
				{
					bool message = dialog.GetType().Name == "MessageBoxForm", close = message;
					if (message)
						messages.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
					if (next.Count > 0)
					{
						try
						{
							next.Dequeue()(dialog);
						}
						catch (Exception ex)
						{
							messages.Add(ex.ToString());
							close = true;
						}
					}
					else if (!message)
					{
						messages.Add("unexpected dialog " + dialog.Text);
						close = true;
					}
					if (close && !dialog.IsDisposed)
						dialog.Close();
				}
			};
			timer.Start();
			try
			{
				Get<Button>(parent, button).PerformClick();
			}
			finally
			{
				timer.Dispose();
			}
			return messages;
		}

		// Adds the query's next parameter through the Parameters dialog, given a prompt and filled by the test.
		public static List<string> AddParameter(frmMain form, string prompt, Action<frmParameters> fill = null)
		{
			return Click(form, "btnSQLParamAdd", dialog =>
			{
				frmParameters parameters = (frmParameters)dialog;
				parameters.txtParamPrompt.Text = prompt;
				if (fill != null)
					fill(parameters);
				Click(parameters, "btnOK");
			});
		}

		// The parameter rows behind the main window's grid.
		public static DataTable Parameters(frmMain form)
		{
			return ((DataView)Get<DataGrid>(form, "dgSQLParameters").DataSource).Table;
		}

		// Types the path into a file dialog and presses its Open or Save button.
		public static Action<Form> ChooseFile(string path)
		{
			return dialog =>
			{
				dialog.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
		}

		// Leaves a box the way a user does, by moving the focus on.
		public static void Leave(Control box, Control next)
		{
			box.Focus();
			Application.DoEvents();
			next.Focus();
			Application.DoEvents();
		}
	}
}
