/*
 * Wraps the parameter XML as a document that holds scan options and a table of strings. The
 * constructor makes sure stringdata and options elements exist under the root, so getOptions,
 * findTranslation and addStringRow always find their node. Each string is a row element keyed by
 * name. It holds a quoted native text and can have per-language entries.
 */
using System.Xml;

namespace DocxScanner
{
    [System.Runtime.InteropServices.ComVisible(false)]
	class TargetHolder:XmlDocument
	{
		private XmlNode stringData;
		
		public XmlOptions getOptions()
		{
			// Wraps the live options element, so changes made through the returned XmlOptions go
			// into this document.
			return new XmlOptions((XmlElement)DocumentElement.SelectSingleNode("options"));
		}
		
		public TargetHolder(string xml): base()
		{
			LoadXml(xml);
			
			stringData = DocumentElement.SelectSingleNode("stringdata");
			if (stringData == null)
			{
				stringData = DocumentElement.AppendChild(CreateElement("stringdata"));
			}
			if (DocumentElement.SelectSingleNode("options") == null)
			{
				DocumentElement.AppendChild(CreateElement("options"));
			}
		}
		
		/// <summary>
		/// Returns the first child named nodeName whose attrName equals attrValue, or null if none
		/// match.
		/// </summary>
		private static XmlElement findChild(XmlNode parent, string nodeName, string attrName, string attrValue)
		{
			foreach (XmlNode child in parent.SelectNodes(nodeName))
			{
				XmlElement element = child as XmlElement;
				if (element != null && element.GetAttribute(attrName) == attrValue)
				{
					return element;
				}
			}
			return null;
		}
		
		public string findTranslation(string context, string language)
		{
			XmlElement rowNode = findChild(stringData, "row", "name", context);
			if (rowNode == null)
			{
				return null;
				// row not found
			}
			// Falls back to the native text when the language has no entry. For example, row
			// "title" with native "\"Hi\"" and no "de" entry gives Hi for "de".
			XmlElement langNode = findChild(rowNode, "lang", "id", language);
			if (langNode == null)
			{
				langNode = (XmlElement)rowNode.SelectSingleNode("native");
			}
			if (langNode == null)
			{
				return null;
				// LANG and NATIVE not defined
			}
			string trString = langNode.InnerText;
			trString = trString.Substring(1, trString.Length - 2); // skip quotes
			return trString;
		}
		
		public void addStringRow(string context, string native)
		{
			XmlElement rowNode = (XmlElement)stringData.AppendChild(CreateElement("row"));
			rowNode.SetAttribute("name", context);
			// New rows are marked "new" and hold only the native text. It is wrapped in quotes
			// because findTranslation removes the first and last character.
			rowNode.SetAttribute("status", "new");
			rowNode.AppendChild(CreateElement("native")).InnerText = "\"" + native + "\"";
		}
	}
}
