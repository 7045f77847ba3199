// Stands in for Mono.Xml.SmallXmlParser, the small event-driven XML parser that ships with Mono.
// The reading is handed to .NET's System.Xml.XmlReader; a malformed document throws its XmlException.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Mono.Xml
{
	public class SmallXmlParser
	{
		public interface IContentHandler
		{
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string text);
			void OnIgnorableWhitespace(string text);
		}

		public interface IAttrList
		{
			int Length { get; }
			string GetName(int i);
			string GetValue(int i);
		}

		class AttrList : IAttrList
		{
			internal readonly List<string> names = new List<string>();
			internal readonly List<string> values = new List<string>();
			public int Length { get { return names.Count; } }
			public string GetName(int i) { return names[i]; }
			public string GetValue(int i) { return values[i]; }
		}

		/// <summary>
		/// Reports the document to handler in document order. The XML declaration counts as a
		/// processing instruction named "xml"; comments and the doctype are skipped.
		/// </summary>
		public void Parse(TextReader input, IContentHandler handler)
		{
			var settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			handler.OnStartParsing(this);
			using (var reader = XmlReader.Create(input, settings)) {
				while (reader.Read()) {
					switch (reader.NodeType) {
					case XmlNodeType.Element:
						var name = reader.Name;
						var empty = reader.IsEmptyElement;
						var attrs = new AttrList();
						while (reader.MoveToNextAttribute()) {
							attrs.names.Add(reader.Name);
							attrs.values.Add(reader.Value);
						}
						handler.OnStartElement(name, attrs);
						if (empty)
							handler.OnEndElement(name);
						break;
					case XmlNodeType.EndElement:
						handler.OnEndElement(reader.Name);
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						handler.OnChars(reader.Value);
						break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						handler.OnIgnorableWhitespace(reader.Value);
						break;
					case XmlNodeType.XmlDeclaration:
					case XmlNodeType.ProcessingInstruction:
						handler.OnProcessingInstruction(reader.Name, reader.Value);
						break;
					}
				}
			}
			handler.OnEndParsing(this);
		}
	}
}
