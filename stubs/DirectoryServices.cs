// Stand-in for System.DirectoryServices over IIS:// paths, which works on Windows alone: the metabase
// is a folder named by IIS_METABASE (default: metabase in the current folder), the part of a path
// after IIS:// is a folder below it, and a property is a file there named after it, one ".ext,type"
// line a MimeMap entry.
using System.Collections.Generic;
using System.IO;
using IISOle;

namespace System.DirectoryServices
{
	public class DirectoryEntry : IDisposable
	{
		public DirectoryEntry(string path)
		{
			Properties = new PropertyCollection(Path.Combine(Environment.GetEnvironmentVariable("IIS_METABASE") ?? "metabase",
				path.Substring("IIS://".Length)));
		}

		public PropertyCollection Properties { get; }

		// Writes back the properties that were read; nothing is written without this call.
		public void CommitChanges()
		{
			Properties.Write();
		}

		// Holds no handle: each property file is read and written whole.
		public void Dispose()
		{
		}
	}

	public class PropertyCollection
	{
		private readonly string Folder;
		private readonly Dictionary<string, PropertyValueCollection> Read = new Dictionary<string, PropertyValueCollection>();

		internal PropertyCollection(string folder)
		{
			Folder = folder;
		}

		// A property with no file reads as empty.
		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				if (!Read.TryGetValue(propertyName, out PropertyValueCollection values))
				{
					values = new PropertyValueCollection();
					string file = Path.Combine(Folder, propertyName);
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							string[] parts = line.Split(',', 2);
							values.Add(new MimeMapClass { Extension = parts[0], MimeType = parts[1] });
						}
					}
					Read[propertyName] = values;
				}
				return values;
			}
		}

		internal void Write()
		{
			Directory.CreateDirectory(Folder);
			foreach (KeyValuePair<string, PropertyValueCollection> property in Read)
			{
				List<string> lines = new List<string>();
				foreach (IISMimeType value in property.Value)
				{
					lines.Add(value.Extension + "," + value.MimeType);
				}
				File.WriteAllLines(Path.Combine(Folder, property.Key), lines);
			}
		}
	}

	public class PropertyValueCollection : List<object>
	{
	}
}
