/*
 * Builds report definition markup for a SQL query, and checks SQL Server databases and query
 * columns. The static GetFields and VerifyDatabase helpers each open their own SQL-login
 * connection and return null or false when anything fails. An instance stores the server,
 * database, query, test credentials and a table of parameter rows. DoReportSyntax then reads a
 * pipe-delimited template from beside the executable, test-runs the query for its column metadata,
 * and expands each template token into data sources, data sets, report parameters, and list and
 * table cells. GetFields supplies the column names for each query-backed parameter data set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Text;

namespace SQLRepServ
{
	public class SQLReport
	{
		/// <summary>
		/// Opens a SQL-login connection to the given database, switches the session to
		/// metadata-only mode, and runs the query so the reader carries column schema but no rows.
		/// It returns the reader's schema table, with one row per result column and a ColumnName
		/// column that DoReportSyntax reads. When opening or running fails, the empty catch leaves
		/// the reader null and the method returns null.
		/// </summary>
		public static DataTable GetFields(string SQLServer, string SQLDatabase, string SQLUser, string SQLPass, string SQLQuery)
		{
			// Get a datatable of the fields used by a SQL query

			DataTable OutputTable = null;

			SqlDataReader SQLReader = null;

			SqlConnection SQLConn = new SqlConnection(new SqlConnectionStringBuilder { DataSource = SQLServer, InitialCatalog = SQLDatabase, IntegratedSecurity = false, UserID = SQLUser, Password = SQLPass }.ConnectionString);

			try
			{
				SQLConn.Open();
				SqlCommand SQLComm = new SqlCommand();
				SQLComm.Connection = SQLConn;

				// With FMTONLY on, SQL Server returns only result metadata and no rows are
				// processed. The setting must be sent first on this same connection so that it
				// applies to the query that follows.
				SQLComm.CommandText = "set fmtonly on";
				SQLComm.ExecuteNonQuery();

				SQLComm.CommandText = SQLQuery;
				SQLReader = SQLComm.ExecuteReader();
			}
			catch
			{

			}

			// A null reader means the open or the execute failed, so the result stays null.
			if (SQLReader != null)
			{
				OutputTable = SQLReader.GetSchemaTable();
				SQLReader.Close();
			}
			SQLConn.Close();
			return OutputTable;
		}

		/// <summary>
		/// Connects with no initial catalog and lists the server's databases through sp_databases.
		/// It returns true on the first name that matches SQLDatabase after both are trimmed and
		/// upper-cased, so ' sales ' matches 'SALES'. Any failure to connect or run the procedure
		/// is caught and yields false.
		/// </summary>
		public static bool VerifyDatabase(string SQLServer, string SQLDatabase, string SQLUser, string SQLPass)
		{
			//verify a database on a given server

			bool isValid = false;

			SqlDataReader SQLReader = null;

			SqlConnection SQLConn = new SqlConnection(new SqlConnectionStringBuilder { DataSource = SQLServer, IntegratedSecurity = false, UserID = SQLUser, Password = SQLPass }.ConnectionString);

			try
			{
				SQLConn.Open();
				SqlCommand SQLComm = new SqlCommand();
				SQLComm.Connection = SQLConn;
				SQLComm.CommandText = "sp_databases";

				SQLReader = SQLComm.ExecuteReader();

				while (SQLReader.Read())
				{
					// Look through the databases, until we find a match
					if (SQLReader.GetString(0).Trim().ToUpper() == SQLDatabase.Trim().ToUpper())
					{
						isValid = true;
						break;
					}
				}
			}
			catch
			{
				//the server is invalid or inaccessible
			}

			SQLConn.Close();
			return isValid;
		}

		/// <summary>
		/// The report query with its parameter placeholders. DoReportSyntax test-runs it with the
		/// placeholders set to NULL, but writes it into the output unchanged.
		/// </summary>
		string _SQLQuery = "";

		/// <summary>
		/// Stores a SQL login together with the test login. DoReportSyntax connects only with
		/// SQLUserTest and SQLPassTest. It reads ParamName, ValueType, ValueQuery, DefType and
		/// DefQuery from every row of SQLParamTable.
		/// </summary>
		public SQLReport(string SQLServer, string SQLDatabase, string SQLUser, string SQLPass,
			string SQLQuery, string SQLUserTest, string SQLPassTest, DataTable SQLParamTable)
		{
			//SQL Server user credentials, and optionally SQL user credentials for test connection
			_SQLServer = SQLServer;
			_SQLDatabase = SQLDatabase;
			_SQLUser = SQLUser;
			_SQLPass = SQLPass;
			_SQLQuery = SQLQuery;
			_SQLParamTable = SQLParamTable;
			_SQLUserTest = SQLUserTest;
			_SQLPassTest = SQLPassTest;
		}

		/// <summary>
		/// Same as the other constructor, except that it keeps a Windows account, password and
		/// domain instead of a SQL login. The test run still uses the SQL test credentials.
		/// </summary>
		public SQLReport(string SQLServer, string SQLDatabase, string WinUser, string WinPass, string WinDom,
			string SQLQuery, string SQLUserTest, string SQLPassTest, DataTable SQLParamTable)
		{
			//Windows user credentials, and optionally SQL user credentials for test connection
			_SQLServer = SQLServer;
			_SQLDatabase = SQLDatabase;
			_WinUser = WinUser;
			_WinPass = WinPass;
			_WinDom = WinDom;
			_SQLQuery = SQLQuery;
			_SQLParamTable = SQLParamTable;
			_SQLUserTest = SQLUserTest;
			_SQLPassTest = SQLPassTest;
		}

		string _SQLServer = "";

		string _SQLDatabase = "";

		string _SQLUser = "";

		string _SQLPass = "";

		string _SQLUserTest = "";

		string _SQLPassTest = "";

		string _WinUser = "";

		string _WinPass = "";

		string _WinDom = "";

		/// <summary>
		/// Holds one row per query parameter. The row order fixes the numeric suffix in the
		/// generated Param and ParamDef data source and data set names.
		/// </summary>
		DataTable _SQLParamTable = null;

		/// <summary>
		/// Returns the report markup. It returns an empty string when the template file is missing,
		/// or when an error occurs, after showing that error in a message box. Only reporttype 1
		/// loads the template; other values still test-run the query but expand an empty template,
		/// so they also return an empty string. Parameters drives the query parameters and report
		/// parameters through its ParamName, ParamType, ParamPrompt, DefType and ValueType columns.
		/// </summary>
		public string DoReportSyntax(int reporttype, string ReportName, string ReportDescription, string ReportAuthor, DataTable Parameters)
		{
			//Validate SQL - test run of sql statement
			//generate output from a table of SQL parameters

			//output variable
			string Output;

			//intialize variables
			int FieldIndex;
			string[] TemplateBlocks;
			decimal left, width;
			int sqloffset;
			StringBuilder ResultSyntax;

			string ss = "";
			string canGrow = "";
			string padding = "";

			string dsn = "";

			// The template sits beside the running executable: the path up to its last separator,
			// followed by \Table.template.
			string templatefile = System.Windows.Forms.Application.ExecutablePath.Substring(0, System.Windows.Forms.Application.ExecutablePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + "\\Table.template";
			string templateRaw = "";

			int enditer;

			if (System.IO.File.Exists(templatefile))
			{
				switch (reporttype)
				{
					case 1:
						//load the template data from file
						System.IO.StreamReader templateReader = new System.IO.StreamReader(templatefile, System.Text.Encoding.UTF8);
						while (templateReader.Peek() >= 0)
						{
							// ReadLine drops line breaks, so the lines are joined with nothing
							// between them. Tokens must therefore be delimited by '|' and not by
							// line ends.
							templateRaw += templateReader.ReadLine();
						}
						templateReader.Close();
						break;
					default:
						templateRaw = "";
						break;
				}

				System.Data.IDbConnection SQLConn = null;
				System.Data.IDbCommand SQLCmd = null;
				System.Data.IDataReader SQLReader = null;

				System.Windows.Forms.Cursor OldCursor = System.Windows.Forms.Cursor.Current;
				// Shows the wait cursor during the database work; the finally block restores the
				// previous cursor.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				try
				{
					string connectstring;
					// dsn holds the server and database but no credentials. It is written into
					// every generated ConnectString, while the login is added only to the local
					// test connection string.
					dsn = "Server=" + _SQLServer + ";Database=" + _SQLDatabase + ";Trusted_Connection=False";
					connectstring = new SqlConnectionStringBuilder(dsn) { UserID = _SQLUserTest, Password = _SQLPassTest }.ConnectionString;

					SQLConn = new System.Data.SqlClient.SqlConnection(connectstring);
					SQLConn.Open();

					SQLCmd = new System.Data.SqlClient.SqlCommand();
					SQLCmd.Connection = SQLConn;

					SQLCmd.CommandText = "set fmtonly on";
					SQLCmd.ExecuteNonQuery();

					//query the database, using the SQL sent in the Records attribute
					string ExeQuery = _SQLQuery;

					// Each parameter name is replaced by the literal NULL everywhere it appears.
					// For example, 'where Id = @Id' is test-run as 'where Id = NULL', so the query
					// parses without values.
					foreach (DataRow dr in _SQLParamTable.Rows)
					{
						// Replace all the parameters in the query with null values
						ExeQuery = ExeQuery.Replace(dr["ParamName"].ToString(), "NULL");
					}

					SQLCmd.CommandText = ExeQuery;

					// The reader stays open for the whole template loop, because the datasets,
					// list and table blocks read its FieldCount, GetName and GetFieldType.
					SQLReader = SQLCmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly);

					// The template alternates literal markup and tokens, separated by '|'. For
					// 'A|reportname|B' with ReportName 'Sales', the output is 'ASalesB'; a block
					// that matches no token is copied verbatim.
					TemplateBlocks = templateRaw.Split('|');
					ResultSyntax = new StringBuilder(templateRaw.Length);

					// enditer counts active skips. An 'ifdef name' whose value is empty raises it,
					// and while it is above zero every block except 'endif' is dropped. For
					// example, 'X|ifdef author|By |author|endif|Y' with an empty author gives
					// 'XY'. An ifdef naming anything other than reportname, description or author
					// never skips.
					enditer = 0;
					foreach (string s in TemplateBlocks)
					{
						// This test runs before the skip test, so an ifdef inside a skipped region
						// still raises the count, and its own endif keeps the outer region
						// balanced.
						if (s.StartsWith("ifdef "))
						{
							switch (s.Substring(6))
							{
								case "reportname":
									if (ReportName.Length == 0) enditer++;
									break;
								case "description":
									if (ReportDescription.Length == 0) enditer++;
									break;
								case "author":
									if (ReportAuthor.Length == 0) enditer++;
									break;
							}

						}
						else if (enditer > 0 && s != "endif")
						{
							//don't write anything

						}
						else
						{
							//write response body
							switch (s)
							{
								case "endif":	//remove null return flag, where the ifdef set one
									// The count never goes below zero, so an endif outside any
									// skip has no effect.
									if (enditer > 0) enditer--;
									break;
								case "reportname":	//ReportName declaration
									ResultSyntax.Append(SecurityElement.Escape(ReportName));
									break;
								case "description":	//ReportDescription declaration
									ResultSyntax.Append(SecurityElement.Escape(ReportDescription));
									break;
								case "author":	//ReportAuthor declaration
									ResultSyntax.Append(SecurityElement.Escape(ReportAuthor));
									break;
								case "recordsdatasetparamrefs":	//RecordsDataSetParamRefs declaration
									ResultSyntax.Append("<DataSetName>RecordsDataSet</DataSetName>");
									break;
								case "datasources":	//DataSources declaration
									ResultSyntax.Append("<DataSource Name='RecordsDataSource'>" +
										"<ConnectionProperties>" +
											"<DataProvider>SQL</DataProvider>" +
											"<ConnectString>" + dsn + "</ConnectString>" +
											"<Prompt>Specify a user name and password for the data source</Prompt>" +
										"</ConnectionProperties>" +
									"</DataSource>");
									// sqloffset is the row's position in _SQLParamTable and
									// advances for every row. The data source for row 2 is
									// therefore named RecordsDataSourceParam2 even when rows 0 and
									// 1 declare none. The data set loops count the same way, so
									// data set and data source names stay paired.
									sqloffset = 0;
									foreach (DataRow dr in _SQLParamTable.Rows)
									{
										// ValueType 2 means the valid values come from a query,
										// and DefType 2 means the default comes from a query; each
										// needs its own data source.
										if (dr["ValueType"].ToString() == "2")
										{
											ResultSyntax.Append("<DataSource Name='RecordsDataSourceParam" + sqloffset.ToString() + "'>" +
												"<ConnectionProperties>" +
												"<DataProvider>SQL</DataProvider>" +
												"<ConnectString>" + dsn + "</ConnectString>" +
												"<Prompt>Specify a user name and password for the data source</Prompt>" +
												"</ConnectionProperties>" +
												"</DataSource>");
										}

										if (dr["DefType"].ToString() == "2")
										{
											ResultSyntax.Append("<DataSource Name='RecordsDataSourceParamDef" + sqloffset.ToString() + "'>" +
												"<ConnectionProperties>" +
												"<DataProvider>SQL</DataProvider>" +
												"<ConnectString>" + dsn + "</ConnectString>" +
												"<Prompt>Specify a user name and password for the data source</Prompt>" +
												"</ConnectionProperties>" +
												"</DataSource>");
										}

										sqloffset++;
									}
									break;
								case "datasets":	//DataSets declaration
											//query core records
									ResultSyntax.Append("<DataSet Name='RecordsDataSet'><Fields>");

									// The field list comes from the main query's schema, one Field
									// per result column in column order.
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ResultSyntax.AppendFormat("<Field Name='{0}'><DataField>{0}</DataField></Field>", SQLReader.GetName(FieldIndex));
									}

									ResultSyntax.Append("</Fields><Query><DataSourceName>RecordsDataSource</DataSourceName><CommandText>");
									// Writes the escaped original query with its placeholders, not
									// the NULL-substituted test version.
									ResultSyntax.Append(SecurityElement.Escape(_SQLQuery));
									ResultSyntax.Append("</CommandText>");
									if (Parameters != null && Parameters.Rows.Count != 0)
									{
										ResultSyntax.Append("<QueryParameters>");
										foreach (DataRow dr in Parameters.Rows)
										{
											//also allow participating report parameters to work with core records!!!
											ss = dr["ParamName"].ToString();
											// The parameter name keeps its '@', while the value
											// expression drops it. For example, '@StartDate' gives
											// Name='@StartDate' with the value
											// =Parameters!StartDate.Value.
											ResultSyntax.AppendFormat("<QueryParameter Name='{0}'><Value>=Parameters!" + ss.Replace("@", "") + ".Value</Value></QueryParameter>", ss);
										}
										ResultSyntax.Append("</QueryParameters>");
									}
									ResultSyntax.Append("<Timeout>10</Timeout></Query></DataSet>");

									//query SQL parameters defining dataset references
									int wh = 0;
									string[] queryParams = null;
									System.Data.DataTable queryFields = null;
									sqloffset = 0;
									foreach (DataRow dr in _SQLParamTable.Rows)
									{
										// For each row whose valid values come from a query, the
										// ValueQuery is test-run through GetFields with every name
										// returned by frmMain.GetParameters set to NULL. The
										// returned ColumnName values become the data set's fields.
										// If GetFields returns null, the data set is written with
										// no fields.
										if (dr["ValueType"].ToString() == "2")
										{
											wh = 0;
											ExeQuery = dr["ValueQuery"].ToString();

											//find all parameters in the query
											queryParams = frmMain.GetParameters(ExeQuery, ref wh);
											//query the database, using the query sent in the Records attribute
											for (FieldIndex = 0; FieldIndex < queryParams.Length; FieldIndex++)
											{
												ExeQuery = ExeQuery.Replace(queryParams[FieldIndex], "NULL");
											}
											queryFields = GetFields(_SQLServer, _SQLDatabase, _SQLUserTest, _SQLPassTest, ExeQuery);

											//append column definitions to the data set
											ResultSyntax.Append("<DataSet Name='RecordsDataSetParam" + sqloffset.ToString() + "'><Fields>");
											if (queryFields != null)
											{
												foreach (DataRow dr2 in queryFields.Rows)
												{
													ss = dr2["ColumnName"].ToString();
													ResultSyntax.AppendFormat("<Field Name='{0}'><DataField>{0}</DataField></Field>", ss);
												}
											}
											ResultSyntax.Append("</Fields><Query><DataSourceName>RecordsDataSourceParam" + sqloffset.ToString() + "</DataSourceName><CommandText>");
											ResultSyntax.Append(SecurityElement.Escape(dr["ValueQuery"].ToString()));
											ResultSyntax.Append("</CommandText>");
											if (queryParams != null && queryParams.Length != 0)
											{
												ResultSyntax.Append("<QueryParameters>");
												for (FieldIndex = 0; FieldIndex < queryParams.Length; FieldIndex++)
												{
													ss = queryParams[FieldIndex];
													//correctly import pre-multi-select parameters, who still have an @ in their inner name
													ResultSyntax.AppendFormat("<QueryParameter Name='{0}'><Value>=Parameters!" + ss.Replace("@", "") + ".Value</Value></QueryParameter>", ss);
												}
												ResultSyntax.Append("</QueryParameters>");
											}
											ResultSyntax.Append("<Timeout>10</Timeout></Query></DataSet>");
										}
										sqloffset++;
									}

									sqloffset = 0;
									queryParams = null;
									foreach (DataRow dr in _SQLParamTable.Rows)
									{
										// Repeats the valid-values loop for query-backed defaults,
										// using DefQuery and the ParamDef names.
										if (dr["DefType"].ToString() == "2")
										{
											wh = 0;
											ExeQuery = dr["DefQuery"].ToString();

											//find all parameters in the query
											queryParams = frmMain.GetParameters(ExeQuery, ref wh);
											//query the database, using the query sent in the Records attribute
											for (FieldIndex = 0; FieldIndex < queryParams.Length; FieldIndex++)
											{
												ExeQuery = ExeQuery.Replace(queryParams[FieldIndex], "NULL");
											}
											queryFields = GetFields(_SQLServer, _SQLDatabase, _SQLUserTest, _SQLPassTest, ExeQuery);

											//append column definitions to the data set
											ResultSyntax.Append("<DataSet Name='RecordsDataSetParamDef" + sqloffset.ToString() + "'><Fields>");
											if (queryFields != null)
											{
												foreach (DataRow dr2 in queryFields.Rows)
												{
													ss = dr2["ColumnName"].ToString();
													ResultSyntax.AppendFormat("<Field Name='{0}'><DataField>{0}</DataField></Field>", ss);
												}
											}
											ResultSyntax.Append("</Fields><Query><DataSourceName>RecordsDataSourceParamDef" + sqloffset.ToString() + "</DataSourceName><CommandText>");
											ResultSyntax.Append(SecurityElement.Escape(dr["DefQuery"].ToString()));
											ResultSyntax.Append("</CommandText>");
											if (queryParams != null && queryParams.Length != 0)
											{
												ResultSyntax.Append("<QueryParameters>");
												for (FieldIndex = 0; FieldIndex < queryParams.Length; FieldIndex++)
												{
													ss = queryParams[FieldIndex];
													//correctly import pre-multi-select parameters, who still have an @ in their inner name
													ResultSyntax.AppendFormat("<QueryParameter Name='{0}'><Value>=Parameters!" + ss.Replace("@", "") + ".Value</Value></QueryParameter>", ss);
												}
												ResultSyntax.Append("</QueryParameters>");
											}
											ResultSyntax.Append("<Timeout>10</Timeout></Query></DataSet>");
										}
										sqloffset++;
									}

									break;
								case "reportparameters":	//Dynamic ReportParameters declaration
									// Without parameters, this block writes nothing, not even an
									// empty ReportParameters element.
									if (Parameters == null || Parameters.Rows.Count == 0) break;
									//build reportparameters block
									ResultSyntax.Append("<ReportParameters>");
									foreach (DataRow dr in Parameters.Rows)
									{
										// The report parameter name is ParamName without '@',
										// which matches the =Parameters! expressions written in
										// the data sets.
										ss = dr["ParamName"].ToString().Replace("@", "");
										string dataType = "";
										string prompt = "";
										string defaultValue = "";
										string validValues = "";
										//attributes
										dataType = "<DataType>" + dr["ParamType"].ToString() + "</DataType>";
										prompt = "<Prompt>" + SecurityElement.Escape(dr["ParamPrompt"].ToString()) + "</Prompt>";

										//default values
										if (dr["DefType"].ToString() == "1")
											defaultValue = "<DefaultValue><Values><Value>" + SecurityElement.Escape(dr["DefNonQueryValue"].ToString()) + "</Value></Values></DefaultValue>";
										// DefType 1 gives the fixed DefNonQueryValue, and DefType
										// 2 points at the data set named in DefQueryDS. Any other
										// value leaves out the default.
										if (dr["DefType"].ToString() == "2")
											defaultValue = "<DefaultValue><DataSetReference><DataSetName>" + dr["DefQueryDS"].ToString() + "</DataSetName><ValueField>" + dr["DefQueryValueField"].ToString() + "</ValueField></DataSetReference></DefaultValue>";

										//valid values
										if (dr["ValueType"].ToString() == "1")
										{
											// The comma lists are paired by position: values '1,2'
											// with labels 'Low,High' give two ParameterValues.
											// Labels are indexed by the number of values, so the
											// labels list needs at least as many entries.
											string[] values = dr["ValueNonQueryValues"].ToString().Split(',');
											string[] labels = dr["ValueNonQueryLabels"].ToString().Split(',');

											for (FieldIndex = 0; FieldIndex < values.Length; FieldIndex++)
											{
												validValues = validValues + "<ParameterValue><Value>" + SecurityElement.Escape(values[FieldIndex]) + "</Value><Label>" + SecurityElement.Escape(labels[FieldIndex]) + "</Label></ParameterValue>";
											}
											validValues = "<ValidValues><ParameterValues>" + validValues + "</ParameterValues></ValidValues>";
										}

										// A query-backed list refers to the data set named in
										// ValueQueryDS, together with its value and label fields.
										if (dr["ValueType"].ToString() == "2")
										{
											validValues = "<ValidValues><DataSetReference><DataSetName>" + dr["ValueQueryDS"].ToString() + "</DataSetName><ValueField>" + dr["ValueQueryValueFields"].ToString() + "</ValueField><LabelField>" + dr["ValueQueryLabelFields"].ToString() + "</LabelField></DataSetReference></ValidValues>";
										}

										ResultSyntax.AppendFormat("<ReportParameter Name='{0}'>" + dataType + prompt + defaultValue + validValues + "</ReportParameter>", ss);
									}
									ResultSyntax.Append("</ReportParameters>");
									break;
								case "listheaders": //ListHeaders
									left = new decimal(0.5d);
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ss = SQLReader.GetName(FieldIndex);
										// The width is the name length in eighths of an inch, with
										// a minimum of one inch. 'CustomerName' (12 characters)
										// gives 1.5, and 'Id' gives 1. left starts at 0.5 and each
										// box begins where the previous one ended, so these two
										// boxes sit at 0.5 and 2.0.
										width = (decimal)ss.Length / 8;
										if (width < 1) { width = 1; }
										ResultSyntax.AppendFormat("<Textbox Name='{2}_ListHead'><Top>.3 in</Top><Left>{0} in</Left><Width>{1} in</Width><Height>.2 in</Height><Value>{2}</Value><Style><TextAlign>Left</TextAlign><FontWeight>Bold</FontWeight></Style></Textbox>", left, width, ss);
										left = left + width;
									}
									break;
								case "listvalues": //ListValues
									left = new decimal(0.5d);
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ss = SQLReader.GetName(FieldIndex);
										// Uses the same sizing and left offsets as the headers, so
										// each value lines up under its heading.
										width = (decimal)ss.Length / 8;
										if (width < 1) { width = 1; }
										ResultSyntax.AppendFormat("<Textbox Name='{2}'><Top>.1 in</Top><Left>{0} in</Left><Width>{1} in</Width><Height>.25 in</Height><Value>=Fields!{2}.Value</Value><Style><TextAlign>Left</TextAlign></Style></Textbox>", left, width, ss);
										left = left + width;
									}
									break;
								case "tableheaders": //TableHeaders
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ss = SQLReader.GetName(FieldIndex);
										// Writes one bold header cell per result column, in the
										// same order as the value cells.
										ResultSyntax.AppendFormat("<TableCell><ReportItems><Textbox Name='{0}_TabHeader'><Value>{0}</Value><Style><TextAlign>Left</TextAlign><BorderStyle><Default>Solid</Default></BorderStyle><FontWeight>Bold</FontWeight></Style></Textbox></ReportItems></TableCell>", ss);
									}
									break;
								case "tablecolumns": //TableColumns
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ss = SQLReader.GetName(FieldIndex);
										// Uses the same width rule as the list blocks, one
										// TableColumn per result column.
										width = (decimal)ss.Length / 8;
										if (width < 1) { width = 1; }
										ResultSyntax.AppendFormat("<TableColumn><Width>{0} in</Width></TableColumn>", width);
									}
									break;
								case "tablevalues": //TableValues
									canGrow = "false";
									padding = "";
									for (FieldIndex = 0; FieldIndex < SQLReader.FieldCount; FieldIndex++)
									{
										ss = SQLReader.GetName(FieldIndex);
										System.Type t = SQLReader.GetFieldType(FieldIndex);
										// String columns may grow and are padded on the left.
										// Int16, Int32, Single, Double and Decimal columns are
										// padded on the right, and all other types are padded on
										// the left. The text alignment stays Left for every type.
										switch (t.ToString())
										{
											case "System.String":
												canGrow = "true";
												padding = "<PaddingLeft>2 pt</PaddingLeft>";
												break;
											case "System.Int16":
											case "System.Int32":
											case "System.Single":
											case "System.Double":
											case "System.Decimal":
												canGrow = "false";
												padding = "<PaddingRight>2 pt</PaddingRight>";
												break;
											default:
												canGrow = "false";
												padding = "<PaddingLeft>2 pt</PaddingLeft>";
												break;
										}
										ResultSyntax.AppendFormat("<TableCell><ReportItems><Textbox Name='{0}'><Value>=Fields!{0}.Value</Value><CanGrow>{1}</CanGrow><Style><TextAlign>Left</TextAlign><BorderStyle><Default>Solid</Default></BorderStyle>{2}</Style></Textbox></ReportItems></TableCell>", ss, canGrow, padding);
									}
									break;
								default:
									ResultSyntax.Append(s);
									break;
							}
						}
					}
				}
				catch (System.Data.SqlClient.SqlException ex)
				{
					// Shows SQL errors and any other errors in a message box and returns an empty
					// string; the finally block still runs first.
					System.Windows.Forms.MessageBox.Show(ex.Message, "SQL Error");
					return "";
				}
				catch (Exception exc)
				{
					System.Windows.Forms.MessageBox.Show(exc.Message, "Error");
					return "";
				}
				finally
				{
					// Cleanup is nested: the command is disposed only when a connection exists,
					// and the reader is closed only when the command exists.
					if (SQLConn != null)
					{
						SQLConn.Close();
						SQLConn.Dispose();
						if (SQLCmd != null)
						{
							SQLCmd.Dispose();
							if (SQLReader != null)
							{
								SQLReader.Close();
							}
						}
					}
					System.Windows.Forms.Cursor.Current = OldCursor;
				}

				// Reached only when the whole template expanded without an exception.
				Output = ResultSyntax.ToString();
			}
			else
			{
				Output = "";
			}
			return Output;
		}
	}
}
