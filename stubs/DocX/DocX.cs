// Stands in for the DocX library (namespace Novacode), which no registry here serves. It reads the
// parts of a .docx that DocxScanner scans and writes them back, over System.IO.Compression and
// System.Xml, with only the members that DocxScanner calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Novacode
{
    public class DocX
    {
        internal const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string WP = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        private const string Rels = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string Custom = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
        private const string VT = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

        private string path;
        // Every part read, by its name in the package; Save writes each of them back.
        private Dictionary<string, XmlDocument> parts = new Dictionary<string, XmlDocument>();

        public List<Paragraph> Paragraphs;
        public List<Table> Tables = new List<Table>();
        public List<Picture> Pictures = new List<Picture>();
        public PageParts<Header> Headers = new PageParts<Header>();
        public PageParts<Footer> Footers = new PageParts<Footer>();
        public Dictionary<string, string> CoreProperties = new Dictionary<string, string>();
        public Dictionary<string, CustomProperty> CustomProperties = new Dictionary<string, CustomProperty>();

        public static DocX Load(string path)
        {
            DocX doc = new DocX();
            doc.path = path;
            using (ZipArchive zip = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
            {
                XmlElement body = (XmlElement)doc.readPart(zip, "word/document.xml").GetElementsByTagName("body", W)[0];
                doc.Paragraphs = paragraphsOf(body);
                foreach (XmlElement table in body.GetElementsByTagName("tbl", W))
                {
                    doc.Tables.Add(new Table { Index = doc.Tables.Count, Paragraphs = paragraphsOf(table) });
                }
                foreach (XmlElement docPr in body.GetElementsByTagName("docPr", WP))
                {
                    doc.Pictures.Add(new Picture { Name = docPr.GetAttribute("name"), docPr = docPr });
                }

                // The body's own section properties name the header and footer parts by relationship id.
                XmlElement sectPr = body["sectPr", W];
                if (sectPr != null)
                {
                    XmlDocument rels = doc.readPart(zip, "word/_rels/document.xml.rels");
                    doc.Headers.read(doc.readReferences(zip, rels, sectPr, "headerReference"));
                    doc.Footers.read(doc.readReferences(zip, rels, sectPr, "footerReference"));
                }

                XmlDocument core = doc.readPart(zip, "docProps/core.xml");
                if (core != null)
                {
                    foreach (XmlElement property in elementsOf(core.DocumentElement))
                    {
                        doc.CoreProperties[property.Name] = property.InnerText;
                    }
                }

                XmlDocument custom = doc.readPart(zip, "docProps/custom.xml");
                if (custom != null)
                {
                    foreach (XmlElement property in custom.GetElementsByTagName("property", Custom))
                    {
                        CustomProperty cp = new CustomProperty(property.GetAttribute("name"), valueOf(elementsOf(property)[0]));
                        cp.element = property;
                        doc.CustomProperties[cp.Name] = cp;
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Here the property only enters the dictionary, and Save writes it out only if the
        /// document already had docProps/custom.xml; DocX itself creates that part when it is
        /// missing.
        /// </summary>
        public void AddCustomProperty(CustomProperty cp)
        {
            CustomProperties[cp.Name] = cp;
        }

        /// <summary>
        /// Writes the parts, as changed, back into the file the document was loaded from.
        /// </summary>
        public void Save()
        {
            XmlDocument core;
            if (parts.TryGetValue("docProps/core.xml", out core))
            {
                foreach (XmlElement property in elementsOf(core.DocumentElement))
                {
                    string value;
                    if (CoreProperties.TryGetValue(property.Name, out value))
                    {
                        property.InnerText = value;
                    }
                }
            }

            XmlDocument custom;
            if (parts.TryGetValue("docProps/custom.xml", out custom))
            {
                XmlElement root = custom.DocumentElement;
                foreach (XmlElement property in elementsOf(root))
                {
                    root.RemoveChild(property);
                }
                // Property ids start at 2 and follow the order of the properties.
                int pid = 2;
                foreach (CustomProperty cp in CustomProperties.Values)
                {
                    XmlElement property = cp.element ?? newCustomProperty(custom, cp);
                    property.SetAttribute("pid", (pid++).ToString(CultureInfo.InvariantCulture));
                    root.AppendChild(property);
                }
            }

            using (ZipArchive zip = new ZipArchive(File.Open(path, FileMode.Open), ZipArchiveMode.Update))
            {
                foreach (KeyValuePair<string, XmlDocument> part in parts)
                {
                    zip.GetEntry(part.Key).Delete();
                    using (Stream stream = zip.CreateEntry(part.Key).Open())
                    {
                        part.Value.Save(stream);
                    }
                }
            }
        }

        private XmlDocument readPart(ZipArchive zip, string name)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            if (entry == null)
            {
                return null;
            }
            XmlDocument xml = new XmlDocument();
            xml.PreserveWhitespace = true;
            using (Stream stream = entry.Open())
            {
                xml.Load(stream);
            }
            parts[name] = xml;
            return xml;
        }

        /// <summary>
        /// Reads the part of each reference of the given kind, and gives its paragraphs by the
        /// reference's w:type.
        /// </summary>
        private Dictionary<string, List<Paragraph>> readReferences(ZipArchive zip, XmlDocument rels, XmlElement sectPr, string kind)
        {
            Dictionary<string, List<Paragraph>> result = new Dictionary<string, List<Paragraph>>();
            foreach (XmlElement reference in sectPr.GetElementsByTagName(kind, W))
            {
                foreach (XmlElement rel in rels.GetElementsByTagName("Relationship", Rels))
                {
                    if (rel.GetAttribute("Id") == reference.GetAttribute("id", R))
                    {
                        string target = rel.GetAttribute("Target");
                        string name = target.StartsWith("/") ? target.Substring(1) : "word/" + target;
                        result[reference.GetAttribute("type", W)] = paragraphsOf(readPart(zip, name).DocumentElement);
                    }
                }
            }
            return result;
        }

        private static XmlElement newCustomProperty(XmlDocument custom, CustomProperty cp)
        {
            XmlElement property = custom.CreateElement("property", Custom);
            property.SetAttribute("fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
            property.SetAttribute("name", cp.Name);
            property.AppendChild(custom.CreateElement("vt", "lpwstr", VT)).InnerText = Convert.ToString(cp.Value, CultureInfo.InvariantCulture);
            return property;
        }

        private static object valueOf(XmlElement value)
        {
            switch (value.LocalName)
            {
                case "lpwstr":
                    return value.InnerText;
                case "bool":
                    return XmlConvert.ToBoolean(value.InnerText);
                case "filetime":
                case "date":
                    return XmlConvert.ToDateTime(value.InnerText, XmlDateTimeSerializationMode.RoundtripKind);
                default:
                    return XmlConvert.ToDouble(value.InnerText);
            }
        }

        private static List<Paragraph> paragraphsOf(XmlElement parent)
        {
            List<Paragraph> result = new List<Paragraph>();
            foreach (XmlElement p in parent.GetElementsByTagName("p", W))
            {
                result.Add(new Paragraph(p));
            }
            return result;
        }

        private static List<XmlElement> elementsOf(XmlElement parent)
        {
            List<XmlElement> result = new List<XmlElement>();
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child is XmlElement)
                {
                    result.Add((XmlElement)child);
                }
            }
            return result;
        }
    }
}
