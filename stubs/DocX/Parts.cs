// Stands in for the DocX library (namespace Novacode), which no registry here serves: the parts of a
// document that DocX.Load reads, with only the members that DocxScanner calls.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Novacode
{
    public class Paragraph
    {
        private XmlElement element;

        internal Paragraph(XmlElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// One entry for each run (w:r) of the paragraph that holds text, in document order.
        /// </summary>
        public List<FormattedText> MagicText
        {
            get
            {
                List<FormattedText> result = new List<FormattedText>();
                foreach (XmlElement run in element.GetElementsByTagName("r", DocX.W))
                {
                    FormattedText ft = new FormattedText(run);
                    if (ft.text != "")
                    {
                        result.Add(ft);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Replaces the plain text searchValue in each run whose formatting matches matchFormatting.
        /// The runs keep their own formatting, and no change is tracked.
        /// </summary>
        public void ReplaceText(string searchValue, string newValue, bool trackChanges, RegexOptions options,
                                Formatting newFormatting, Formatting matchFormatting)
        {
            foreach (FormattedText ft in MagicText)
            {
                if (ft.formatting.xml == matchFormatting.xml && ft.text.Contains(searchValue))
                {
                    ft.setText(ft.text.Replace(searchValue, newValue));
                }
            }
        }
    }

    public class FormattedText
    {
        public string text = "";
        public Formatting formatting;
        private XmlElement run;

        internal FormattedText(XmlElement run)
        {
            this.run = run;
            foreach (XmlElement t in run.GetElementsByTagName("t", DocX.W))
            {
                text += t.InnerText;
            }
            XmlElement rPr = run["rPr", DocX.W];
            formatting = new Formatting { xml = rPr == null ? "" : rPr.OuterXml };
        }

        /// <summary>
        /// The first w:t of the run takes the whole text; the others are removed.
        /// </summary>
        internal void setText(string value)
        {
            XmlNodeList texts = run.GetElementsByTagName("t", DocX.W);
            for (int i = texts.Count - 1; i > 0; i--)
            {
                texts[i].ParentNode.RemoveChild(texts[i]);
            }
            XmlElement first = (XmlElement)texts[0];
            first.InnerText = value;
            XmlAttribute space = run.OwnerDocument.CreateAttribute("xml:space");
            space.Value = "preserve";
            first.Attributes.SetNamedItem(space);
        }
    }

    /// <summary>
    /// A run's properties (w:rPr); two runs match when their properties are the same XML.
    /// </summary>
    public class Formatting
    {
        internal string xml;
    }

    public class CustomProperty
    {
        public string Name;
        // A string for vt:lpwstr; a number, bool or date for the other vt: types.
        public object Value;
        // The property's element in the document it was loaded from; null for a new one.
        internal XmlElement element;

        public CustomProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public class Table
    {
        public int Index;
        public List<Paragraph> Paragraphs;
    }

    public class Picture
    {
        public string Name;
        internal XmlElement docPr;

        // The wp:docPr descr attribute, read and written in place.
        public string Description
        {
            get { return docPr.GetAttribute("descr"); }
            set { docPr.SetAttribute("descr", value); }
        }
    }

    public class PagePart
    {
        public List<Paragraph> Paragraphs;
    }

    public class Header : PagePart
    {
    }

    public class Footer : PagePart
    {
    }

    /// <summary>
    /// The headers or footers of a document by page kind; null where it has none of that kind.
    /// </summary>
    public class PageParts<T> where T : PagePart, new()
    {
        public T first;
        public T odd;
        public T even;

        // w:type "first" is first, "default" is odd and "even" is even.
        internal void read(Dictionary<string, List<Paragraph>> byType)
        {
            first = part(byType, "first");
            odd = part(byType, "default");
            even = part(byType, "even");
        }

        private static T part(Dictionary<string, List<Paragraph>> byType, string type)
        {
            List<Paragraph> paragraphs;
            return byType.TryGetValue(type, out paragraphs) ? new T { Paragraphs = paragraphs } : null;
        }
    }
}
