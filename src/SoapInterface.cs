/*
 * Downloads the report server's WSDL with network credentials and writes it to a local file so
 * that discovery can resolve its imports. It then generates C# proxy code with
 * ServiceDescriptionImporter, moves the first generated type onto SoapHttpClientProtocolEx,
 * compiles the code to disk and creates a ReportingService instance. The public methods call web
 * methods by name through InvokeCall (which reports success) or InvokeCall2 (which returns an
 * object array), and they read or write fields of the returned generated types by reflection.
 * Everything depends on proxyInstance and ass, which only the constructor sets. If construction
 * fails, proxyInstance stays null and every public method returns false or null.
 */
using System;
using System.Collections;
using System.Net;
using System.Web.Services.Protocols;
using System.CodeDom;
using System.Text;
using System.IO;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Microsoft.Win32;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace SQLRepServ
{
	/// <summary>
	/// Wraps the report server web service through a proxy generated at runtime from its WSDL.
	/// </summary>
	public class SoapInterface
	{
		/// <summary>
		/// The file sits in the application startup folder and is named after the MD5 hex of the
		/// WSDL URL, so each server URL gets its own file, for example "&lt;32 hex
		/// chars&gt;_desc.wsdl".
		/// </summary>
		private string wsdlFilename;
		/// <summary>
		/// The compiled proxy assembly, used later to look up generated types such as
		/// CredentialRetrievalEnum and Property.
		/// </summary>
		private Assembly ass=null;
		/// <summary>
		/// The generated ReportingService client; every public method checks it for null before
		/// calling the service.
		/// </summary>
		private object proxyInstance=null;

		public SoapInterface(string ReportServerWSDLPath, string user, string pass, string domain)
		{
			ass=null;
			proxyInstance=null;
			wsdlFilename=System.Windows.Forms.Application.StartupPath + "\\" + GetMd5Sum(ReportServerWSDLPath) + "_desc.wsdl";
			//Download the WSDL document and create the proxy instance, can do this only once
            HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(ReportServerWSDLPath);
            // The same credential authenticates the WSDL download and is later assigned to the
            // proxy, so web method calls use the same identity.
            NetworkCredential nc = new NetworkCredential(user, pass, domain);
            request.Credentials = nc;
			try
			{
				WebResponse response = request.GetResponse();

				// Download the service description
				Stream stream = response.GetResponseStream();
				ServiceDescription sd = ServiceDescription.Read(stream);
				response.Close();
			
				ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
				//write to file to resolve imports
				XmlTextWriter tw = new XmlTextWriter(wsdlFilename, Encoding.UTF8);
				tw.Formatting = Formatting.Indented;
				sd.Write(tw);
				tw.Close();
				//The CodeDom will contain our proxy
				CodeNamespace cns = new CodeNamespace("SQLRepServ.DynamicProxy");
			
				//Check for the imports and add their serviceDescription and schemas
				CheckForImports(wsdlFilename, sdi);
			
				sdi.ProtocolName = "Soap";
			
				//Generate the proxy code using the CodeDom
				sdi.Import(cns, null);
			
				// Assumes the first generated type is the service client. Replacing its first base
				// type makes the proxy derive from SoapHttpClientProtocolEx instead of the
				// standard client protocol.
				CodeTypeDeclaration ctd = cns.Types[0];

				cns.Types.Remove(ctd);
				ctd.BaseTypes[0] = new CodeTypeReference("SQLRepServ.SoapHttpClientProtocolEx");
				cns.Types.Add(ctd);

				//create the code
				CSharpCodeProvider csCompiler = new CSharpCodeProvider();
				ICodeGenerator codeGen = csCompiler.CreateGenerator();
		
				StringBuilder codeBuilder = new StringBuilder();
				StringWriter strWriter = new StringWriter(codeBuilder);
				codeGen.GenerateCodeFromNamespace(cns, strWriter, null);
				string CompilationString = codeBuilder.ToString();
				strWriter.Close();
			
				//compile the cs code
				// Initialize a new instance of the CompilerParameters class.
				CompilerParameters cp = new CompilerParameters();
				// Add references to the assemblies the proxy code needs.
				cp.ReferencedAssemblies.Add("System.dll");
				cp.ReferencedAssemblies.Add("System.Xml.dll");
				cp.ReferencedAssemblies.Add ("System.Web.Services.dll");
				cp.ReferencedAssemblies.Add ("System.Data.dll");
				//Load the executing assembly to access our classes in it
				cp.ReferencedAssemblies.Add (System.Reflection.Assembly.GetExecutingAssembly().Location);

				//Specify that a library is generated
				cp.GenerateExecutable = false;
				//Specify that the generated assembly be saved to disk.
				cp.GenerateInMemory = false;
				//Specify that debug info. not be included.
				cp.IncludeDebugInformation = false;

				// Invoke compilation.
				ICodeCompiler icc = csCompiler.CreateCompiler();
				// Compile the source and retrieve the Assembly from the CompilerResults.
				CompilerResults cr = icc.CompileAssemblyFromSource(cp, CompilationString);
				ass = cr.CompiledAssembly;
				//Copy the temporary dll to a name derived from the WSDL path
				RenameTempAssembly(cr.PathToAssembly, ReportServerWSDLPath);
				//Create an instance of the assembly using our helper function
				String className = "ReportingService";
				proxyInstance = CreateInstance(className, ass);

				//Set the URL and domain credentials for the proxy instance
				PropertyInfo myProp = proxyInstance.GetType().GetProperty("Url");
				// Strips the WSDL query to get the service endpoint. For example,
				// "…/ReportService.asmx?WSDL" becomes "…/ReportService.asmx". Replace is
				// case-sensitive, so a lowercase "?wsdl" would remain.
				myProp.SetValue(proxyInstance, ReportServerWSDLPath.Replace("?WSDL", ""), BindingFlags.SetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, null, null);
				myProp = proxyInstance.GetType().GetProperty("Credentials");
				myProp.SetValue(proxyInstance, nc, BindingFlags.SetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, null, null);

				//remove the wsdl file
				File.Delete(wsdlFilename);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Deletes the item at "/projname/reportname"; for example, "Sales" and "Q1" give
		/// "/Sales/Q1". Returns true only when the call did not throw.
		/// </summary>
		public bool UnPublishReport(string reportname, string projname)
		{
			if(proxyInstance!=null)
			{
				ArrayList al=new ArrayList(1);
				al.Add("/"+projname+"/"+reportname);

				if(InvokeCall("DeleteItem", (object []) al.ToArray(typeof(object))))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Sends the whole definition file to CreateReport with the report name, the parent
		/// "/projname", true, the bytes and null. The service's return value is discarded, so the
		/// result only shows whether the call threw.
		/// </summary>
		public bool PublishReport(string reportname, string reportdefinitionfile, string projname)
		{
			if(proxyInstance!=null)
			{
				// Failures opening or reading the file are not caught here, so they reach the
				// caller instead of producing false.
				FileStream ds=new FileStream(reportdefinitionfile, FileMode.Open);
				Byte [] definition = new Byte[(int)ds.Length];
				ds.Read(definition, 0, (int)ds.Length);
				ds.Close();

				ArrayList al=new ArrayList(4);
				al.Add(reportname);
				al.Add("/"+projname);
				al.Add(true);
				al.Add(definition);
				al.Add(null);
			
				if(InvokeCall("CreateReport", (object []) al.ToArray(typeof(object))))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Fetches the report's data sources, rewrites their credential fields in place, and sends
		/// them back. SetReportDataSources is called once per data source, each time with the whole
		/// array as modified so far; three data sources mean three calls, and the last one carries
		/// all the changes. Returns false if the fetch or any set call fails, and true with no set
		/// calls when the report has no data sources.
		/// </summary>
		public bool StoreCredentials(bool winintegrated, string reportname, string projname, string user, string pass, string domain)
		{
			if(proxyInstance!=null)
			{
				bool TheReturn=true;
				ArrayList al=new ArrayList(2);
				al.Add("/"+projname+"/"+reportname);

				//Get the data sources
				Object [] ds = InvokeCall2("GetReportDataSources", (Object []) al.ToArray(typeof(Object)));

				if(ds!=null)
				{
					//Start changing the properties of the data sources.
					for(int i=0;i<ds.Length;i++)
					{
						// Each data source's "Item" field holds the object whose fields are
						// changed. Because it is modified in place, the ds array passed below
						// carries the new values.
						FieldInfo itemInfo=ds[i].GetType().GetField("Item");
                        Object item = itemInfo.GetValue(ds[i]);

						if(!winintegrated)
						{
                            FieldInfo tmpinfo = item.GetType().GetField("UserName");
                            tmpinfo.SetValue(item, user);
                            tmpinfo = item.GetType().GetField("Password");
                            tmpinfo.SetValue(item, pass);
                            tmpinfo = item.GetType().GetField("WindowsCredentials");
                            tmpinfo.SetValue(item, false);
                            tmpinfo = item.GetType().GetField("CredentialRetrieval");
                            // "Store" must be a member of the generated CredentialRetrievalEnum,
                            // which is why the enum type is taken from ass.
                            tmpinfo.SetValue(item, Enum.Parse(ass.GetType("SQLRepServ.DynamicProxy.CredentialRetrievalEnum"), "Store"));
						}
						else
						{
                            FieldInfo tmpinfo = item.GetType().GetField("UserName");
                            // Integrated mode stores a qualified name; for example, domain "CORP"
                            // and user "svc" give "CORP\svc".
                            tmpinfo.SetValue(item, domain + "\\" + user);
                            tmpinfo = item.GetType().GetField("Password");
                            tmpinfo.SetValue(item, pass);
                            tmpinfo = item.GetType().GetField("WindowsCredentials");
                            tmpinfo.SetValue(item, true);
                            tmpinfo = item.GetType().GetField("CredentialRetrieval");
                            tmpinfo.SetValue(item, Enum.Parse(ass.GetType("SQLRepServ.DynamicProxy.CredentialRetrievalEnum"), "Store"));
						}

						al=new ArrayList(2);
						al.Add("/"+projname+"/"+reportname);
						//Wrap them into an ArrayList
						al.Add(ds);

						//Call the webservice
						if(!InvokeCall("SetReportDataSources", (Object []) al.ToArray(typeof(Object))))
						{
							TheReturn=false;
						}
					}
				}
				else
				{
					TheReturn=false;
				}
				return TheReturn;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Lists the children of startroot (the second argument is false) and returns the names of
		/// the items whose Type reads "Folder". A first pass counts them to size the array and a
		/// second pass fills it. For example, Folder A, Report B and Folder C give ["A","C"]. An
		/// empty listing returns an empty array, not null.
		/// </summary>
		public string[] GetProjects(string startroot)
		{
			if(proxyInstance!=null)
			{
				int i, j=0;
				FieldInfo tmpinfo, tmpinfo2;

				//Add parameters
				ArrayList al=new ArrayList(2);
				al.Add(startroot);
				al.Add(false);

				//Get project names
				Object [] plist = InvokeCall2("ListChildren", (Object [])al.ToArray(typeof(Object)));

				if(plist!=null)
				{
					//Find out the number of projects

					for(i=0;i<plist.Length;i++)
					{
						tmpinfo = plist[i].GetType().GetField("Type");
						// Compares the generated enum value through its string form.
						if(tmpinfo.GetValue(plist[i]).ToString()=="Folder")
						{
							j++;
						}
					}

					string [] slist=new string[j];

					//Fill in the project names
					j=0;
					for(i=0;i<plist.Length;i++)
					{
						tmpinfo = plist[i].GetType().GetField("Type");
						if(tmpinfo.GetValue(plist[i]).ToString()=="Folder")
						{
                            tmpinfo2 = plist[i].GetType().GetField("Name");
                            slist[j] = tmpinfo2.GetValue(plist[i]).ToString();
							j++;
						}
					}
					return slist;
				}
				else
				{
					// A failed listing clears the proxy, so every later call on this object
					// returns false or null until a new SoapInterface is built.
					ass=null;
					proxyInstance=null;
					return null;
				}
			}
			else
			{
				ass=null;
				return null;
			}
		}


		public bool CreateProject(string projectname)
		{
			if(proxyInstance!=null)
			{
				object PP=CreateInstance("Property", ass);
				FieldInfo tmpinfo=PP.GetType().GetField("Name");
				tmpinfo.SetValue(PP, "nametest", BindingFlags.SetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, null);
				tmpinfo=PP.GetType().GetField("Value");
				tmpinfo.SetValue(PP, "valuetest", BindingFlags.SetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, null);

				// Creates a folder under the root "/" with null as the third argument, returning
				// whether CreateFolder ran without throwing.
				ArrayList al=new ArrayList(3);
				al.Add(projectname);
				al.Add("/");
				al.Add(null);

				return InvokeCall("CreateFolder", (Object []) al.ToArray(typeof(Object)));
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Wrapper to call a method on our webservice.
		/// </summary>
		private bool InvokeCall(string methodName, Object [] methodParams)
		{
			bool ok=false;
			//Use reflection to get and invoke the webMethod
			MethodInfo mi = proxyInstance.GetType().GetMethod(methodName);
			try
			{
				mi.Invoke(proxyInstance, methodParams);
				ok=true;
			}
			catch
			{
			}
			return ok;
		}


		/// <summary>
		/// Returns null when the call throws or when its result is not an object array. Generated
		/// typed arrays such as a data source array still cast to Object[] through array
		/// covariance.
		/// </summary>
		private object[] InvokeCall2(string methodName, Object [] methodParams)
		{
			Object [] TheResult=null;

			//Use reflection to get and invoke the webMethod
			MethodInfo mi = proxyInstance.GetType().GetMethod(methodName);
			try
			{
                TheResult = (Object[])mi.Invoke(proxyInstance, methodParams);
			}
			catch
			{
			}

			return TheResult;
		}

		/// <summary>
		/// Create an object from the Proxy assembly. If the optional object
		/// name is not supplied, this function tries to grab the object name 
		/// from the inheritance of the SOAP client protocol.
		/// </summary>
		private object CreateInstance(string objTypeName, Assembly ProxyAssembly)
		{
			if(objTypeName == "" || objTypeName == null)
			{
				foreach(Type t in ProxyAssembly.GetTypes())
				{
					if(t.BaseType == typeof(SoapHttpClientProtocolEx))
					{
						objTypeName = t.Name;
						break;
					}
				}
			}
			
			Type objType = ProxyAssembly.GetType("SQLRepServ.DynamicProxy."+objTypeName);
			return(Activator.CreateInstance(objType));
		}//End of function CreateInstance

		/// <summary>
		/// This function gets called to copy the output assembly dll to a predefined name. 
		/// </summary>
		private void RenameTempAssembly(String pathToAssembly, String reportwsdl)
		{
			//Get the directory
			string dir=Path.GetDirectoryName(pathToAssembly);
			// Names the copy "<md5 of wsdl>_tmp.dll" in the compiler's output folder. The delete
			// comes first because File.Copy without overwrite throws when the target exists;
			// File.Delete does not throw when the file is missing.
			string csfile=dir+"\\"+GetMd5Sum(reportwsdl)+"_tmp.dll";
			File.Delete(csfile);

			File.Copy(pathToAssembly, csfile);
		}//End of function RenameTempAssembly


		/// <summary>
		/// Checks for any wsdl/schema imports and adds their service description/schema to the 
		/// ServiceDescriptionImporter.
		/// </summary>
		private void CheckForImports(string baseWSDLUrl, ServiceDescriptionImporter sdi)
		{
		DiscoveryClientProtocol dcp = new DiscoveryClientProtocol();
			dcp.DiscoverAny(baseWSDLUrl);
			dcp.ResolveAll();

			foreach(Object o in dcp.Documents.Values)
			{
				if(o is ServiceDescription)
				{
					//Add the serviceDescription from the imports
					sdi.AddServiceDescription(o as ServiceDescription, null, null);
				}

				if(o is System.Xml.Schema.XmlSchema)
				{
					//Add the schema from the imports
					sdi.Schemas.Add(o as System.Xml.Schema.XmlSchema);
				}
			}
		}//End of function CheckForImports


		/// <summary>
		/// Hashes the UTF-16 bytes of the string, two per char, so a 10-char string gives 20 bytes.
		/// The 16-byte MD5 digest becomes 32 uppercase hex characters.
		/// </summary>
		private string GetMd5Sum(string str)
		{
			// First we need to convert the string into bytes, which
			// means using a text encoder.
			Encoder enc = System.Text.Encoding.Unicode.GetEncoder();

			// Create a buffer large enough to hold the string
			byte[] unicodeText = new byte[str.Length * 2];
			enc.GetBytes(str.ToCharArray(), 0, str.Length, unicodeText, 0, true);

			// Now that we have a byte array we can ask the CSP to hash it
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] result = md5.ComputeHash(unicodeText);

			// Build the final string by converting each byte
			// into hex and appending it to a StringBuilder
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < result.Length; i++)
			{
				// "X2" gives two uppercase digits per byte, so 0x0A becomes "0A" and the total
				// length stays fixed.
				sb.Append(result[i].ToString("X2"));
			}

			// And return it
			return sb.ToString();
		}//End of function GetMd5Sum

	}
}
