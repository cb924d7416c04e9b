/*
 * Reads and writes scanner options stored under one XML element. That element is either part of a
 * larger document or the root of a parsed string. Getters go through findOrCreateNode, so reading
 * filename adds an empty element when it is missing.
 */
using System.Xml;
using System.IO;

namespace DocxScanner
{
    [System.Runtime.InteropServices.ComVisible(false)]
	public class XmlOptions
	{
		private XmlElement rootElement;
		
		/// <summary>
		/// Edits made through this instance change the document that owns rootElement.
		/// </summary>
		public XmlOptions(XmlElement rootElement)
		{
			this.rootElement = rootElement;
		}
		
		public XmlOptions(string xmlStr)
		{
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(xmlStr);
			rootElement = xml.DocumentElement;
		}
		
		private XmlElement findOrCreateNode(XmlNode parent, string nodeName)
		{
			XmlElement node = (XmlElement)parent.SelectSingleNode(nodeName);
			if (node == null)
			{
				node = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(nodeName));
			}
			return node;
		}
		
		public string getFileName()
		{
			return findOrCreateNode(this.rootElement, "filename").InnerText;
		}
		
		public string getLocalizedFileName(string localeID)
		{
			// For example, filename C:\docs\a.docx with locale "de" gives C:\docs\de\a.docx.
			return Path.Combine(Path.GetDirectoryName(getFileName()),
			                    localeID + Path.DirectorySeparatorChar + Path.GetFileName(getFileName()));
		}
		
		public void setFileName(string Value)
		{
			findOrCreateNode(this.rootElement, "filename").InnerText = Value;
		}
		
		public void saveToFile(string fileName)
		{
			XmlDocument xml = new XmlDocument();
			// Copies the element into a new document so the saved file has it as its root,
			// preceded by a UTF-8 declaration.
			xml.AppendChild(xml.ImportNode(this.rootElement, true));
			XmlDeclaration xmldecl = xml.CreateXmlDeclaration("1.0", System.Text.Encoding.UTF8.WebName, null);
			xml.InsertBefore(xmldecl, xml.DocumentElement);
			xml.Save(fileName);
		}
		
		public void loadFromFile(string fileName)
		{
			if (File.Exists(fileName))
			{
				XmlDocument xml = new XmlDocument();
				xml.Load(fileName);
				// Only the children of the file's root are copied in; rootElement keeps its own
				// name and attributes. If the file is missing, the options stay as they were.
				setAsString(xml.DocumentElement.InnerXml);
			}
		}
		
		public string getAsString()
		{
			return rootElement.OuterXml;
		}
		
		public void setAsString(string value)
		{
			rootElement.InnerXml = value;
		}
	}
}
