// Stands in for the localization host, which loads DocxScanner through COM on Windows: it creates
// the real scanner and calls it only through IGeneralScanner.
using System;
using System.IO;
using System.Xml;
using Dortabex.GeneralScanner;

namespace ScannerHost
{
    /// <summary>
    /// Each command needs an exact argument count; any other count falls through to the usage
    /// message and exit code 1.
    /// </summary>
    static class Program
    {
        // The code page is ignored by the scanner, which always uses UTF-8.
        const int CodePage = 65001;

        [STAThread]
        static int Main(string[] args)
        {
            IGeneralScanner scanner = new DocxScanner.Scanner();
            string command = args.Length > 0 ? args[0] : "";
            // File arguments are made absolute before they reach the scanner, and the options and
            // scan commands later write back to the path held in param.
            object param = args.Length > 1 ? Path.GetFullPath(args[1]) : null;
            object log, result;

            if (command == "info" && args.Length == 1)
            {
                scanner.GetInfo(out result);
                Console.WriteLine(result);
                Console.WriteLine(scanner.Get_UILanguage());
                scanner.GetStatus(out result);
                Console.WriteLine(result);
            }
            else if (command == "options" && args.Length == 2)
            {
                XmlDocument project = new XmlDocument();
                project.Load((string)param);
                // Only the options element of the project goes to the dialog, as its outer XML.
                XmlElement options = project.DocumentElement["options"];
                object optionsXml = options.OuterXml;
                scanner.ExecuteOptionsDialog(ref optionsXml);
                // The project is rewritten only when the dialog hands back different XML; a
                // cancelled dialog hands back the very string it was given, as the tests check, so
                // the file stays untouched.
                if ((string)optionsXml != options.OuterXml)
                {
                    XmlDocument edited = new XmlDocument();
                    edited.LoadXml((string)optionsXml);
                    // The edited element belongs to another XmlDocument, so it has to be imported
                    // into the project before it can replace the old options node.
                    project.DocumentElement.ReplaceChild(project.ImportNode(edited.DocumentElement, true), options);
                    project.Save((string)param);
                }
            }
            else if (command == "scan" && args.Length == 2)
            {
                scanner.Scan(ref param, CodePage, out log, out result);
                Console.WriteLine(log);
                // An empty result means the scan produced nothing, as on an unreadable file in the
                // tests, and then no file is written.
                if ((string)result != "")
                {
                    File.WriteAllText((string)param, (string)result);
                }
            }
            else if (command == "build" && args.Length == 3)
            {
                // args[2] lists the target languages separated by semicolons, as in de;fr.
                scanner.Build(ref param, CodePage, args[2], out log);
                Console.WriteLine(log);
            }
            else if (command == "cancel" && args.Length == 1)
            {
                scanner.Cancel();
                scanner.GetStatus(out result);
                Console.WriteLine(result);
            }
            else
            {
                Console.WriteLine("usage: ScannerHost.exe info | options FILE | scan FILE | build FILE LANGUAGES (de;fr) | cancel");
                return 1;
            }
            return 0;
        }
    }
}
