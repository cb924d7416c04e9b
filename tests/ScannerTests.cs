/*
 * Exercises the scanner end to end through IGeneralScanner. The constructor copies sample.docx
 * into a new temp folder. The scan helper passes project XML and parses the rows it returns, and
 * translate adds lang elements to chosen rows. The build helper saves those rows as project.xml
 * and runs Build, which writes its copies into a folder named after each language. The assertions
 * then read parts straight out of the zip, so the expected rows and fragments depend on the
 * contents of sample.docx.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Dortabex.GeneralScanner;
using Dortabex.ScannerLogger;
using Xunit;

namespace DocxScanner.Tests
{
    // Calls the scanner as the host does, on a copy of sample.docx in a folder of its own.
    public class ScannerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own scanner and
        /// folder.
        /// </summary>
        private readonly IGeneralScanner scanner = new Scanner();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string docx;

        public ScannerTests()
        {
            Directory.CreateDirectory(folder);
            docx = Path.Combine(folder, "sample.docx");
            // The relative name is resolved against the working directory; every test then works
            // only on the copy.
            File.Copy("sample.docx", docx);
        }

        private string project(string file)
        {
            // The file name goes in unescaped, so a path holding & or < would make the project XML
            // invalid.
            return "<project><options><filename>" + file + "</filename></options></project>";
        }

        private XmlDocument scan(string file, out string log)
        {
            object param = project(file), logXml, output;
            scanner.Scan(ref param, 65001, out logXml, out output);
            log = (string)logXml;
            XmlDocument result = new XmlDocument();
            // An empty output leaves an empty XmlDocument whose DocumentElement is null, which the
            // error test relies on.
            if ((string)output != "")
            {
                result.LoadXml((string)output);
            }
            return result;
        }

        private static string part(string docx, string name)
        {
            using (ZipArchive zip = ZipFile.OpenRead(docx))
            using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void Scan_gives_a_row_for_each_text_of_the_document()
        {
            string log;
            XmlDocument output = scan(docx, out log);
            string[] rows = output.SelectNodes("/project/stringdata/row").Cast<XmlElement>()
                .Select(r => r.GetAttribute("name") + "=" + r.SelectSingleNode("native").InnerText + ":" + r.GetAttribute("status"))
                .ToArray();

            // Rows come in a fixed order: core and custom properties, headers, footers, pictures,
            // tables, then body paragraphs. The body list includes the table's paragraph, so "Cell
            // text" appears both as Tables[0] and as Para[1]. Native values are quoted, and a
            // paragraph with two text runs gives Text[0] and Text[1].
            Assert.Equal(new[]
            {
                "CoreProperties.dc:title=\"Report\":new",
                "CoreProperties.dc:creator=\"Anna\":new",
                "CustomProperties.Client.Client=\"Acme\":new",
                "Headers.first.Para[0].Text[0]=\"First page header\":new",
                "Headers.odd.Para[0].Text[0]=\"Page header\":new",
                "Footers.odd.Para[0].Text[0]=\"Page footer\":new",
                "Pictures.Picture 1.Description=\"A logo\":new",
                "Tables[0].Para[0].Text[0]=\"Cell text\":new",
                "Para[0].Text[0]=\"Hello \":new",
                "Para[0].Text[1]=\"world\":new",
                "Para[1].Text[0]=\"Cell text\":new",
            }, rows);
            // A scan without problems logs no events, leaving an empty root element.
            Assert.Equal("<root />", log);
        }

        [Fact]
        public void Scan_of_a_missing_or_unreadable_file_logs_an_error_and_gives_no_output()
        {
            string notDocx = Path.Combine(folder, "plain.docx");
            File.WriteAllText(notDocx, "not a zip");

            // A missing file and a file that is not a zip must each give no output and an error
            // event naming the file.
            foreach (string file in new[] { Path.Combine(folder, "missing.docx"), notDocx })
            {
                string log;
                Assert.Null(scan(file, out log).DocumentElement);
                MlEvent e = new MlEvent(log);
                Assert.Equal(MlEventType.etError, e.EventType);
                Assert.Contains(file, e.GeneralDesc);
            }
        }

        private XmlDocument translate(params string[] contextAndText)
        {
            string log;
            XmlDocument rows = scan(docx, out log);
            // Arguments come in threes: row name, language id and translated text. For example,
            // ("Para[0].Text[0]", "de", "\"Hallo \"") adds a lang element with id de and text
            // "Hallo " in quotes to that row.
            for (int i = 0; i < contextAndText.Length; i += 3)
            {
                // The row name goes straight into an XPath string literal, so it must not contain
                // a single quote.
                XmlElement row = (XmlElement)rows.SelectSingleNode("//row[@name='" + contextAndText[i] + "']");
                XmlElement lang = (XmlElement)row.AppendChild(rows.CreateElement("lang"));
                lang.SetAttribute("id", contextAndText[i + 1]);
                lang.InnerText = contextAndText[i + 2];
            }
            return rows;
        }

        private string build(XmlDocument rows, string languages)
        {
            string path = Path.Combine(folder, "project.xml");
            // Build is given the path of a saved project file, whereas Scan is given the project
            // XML itself.
            rows.Save(path);
            object param = path, log;
            scanner.Build(ref param, 65001, languages, out log);
            return (string)log;
        }

        [Fact]
        public void Build_writes_the_translations_into_a_copy_in_the_language_folder()
        {
            XmlDocument rows = translate(
                "CoreProperties.dc:title", "de", "\"Bericht\"",
                "CustomProperties.Client.Client", "de", "\"Akme\"",
                "Headers.first.Para[0].Text[0]", "de", "\"Erste Seite\"",
                "Footers.odd.Para[0].Text[0]", "de", "\"Fußzeile\"",
                "Para[0].Text[0]", "de", "\"Hallo \"",
                "Tables[0].Para[0].Text[0]", "de", "\"Zelle\"");
            // With its native text altered, this row no longer matches the header; the build logs
            // a warning for that context, and header2 keeps its original text.
            rows.SelectSingleNode("//row[@name='Headers.odd.Para[0].Text[0]']/native").InnerText = "\"\"";

            string log = build(rows, "de");

            string built = Path.Combine(folder, "de", "sample.docx");
            string document = part(built, "word/document.xml");
            // The translated run keeps its bold formatting and gains xml:space="preserve", so the
            // trailing space of "Hallo " survives; the untranslated second run stays "world".
            Assert.Contains("<w:b /></w:rPr><w:t xml:space=\"preserve\">Hallo </w:t>", document);
            Assert.Contains(">world</w:t>", document);
            Assert.Contains(">Zelle</w:t>", document);
            Assert.Contains(">Erste Seite</w:t>", part(built, "word/header1.xml"));
            Assert.Contains(">Page header</w:t>", part(built, "word/header2.xml"));
            Assert.Contains(">Fußzeile</w:t>", part(built, "word/footer1.xml"));
            // Untranslated core properties such as dc:creator keep their values.
            Assert.Contains("<dc:title>Bericht</dc:title><dc:creator>Anna</dc:creator>", part(built, "docProps/core.xml"));
            string custom = part(built, "docProps/custom.xml");
            // The translated Client property comes out as pid 2, and Revision, a number with no
            // row, keeps its vt:i4 value.
            Assert.Contains("name=\"Client\" pid=\"2\"><vt:lpwstr>Akme</vt:lpwstr>", custom);
            Assert.Contains("name=\"Revision\"><vt:i4>3</vt:i4>", custom);
            // The source document still holds the original title, so translations go only into the
            // copy.
            Assert.Contains(">Report<", part(docx, "docProps/core.xml"));

            XmlDocument events = new XmlDocument();
            events.LoadXml(log);
            // Exactly two events are expected, in this order: the warning for the altered row,
            // then the info naming the written file.
            Assert.Equal(new[]
            {
                "Warning: Can not find row with context \"Headers.odd.Para[0].Text[0]\". try to rescan project.",
                "Info: Write localized document to file: " + built,
            }, events.SelectNodes("//event").Cast<XmlElement>()
                .Select(e => e["type"].InnerText + ": " + e["general_description"].InnerText).ToArray());
        }

        [Fact]
        public void Build_logs_a_language_that_fails_and_still_builds_the_others()
        {
            // A translation without its quotes cannot be read, so that language fails.
            string log = build(translate("Para[0].Text[0]", "fr", "x"), "fr;de");

            Assert.Contains("<general_description>Failed to build for language: fr.", log);
            // The failure in fr does not stop de: the de copy is still written, even though de has
            // no translations here.
            Assert.True(File.Exists(Path.Combine(folder, "de", "sample.docx")));
        }

        [Fact]
        public void GetInfo_names_the_scanner_and_its_extension()
        {
            object info;
            scanner.GetInfo(out info);
            Assert.Equal("<scanner_information><name>Docx Scanner</name><supported_file_extensions>.docx</supported_file_extensions>" +
                         "<short_description>Scanner for docx documents</short_description>" +
                         "<long_description>Scanner for docx documents</long_description></scanner_information>", info);
        }

        [Fact]
        public void Cancel_sets_the_cancel_status_and_a_scan_ends_ready()
        {
            object status;
            scanner.Cancel();
            scanner.GetStatus(out status);
            // Cancel before any scan reports the Cancel status at 0 percent, and the next scan
            // sets the status back to Ready.
            Assert.Equal("<status><type>Cancel</type><percentage>0</percentage></status>", status);

            string log;
            scan(docx, out log);
            scanner.GetStatus(out status);
            Assert.Equal("<status><type>Ready</type><percentage>0</percentage></status>", status);
        }

        [Fact]
        public void UI_language_stays_en()
        {
            scanner.Set_UILanguage("de");
            // Setting the UI language does not change the language reported.
            Assert.Equal("en", scanner.Get_UILanguage());
        }

        [Fact]
        public void Logger_writes_its_events_and_clears_them()
        {
            ScannerLogger logger = new ScannerLogger();
            logger.newEvent(MlEventType.etHint, "Look here");

            MlEvent e = new MlEvent(logger.SaveToString());
            Assert.Equal(MlEventType.etHint, e.EventType);
            Assert.Equal("Look here", e.DetailedDesc);

            // Clear removes the logged events, so saving afterwards gives only an empty root.
            logger.Clear();
            Assert.Equal("<root />", logger.SaveToString());
        }
    }
}
