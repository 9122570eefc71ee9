/*
 * xUnit tests of the SQL parameter grid of frmMain and its parameter dialog, and of the static
 * helpers frmMain.GetParameters, SQLReport.VerifyDatabase and SQLReport.GetFields. The form tests
 * type a query into txtSQLQuery and press Add, Edit or Delete. They then check the messages they
 * expect and the rows of the parameter table. Each form sits in a using block, so it is disposed
 * at the end. The helper tests call the static methods directly with server "(LOCAL)" and a SQL
 * login.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SQLRepServ.Tests
{
	public class ParameterTests
	{
		[Fact]
		public void AddOpensTheDialogForEachUndefinedParameterAndOkAddsItsRow()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				string name = null;
				// The dialog is expected to open already holding the next undefined parameter of
				// the query: @Country on the first Add and @MinBalance on the second.
				Assert.Empty(Ui.AddParameter(form, "Country", dialog => name = dialog.txtParamName.Text));
				Assert.Equal("@Country", name);
				Ui.AddParameter(form, "Minimum", dialog => name = dialog.txtParamName.Text);
				Assert.Equal("@MinBalance", name);

				DataRow row = Ui.Parameters(form).Rows[0];
				// A parameter left without values or default is expected to store 0 as ValueType
				// and DefType, and its type as the text String. The later tests expect 1 for a
				// fixed list and 2 for a query.
				Assert.Equal(new object[] { "@Country", "String", "Country", "0" }, new[] { row["ParamName"], row["ParamType"], row["ParamPrompt"], row["ValueType"] });
				Assert.Equal("0", row["DefType"]);
				Assert.Equal(new[] { "All query parameters have already been defined !" }, Ui.Click(form, "btnSQLParamAdd"));
			}
		}

		[Fact]
		public void AddRefusesAnEmptyDatabaseAnUnreachableDatabaseAndABlankQuery()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtDatabase").Text = "";
				// The checks are expected in this order: the database field, then a connection
				// with the given password, and the query only after both pass.
				Assert.Equal(new[] { "The database field is empty !" }, Ui.Click(form, "btnSQLParamAdd"));

				Ui.Get<TextBox>(form, "txtDatabase").Text = Ui.Database;
				Ui.Get<TextBox>(form, "txtSQLPassTest").Text = "wrong";
				Assert.Equal(new[] { "The specified database can not be reached !" }, Ui.Click(form, "btnSQLParamAdd"));

				Ui.Get<TextBox>(form, "txtSQLPassTest").Text = Ui.SqlPassword;
				Assert.Equal(new[] { "The query can not be blank !" }, Ui.Click(form, "btnSQLParamAdd"));
			}
		}

		[Fact]
		public void DialogRefusesOkWithoutAPrompt()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				string[] refused = null;
				Ui.Click(form, "btnSQLParamAdd", dialog =>
				{
					refused = Ui.Click(dialog, "btnOK").ToArray();
					// A refused OK must leave the dialog open, and the Cancel after it must add no
					// row.
					Assert.True(dialog.Visible);
					Ui.Click(dialog, "btnCancel");
				});
				Assert.Equal(new[] { "Please define a prompt value for the parameter !" }, refused);
				Assert.Equal(0, Ui.Parameters(form).Rows.Count);
			}
		}

		[Fact]
		public void DialogFillsTheFieldCombosFromItsQueriesAndKeepsValueLists()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				string[] valueFields = null, defaultFields = null;
				Ui.AddParameter(form, "Country", dialog =>
				{
					dialog.rbValQuery.Checked = true;
					dialog.txtParamSQL.Text = "SELECT DISTINCT Country AS Code, Country AS Label FROM Customers";
					// Leaving the query box is what fills the field combo with the query's column
					// names. The default query below still holds @Country and is still expected to
					// give its column Highest.
					Ui.Leave(dialog.txtParamSQL, dialog.txtParamPrompt);
					valueFields = dialog.cmbValQueryValueField.Items.Cast<string>().ToArray();
					dialog.cmbValQueryLabelField.SelectedIndex = 1;
					dialog.rbDefQuery.Checked = true;
					dialog.txtDefParamSQL.Text = "SELECT MAX(Balance) AS Highest FROM Customers WHERE Country = @Country";
					Ui.Leave(dialog.txtDefParamSQL, dialog.txtParamPrompt);
					defaultFields = dialog.cmbDefQueryValueField.Items.Cast<string>().ToArray();
				});
				Ui.AddParameter(form, "Minimum", dialog =>
				{
					dialog.rbValNonQuery.Checked = true;
					dialog.ParamValues.Rows.Add("Low", "0");
					dialog.ParamValues.Rows.Add("High", "1000");
					dialog.rbDefNonQuery.Checked = true;
					dialog.txtDefNonQueryValue.Text = "0";
				});

				Assert.Equal(new[] { "Code", "Label" }, valueFields);
				Assert.Equal(new[] { "Highest" }, defaultFields);
				DataRow query = Ui.Parameters(form).Rows[0], list = Ui.Parameters(form).Rows[1];
				// The datasets are named after the parameter's index, so the first parameter gets
				// RecordsDataSetParam0 for its values and RecordsDataSetParamDef0 for its default.
				Assert.Equal(new object[] { "2", "RecordsDataSetParam0", "Code", "Label" },
					new[] { query["ValueType"], query["ValueQueryDS"], query["ValueQueryValueFields"], query["ValueQueryLabelFields"] });
				Assert.Equal(new object[] { "2", "RecordsDataSetParamDef0", "Highest" }, new[] { query["DefType"], query["DefQueryDS"], query["DefQueryValueField"] });
				// A fixed list is stored as two comma-joined strings in row order: labels Low,High
				// and values 0,1000.
				Assert.Equal(new object[] { "1", "Low,High", "0,1000", "1", "0" },
					new[] { list["ValueType"], list["ValueNonQueryLabels"], list["ValueNonQueryValues"], list["DefType"], list["DefNonQueryValue"] });
			}
		}

		[Fact]
		public void EditOpensTheDialogFilledFromTheRowAndOkWritesItBack()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				Ui.AddParameter(form, "Country", dialog =>
				{
					dialog.rbValNonQuery.Checked = true;
					dialog.ParamValues.Rows.Add("Swiss", "Switzerland");
					dialog.rbDefNonQuery.Checked = true;
					dialog.txtDefNonQueryValue.Text = "Germany";
				});
				string[] shown = null;
				Ui.Get<DataGrid>(form, "dgSQLParameters").CurrentRowIndex = 0;
				Ui.Click(form, "btnSQLParamEdit", dialog =>
				{
					frmParameters parameters = (frmParameters)dialog;
					shown = new[] { parameters.txtParamName.Text, parameters.txtParamPrompt.Text, parameters.rbValNonQuery.Checked.ToString(),
						(string)parameters.ParamValues.Rows[0]["ParamLabel"], parameters.txtDefNonQueryValue.Text };
					parameters.txtParamPrompt.Text = "Land";
					Ui.Click(parameters, "btnOK");
				});

				Assert.Equal(new[] { "@Country", "Country", "True", "Swiss", "Germany" }, shown);
				DataRow row = Ui.Parameters(form).Rows[0];
				Assert.Equal(new object[] { "@Country", "Land", "Swiss", "Switzerland", "Germany" },
					new[] { row["ParamName"], row["ParamPrompt"], row["ValueNonQueryLabels"], row["ValueNonQueryValues"], row["DefNonQueryValue"] });
			}
		}

		[Fact]
		public void DeleteRemovesOnlyTheLastRow()
		{
			using (frmMain form = Ui.StartConnected())
			{
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query;
				Ui.AddParameter(form, "Country");
				Ui.AddParameter(form, "Minimum");
				// editing the query clears the parameters
				Ui.Get<TextBox>(form, "txtSQLQuery").Text = Ui.Query + " ";
				Assert.Equal(0, Ui.Parameters(form).Rows.Count);
				Ui.AddParameter(form, "Country");
				Ui.AddParameter(form, "Minimum");
				DataGrid grid = Ui.Get<DataGrid>(form, "dgSQLParameters");

				grid.CurrentRowIndex = 0;
				Assert.Equal(new[] { "You can only delete the last parameter !" }, Ui.Click(form, "btnSQLParamDelete"));
				Assert.Equal(2, Ui.Parameters(form).Rows.Count);

				// Deletion works only from the end, so rows go in the reverse of their adding:
				// once row 1 is gone, @Country is last and can be deleted in turn.
				grid.CurrentRowIndex = 1;
				Assert.Empty(Ui.Click(form, "btnSQLParamDelete"));
				Assert.Equal("@Country", Ui.Parameters(form).Rows.Cast<DataRow>().Single()["ParamName"]);
				Assert.Empty(Ui.Click(form, "btnSQLParamDelete"));
				Assert.Equal(0, Ui.Parameters(form).Rows.Count);
			}
		}

		[Fact]
		public void GetParametersFindsEachParameterAfterAnEqualsSignOrInParentheses()
		{
			int count = 0;
			// @A and @B follow an equals sign with and without spaces, and @C sits in parentheses.
			// Count is passed by ref and goes from 0 to 3, so the test resets it before the next
			// call.
			Assert.Equal(new[] { "@A", "@B", "@C" }, frmMain.GetParameters("SELECT * FROM T WHERE A = @A AND B=@B OR (C=@C)", ref count));
			Assert.Equal(3, count);
			count = 0;
			Assert.Empty(frmMain.GetParameters("SELECT * FROM T", ref count));
			// A query without parameters gives an empty array, but an empty query gives null.
			Assert.Null(frmMain.GetParameters("", ref count));
		}

		[Fact]
		public void VerifyDatabaseNeedsTheLoginAndAKnownDatabase()
		{
			Assert.True(SQLReport.VerifyDatabase("(LOCAL)", "sales", Ui.SqlUser, Ui.SqlPassword));
			// A wrong password or an unknown database is expected to give false rather than throw.
			Assert.False(SQLReport.VerifyDatabase("(LOCAL)", Ui.Database, Ui.SqlUser, "wrong"));
			Assert.False(SQLReport.VerifyDatabase("(LOCAL)", "NOSUCHDB", Ui.SqlUser, Ui.SqlPassword));
		}

		[Fact]
		public void GetFieldsReadsTheColumnsOfAQueryWithItsParameterReplacedByNull()
		{
			DataTable fields = SQLReport.GetFields("(LOCAL)", Ui.Database, Ui.SqlUser, Ui.SqlPassword,
				"SELECT Name, Balance FROM Customers WHERE Country = NULL");
			Assert.Equal(new[] { "Name", "Balance" }, fields.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
			// The WHERE clause with NULL matches no row, yet the columns are still expected. A
			// query that cannot run gives null instead of throwing.
			Assert.Null(SQLReport.GetFields("(LOCAL)", Ui.Database, Ui.SqlUser, Ui.SqlPassword, "SELECT Nothing FROM Nowhere"));
		}
	}
}
