using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using log4net;

namespace BsonParser
{
	public enum BsonTypeIds
	{
		Double = 1,
		String = 2,
		Document = 3,
		Bool = 8,
		DateTime = 9,
		Int32 = 16,
		Int64 = 18,

		UInt8 = 128,
		UInt16 = 129,
		UInt32 = 130,
		UInt64 = 131,
		Int8 = 132,
		Int16 = 133,
		Float = 134,

		IpV4Address = 135,

		Timestamp = 140,

		BlockDataSource = 136,
		DataBlockSourceRestricted = 137,
		DataSelectorBlockDataSource = 138,
	}

	public class BsonDocument
	{
		public const int DEFAULT_ALIGNMENT = 1;

		/// <summary>
		/// Debug Helper (Log4Net)
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private List<BSonElement> elements = new List<BSonElement>();

		public List<BSonElement> Elements { get => elements; set => elements = value; }

		public BsonDocument GetSubDocument(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				var subDocument = new BsonDocument();
				subDocument.Read(GetBytes(Alignment: DEFAULT_ALIGNMENT), DEFAULT_ALIGNMENT);
				return subDocument;
			}

			var option = new BsonDocument();
			var node = GetElement(path) as BsonNode;
			if (node == null)
			{
				return null;
			}

			foreach (var element in node.Elements)
			{
				option.Elements.Add(element);
			}
			var doc = new BsonDocument();
			doc.Read(option.GetBytes(Alignment: DEFAULT_ALIGNMENT), DEFAULT_ALIGNMENT);
			return doc;
		}

		public void SetSubDocument(string path, BsonDocument doc)
		{
			var option = new BsonDocument();
			option.Read(doc.GetBytes(Alignment: DEFAULT_ALIGNMENT), DEFAULT_ALIGNMENT);
			var node = new BsonNode();
			foreach (var element in option.Elements)
			{
				node.Elements.Add(element);
			}
			SetElement(path, node);
		}

		public void Read(byte[] buffer, int alignment = DEFAULT_ALIGNMENT)
		{
			var pos = 0;

			Elements.Clear();
			BSonElement element;
			do
			{
				element = BSonElement.Read(buffer, ref pos, alignment);
				if (element != null)
				{
					Elements.Add(element);
				}
			}
			while (element != null);
		}

		public byte[] GetBytes(int Alignment = DEFAULT_ALIGNMENT)
		{
			int pos = 0;
			IEnumerable<byte> outdata = new List<byte>();
			foreach (var element in Elements)
			{
				var bytes = element.GetBytes(ref pos, Alignment);
				outdata = outdata.Concat(bytes);
			}
			outdata = outdata.Concat(new List<byte> { (byte)0 });

			return outdata.ToArray();
		}

		private void ListAllElements(List<string> list, string path, BSonElement b)
		{
			if (b is BsonNode)
			{
				foreach (var element in (b as BsonNode).Elements)
				{
					ListAllElements(list, path + b.ElementName + ".", element);
				}
			}
			else
			{
				list.Add(path + b.ElementName);
			}
		}
		public List<string> ListAllPaths()
		{
			var list = new List<string>();
			foreach (var element in Elements)
			{
				ListAllElements(list, "", element);
			}
			return list;
		}

		public bool PathExist(string path)
		{
			var parent = elements;

			string[] pathSegments = path.Split('.');
			for (int i = 0; i < pathSegments.Length - 1; i++)
			{
				var segment = pathSegments[i];
				if (parent.Any(x1 => x1.ElementName == segment && x1 is BsonNode))
				{
					parent = (parent.First(x1 => x1.ElementName == segment && x1 is BsonNode) as BsonNode).Elements;
				}
				else
				{
					return false;
				}
			}
			if (parent.Any(x => x.ElementName == pathSegments.Last()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get Sha1 Hash of an Element
		/// </summary>
		/// <param name="path">Path (i.e. "ElementOrNode.Element")</param>
		/// <returns> Sha1 Hash </returns>
		public string GetElementHash(string path)
		{
			SHA1CryptoServiceProvider mySHA1 = new SHA1CryptoServiceProvider();
			var pos = 0;
			byte[] valueToEncrypt = GetElement(path).GetBytes(ref pos, DEFAULT_ALIGNMENT).ToArray();
			byte[] hash = mySHA1.ComputeHash(valueToEncrypt);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}

		public string GetDocumentHash()
		{
			SHA1CryptoServiceProvider mySHA1 = new SHA1CryptoServiceProvider();

			byte[] hash = mySHA1.ComputeHash(GetBytes(DEFAULT_ALIGNMENT).ToArray());
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}

		private string PrintElementValue(BSonElement element)
		{
			if (element is BsonInt8Element)
			{
				return (element as BsonInt8Element).Value.ToString();
			}
			if (element is BsonUInt8Element)
			{
				return (element as BsonUInt8Element).Value.ToString();
			}

			if (element is BsonInt16Element)
			{
				return (element as BsonInt16Element).Value.ToString();
			}
			if (element is BsonUInt16Element)
			{
				return (element as BsonUInt16Element).Value.ToString();
			}

			if (element is BsonInt32Element)
			{
				return (element as BsonInt32Element).Value.ToString();
			}
			if (element is BsonUInt32Element)
			{
				return (element as BsonUInt32Element).Value.ToString();
			}

			if (element is BsonInt64Element)
			{
				return (element as BsonInt64Element).Value.ToString();
			}
			if (element is BsonUInt64Element)
			{
				return (element as BsonUInt64Element).Value.ToString();
			}

			if (element is BsonFloatElement)
			{
				return (element as BsonFloatElement).Value.ToString();
			}
			if (element is BsonDoubleElement)
			{
				return (element as BsonDoubleElement).Value.ToString();
			}

			if (element is BsonBoolElement)
			{
				return (element as BsonBoolElement).Value.ToString();
			}

			if (element is BsonStringElement)
			{
				return (element as BsonStringElement).Value?.ToString();
			}

			if (element is BsonDateTimeElement)
			{
				return (element as BsonDateTimeElement).Value.ToString();
			}

			return "Not done yet";
		}
		public string GetContentAsString()
		{
			var outdata = new StringBuilder();
			foreach (var entry in ListAllPaths())
			{
				if (outdata.Length != 0)
				{
					outdata.AppendLine("");
				}
				outdata.Append(entry + ": " + PrintElementValue(GetElement(entry)));
			}
			return outdata.ToString();
		}

		/// <summary>
		/// Get a string representation of the BsonDocument
		/// </summary>
		/// <param name="comparison"></param>
		/// <returns></returns>
		public string GetContentAsTree(Comparison<string> comparison = null)
		{
			var outdata = new StringBuilder();
			string lastPath = "";
			string prefix = "";
			var list = ListAllPaths();

			list.Sort(comparison ?? string.Compare);
			foreach (var entry in list)
			{
				var parts = entry.Split('.').ToList();
				prefix = "";
				string parentPath = "";
				for (int i = 0; i < parts.Count() - 1; i++)
				{
					parentPath += parts[i];
					if (!lastPath.Contains(parentPath))
					{
						outdata.AppendLine(prefix + "+-- " + parts[i]);
					}
					prefix += "    ";
					parentPath += ".";
				}
				outdata.AppendLine(prefix + "+-- " + parts.Last() + ": " + PrintElementValue(GetElement(entry)));

				if (entry.Contains("."))
				{
					lastPath = entry.Substring(0, entry.LastIndexOf("."));
				}
				else
				{
					lastPath = entry;
				}
			}
			return outdata.ToString();
		}

		public string GetContentAsXml()
		{
			StringBuilder outdata = new StringBuilder();
			outdata.AppendFormat("<document>\n");
			foreach (var entry in Elements)
			{
				outdata.Append(GetContentAsXml(entry, 1));
			}
			outdata.AppendFormat("</document>\n");
			return outdata.ToString();
		}
		private string GetContentAsXml(BSonElement entry, int depth = 0)
		{
			StringBuilder outdata = new StringBuilder();
			string tabs = new string('\t', depth);
			if (entry is BsonNode)
			{
				outdata.AppendFormat("{1}<{0}>\n", entry.ElementName, tabs);
				foreach (var element in (entry as BsonNode).Elements)
				{
					outdata.Append(GetContentAsXml(element, depth + 1));
				}
				outdata.AppendFormat("{1}</{0}>\n", entry.ElementName, tabs);
			}
			else
			{
				outdata.AppendFormat("{2}<{0} type=\"{3}\">{1}</{0}>\n", entry.ElementName, PrintElementValue(entry), tabs, entry.GetType().Name);
			}
			return outdata.ToString();
		}

		public void SetElement(string path, BSonElement value)
		{
			var parent = elements;

			string[] pathSegments = path.Split('.');
			for (int i = 0; i < pathSegments.Length - 1; i++)
			{
				var segment = pathSegments[i];
				if (parent.Any(x1 => x1.ElementName == segment && x1 is BsonNode))
				{
					parent = (parent.First(x1 => x1.ElementName == segment && x1 is BsonNode) as BsonNode).Elements;
				}
				else
				{
					parent.RemoveAll(x1 => (x1.ElementName == segment));
					var bsonNode = new BsonNode();
					bsonNode.ElementName = segment;
					parent.Add(bsonNode);
					parent = bsonNode.Elements;
				}
			}
			value.ElementName = pathSegments.Last();
			for (int i = 0; i < parent.Count; i++)
			{
				if (parent[i].ElementName == pathSegments.Last())
				{
					parent[i] = value;
					return;
				}
			}
			parent.Add(value);
		}
		public void SetElement(string path, sbyte value)
		{
			SetElement(path, new BsonInt8Element { Value = value });
		}
		public void SetElement(string path, byte value)
		{
			SetElement(path, new BsonUInt8Element { Value = value });
		}
		public void SetElement(string path, short value)
		{
			SetElement(path, new BsonInt16Element { Value = value });
		}
		public void SetElement(string path, ushort value)
		{
			SetElement(path, new BsonUInt16Element { Value = value });
		}
		public void SetElement(string path, int value)
		{
			SetElement(path, new BsonInt32Element { Value = value });
		}
		public void SetElement(string path, uint value)
		{
			SetElement(path, new BsonUInt32Element { Value = value });
		}
		public void SetElement(string path, long value)
		{
			SetElement(path, new BsonInt64Element { Value = value });
		}
		public void SetElement(string path, ulong value)
		{
			SetElement(path, new BsonUInt64Element { Value = value });
		}
		public void SetElement(string path, float value)
		{
			SetElement(path, new BsonFloatElement { Value = value });
		}
		public void SetElement(string path, double value)
		{
			SetElement(path, new BsonDoubleElement { Value = value });
		}
		public void SetElement(string path, string value)
		{
			SetElement(path, new BsonStringElement { Value = value });
		}
		public void SetElement(string path, bool value)
		{
			SetElement(path, new BsonBoolElement { Value = value });
		}
		public void SetElement(string path, IPAddress value)
		{
			SetElement(path, new BsonIpV4AddressElement { Value = value });
		}
		public void SetElement(string path, BlockDataSource value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			SetElement(path, new BsonBlockDataSourceElement { Value = value });
		}
		public void SetElement(string path, DateTime value)
		{
			SetElement(path, new BsonDateTimeElement { Value = value });
		}

		/// <summary>
		/// Writes a value under a path like SetElement, with the element type taken from the value's
		/// runtime type (meta["A.B.C"] = 1f writes a float element).
		/// </summary>
		public object this[string path]
		{
			set
			{
				switch (value)
				{
					case BSonElement v: SetElement(path, v); break;
					case sbyte v: SetElement(path, v); break;
					case byte v: SetElement(path, v); break;
					case short v: SetElement(path, v); break;
					case ushort v: SetElement(path, v); break;
					case int v: SetElement(path, v); break;
					case uint v: SetElement(path, v); break;
					case long v: SetElement(path, v); break;
					case ulong v: SetElement(path, v); break;
					case float v: SetElement(path, v); break;
					case double v: SetElement(path, v); break;
					case string v: SetElement(path, v); break;
					case bool v: SetElement(path, v); break;
					case IPAddress v: SetElement(path, v); break;
					case BlockDataSource v: SetElement(path, v); break;
					case DateTime v: SetElement(path, v); break;
					default: throw new ArgumentException("No BSON element for " + (value == null ? "null" : value.GetType().Name), "value");
				}
			}
		}

		public BSonElement GetElement(string path)
		{
			var parent = elements;
			string[] pathSegments = path.Split('.');
			for (int i = 0; i < pathSegments.Length - 1; i++)
			{
				var segment = pathSegments[i];
				if (parent.Any(x1 => x1.ElementName == segment && x1 is BsonNode))
				{
					parent = (parent.First(x1 => x1.ElementName == segment && x1 is BsonNode) as BsonNode).Elements;
				}
				else
				{
					return null;
				}
			}
			if (parent.Any(x => x.ElementName == pathSegments.Last()))
			{
				return parent.First(x => x.ElementName == pathSegments.Last());
			}
			return null;
		}

		public T GetElementValue<T>(string path)
		{
			var element = GetElement(path);
			if (element == null)
			{
				throw new Exception("Path not found: '" + path + "'");
			}
			if (element is BSonElement<T>)
			{
				return (element as BSonElement<T>).Value;
			}
			else
			{
				throw new Exception($"{path}: Wrong type, expected: {typeof(T)}, got {element.GetType()}");
			}
		}

		/// <summary>
		/// Returns the current Value of an element or the fallback if it is not existing
		/// </summary>
		public T GetElementValueOrFallback<T>(string path, T fallbackValue = default(T))
		{
			var element = GetElement(path);
			if (element == null)
			{
				return fallbackValue;
			}
			if (element is BSonElement<T>)
			{
				return (element as BSonElement<T>).Value;
			}
			else
			{
				return fallbackValue;
			}
		}

		public bool RemoveElement(string path)
		{
			try
			{
				var element = GetElement(path);
				var pathSplitPos = path.LastIndexOf(".");
				if (pathSplitPos == -1)
				{
					return Elements.Remove(element);
				}

				string parentPath = path.Substring(0, pathSplitPos);

				var parentNode = GetElement(parentPath) as BsonNode;

				return parentNode.Elements.Remove(element);
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex);
			}
			return false;
		}
	}
}
