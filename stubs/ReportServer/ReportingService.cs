/*
 * Stand-in for the report server's web service (part of stubs/ReportServer, see SoapHost.cs): the
 * web methods and types the program calls by name, over a catalog of folders and reports kept in
 * memory for the server's lifetime. A failed call throws, which SoapHost sends as a SOAP Fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services;
using System.Xml;

namespace ReportServerStandIn
{
	public enum ItemTypeEnum { Folder, Report }

	public enum CredentialRetrievalEnum { Prompt, Store, Integrated, None }

	public class CatalogItem
	{
		public string Name;
		public string Path;
		public ItemTypeEnum Type;
	}

	public class Property
	{
		public string Name;
		public string Value;
	}

	// No warnings are raised.
	public class Warning
	{
	}

	public class DataSourceDefinition
	{
		public string Extension;
		public string ConnectString;
		public string Prompt;
		public string UserName;
		public string Password;
		public bool WindowsCredentials;
		public CredentialRetrievalEnum CredentialRetrieval;
	}

	public class DataSource
	{
		public string Name;
		public DataSourceDefinition Item;
	}

	[WebService(Namespace = ReportingService.Namespace)]
	public class ReportingService
	{
		public const string Namespace = "http://localhost/reportserver/";

		class Item
		{
			public CatalogItem Entry;
			public byte[] Definition;
			public DataSource[] DataSources;
		}

		// the catalog by path; the root folder "/" always stands
		static readonly Dictionary<string, Item> Catalog = new Dictionary<string, Item>
		{
			{ "/", new Item { Entry = new CatalogItem { Name = "", Path = "/", Type = ItemTypeEnum.Folder } } }
		};

		[WebMethod]
		public CatalogItem[] ListChildren(string Item, bool Recursive)
		{
			lock (Catalog)
			{
				Find(Item, ItemTypeEnum.Folder);
				string prefix = Item.TrimEnd('/') + "/";
				return Catalog.Values.Select(i => i.Entry)
					.Where(e => e.Path != "/" && e.Path.StartsWith(prefix) && (Recursive || e.Path.IndexOf('/', prefix.Length) < 0))
					.OrderBy(e => e.Path).ToArray();
			}
		}

		[WebMethod]
		public void CreateFolder(string Folder, string Parent, Property[] Properties)
		{
			// Properties is ignored here, while the report server stores the given properties with
			// the new folder.
			lock (Catalog)
				Add(Folder, Parent, ItemTypeEnum.Folder, false);
		}

		[WebMethod]
		public void DeleteItem(string Item)
		{
			lock (Catalog)
			{
				Find(Item, null);
				foreach (string path in Catalog.Keys.Where(p => p == Item || p.StartsWith(Item + "/")).ToList())
					Catalog.Remove(path);
			}
		}

		[WebMethod]
		public Warning[] CreateReport(string Report, string Parent, bool Overwrite, byte[] Definition, Property[] Properties)
		{
			// the definition must be XML; its data sources are kept with the report
			XmlDocument document = new XmlDocument();
			// Only well-formed XML is checked here, and Properties is ignored. The report server
			// also validates the definition against the report definition schema and can return
			// warnings, which this stub never does.
			document.Load(new MemoryStream(Definition));
			List<DataSource> sources = new List<DataSource>();
			foreach (XmlElement source in document.SelectNodes("//*[local-name()='DataSource']"))
			{
				string prompt = Text(source, "Prompt");
				sources.Add(new DataSource
				{
					Name = source.GetAttribute("Name"),
					Item = new DataSourceDefinition
					{
						Extension = Text(source, "DataProvider"),
						ConnectString = Text(source, "ConnectString"),
						Prompt = prompt,
						CredentialRetrieval = prompt != null ? CredentialRetrievalEnum.Prompt : CredentialRetrievalEnum.None
					}
				});
			}
			lock (Catalog)
			{
				Item report = Add(Report, Parent, ItemTypeEnum.Report, Overwrite);
				report.Definition = Definition;
				report.DataSources = sources.ToArray();
			}
			return new Warning[0];
		}

		[WebMethod]
		public DataSource[] GetReportDataSources(string Report)
		{
			lock (Catalog)
				return Find(Report, ItemTypeEnum.Report).DataSources;
		}

		[WebMethod]
		public void SetReportDataSources(string Report, DataSource[] DataSources)
		{
			lock (Catalog)
				Find(Report, ItemTypeEnum.Report).DataSources = DataSources;
		}

		static Item Find(string path, ItemTypeEnum? type)
		{
			Item item;
			if (path == null || !Catalog.TryGetValue(path, out item) || (type != null && item.Entry.Type != type))
				throw new ArgumentException("The item '" + path + "' cannot be found.");
			return item;
		}

		static Item Add(string name, string parent, ItemTypeEnum type, bool overwrite)
		{
			Find(parent, ItemTypeEnum.Folder);
			string path = parent.TrimEnd('/') + "/" + name;
			Item item;
			if (Catalog.TryGetValue(path, out item) && !(overwrite && item.Entry.Type == type))
				throw new InvalidOperationException("The item '" + path + "' already exists.");
			item = new Item { Entry = new CatalogItem { Name = name, Path = path, Type = type } };
			Catalog[path] = item;
			return item;
		}

		static string Text(XmlElement element, string name)
		{
			XmlNode node = element.SelectSingleNode(".//*[local-name()='" + name + "']");
			return node == null ? null : node.InnerText;
		}
	}
}
