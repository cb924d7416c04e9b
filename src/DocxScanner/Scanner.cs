/*
 * Exposes the scanner to COM hosts through IGeneralScanner. Scan and Build turn the parameter XML
 * into a TargetHolder and pass it to ScannerWorker, and ExecuteOptionsDialog lets the user edit
 * the options. Each call creates its own ScannerLogger and returns its events as one XML string.
 * The status field records the current operation, and GetStatus reports it.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Dortabex.ScannerLogger;
using Dortabex.GeneralScanner;

namespace DocxScanner
{
    /// <summary>
    /// The fixed Guid identifies this class to COM, and ClassInterfaceType.None means callers reach
    /// it only through the IGeneralScanner interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("420ACED3-BE9E-4119-93BC-7F96265F04E1")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class Scanner : IGeneralScanner
	{
		private byte progressPercentage;
		private ScannerStatus status;
		
		public void Scan(ref Object AParamXMLDocument, int ACodePage, out object ALogXMLDocument,
		                 out object AOutputXMLDocument)
		{
			status = ScannerStatus.ssScanning;
			ScannerLogger log = new ScannerLogger();
			// Assigned before the try, so the out parameter holds an empty string if loading or
			// scanning throws.
			AOutputXMLDocument = "";
			try
			{
				TargetHolder scanTarget = new TargetHolder(loadParamAsXmlString((string)AParamXMLDocument));
				AOutputXMLDocument = new ScannerWorker(scanTarget, log).scan();
			}
			catch (Exception E)
			{
				// Exceptions raised while loading or scanning stay inside the method and are
				// recorded in the returned log.
				log.newEvent(MlEventType.etError, "Failed to scan.\n" + E.Message);
			}
			ALogXMLDocument = log.SaveToString();
			status = ScannerStatus.ssReady;
		}
		/// <summary>
		/// The parameter may be a path or XML text. If a file exists at that path, its contents are
		/// returned; otherwise the string itself is treated as the XML.
		/// </summary>
		private string loadParamAsXmlString(string param)
		{
			if (File.Exists(param))
			{
				return File.ReadAllText(param);
			}
			return param;
		}
		
		public void Build(ref Object AParamXMLDocument, int ACodePage, string ALanguage, out object ALogXMLDocument)
		{
			status = ScannerStatus.ssBuilding;
			ScannerLogger log = new ScannerLogger();
			// Languages are separated by semicolons, so "de;fr" runs two builds, one for each
			// language.
			string[] languages = ALanguage.Split(';');
			foreach (string L in languages)
			{
				// A failure in one language is logged and the rest still get built. A parameter that
				// can't be read fails each language with its own log entry.
				try
				{
					// The parameter is parsed again for each language, so each build starts from a
					// fresh document and not from one the previous language changed.
					TargetHolder buildTarget = new TargetHolder(loadParamAsXmlString((string)AParamXMLDocument));
					new ScannerWorker(buildTarget, log).build(L);
				}
				catch(Exception E)
				{
					log.newEvent(MlEventType.etError, "Failed to build for language: " + L + ".\n" + E.Message);
				}
			}
			ALogXMLDocument = log.SaveToString();
			status = ScannerStatus.ssReady;
		}
		
		public void ExecuteOptionsDialog(ref object AParamXMLDocument)
		{
			XmlOptions config = new XmlOptions(loadParamAsXmlString((string)AParamXMLDocument));
			OptionsDialog od = new OptionsDialog(config);
			
			if (od.ShowDialog() == DialogResult.OK)
			{
				// The caller's reference is replaced with the edited options XML only when the
				// dialog closes with OK; on cancel it is left as it was.
				AParamXMLDocument = od.getOptionsXml();
			}
		}
		
		public void Cancel()
		{
			status = ScannerStatus.ssCancelling;
		}
		
		public void GetInfo(out object AResultXMLDocument)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement rootNode = (XmlElement)xmlDoc.AppendChild(xmlDoc.CreateElement("scanner_information"));
			
			rootNode.AppendChild(xmlDoc.CreateElement("name")).InnerText = "Docx Scanner";
			rootNode.AppendChild(xmlDoc.CreateElement("supported_file_extensions")).InnerText = ".docx";
			
			rootNode.AppendChild(xmlDoc.CreateElement("short_description")).InnerText = "Scanner for docx documents";
			rootNode.AppendChild(xmlDoc.CreateElement("long_description")).InnerText = "Scanner for docx documents";
			
			AResultXMLDocument = xmlDoc.OuterXml;
		}
		
		public void GetStatus(out object AXMLDocument)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement rootNode = (XmlElement)xmlDoc.AppendChild(xmlDoc.CreateElement("status"));
			
			rootNode.AppendChild(xmlDoc.CreateElement("type")).InnerText = ScannerStatusExtensions.ToText(status);
			// Reports progressPercentage as it stands; nothing in this class changes it, so it
			// reads 0.
			rootNode.AppendChild(xmlDoc.CreateElement("percentage")).InnerText = progressPercentage.ToString();
			
			AXMLDocument = xmlDoc.OuterXml;
		}
		
		public string Get_UILanguage()
		{
			return "en";
		}
		
		public void Set_UILanguage(string Value)
		{
		}
	}
}
