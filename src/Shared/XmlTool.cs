using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Shared
{
	/// <summary>
	/// Saves lists as XML strings; an empty string reads back as an empty list.
	/// </summary>
	public static class XmlTool
	{
		public static string Serialize<T>(List<T> list)
		{
			var serializer = new XmlSerializer(typeof(List<T>));
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, list);
				return writer.ToString();
			}
		}

		public static List<T> Deserialize<T>(string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return new List<T>();

			var serializer = new XmlSerializer(typeof(List<T>));
			using (var reader = new StringReader(xml))
			{
				return (List<T>)serializer.Deserialize(reader);
			}
		}
	}
}
