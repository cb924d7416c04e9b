/*
 * Collects MlEvent entries in the order they are added. It writes them as one XML string of event
 * elements under a root element, which is the form the scanner returns as its log.
 */
using System.Collections.Generic;
using System.Xml;

namespace Dortabex.ScannerLogger
{
    [System.Runtime.InteropServices.ComVisible(false)]
	public class ScannerLogger
	{
		private List<MlEvent> events = new List<MlEvent>();
		
		public void newEvent(MlEvent AEvent)
		{
			events.Add(AEvent);
		}
		
		/// <summary>
		/// The same text is stored as both the general and the detailed description.
		/// </summary>
		public void newEvent(MlEventType AEventType, string AGeneralDescription)
		{
			MlEvent E = new MlEvent(AEventType);
			E.GeneralDesc = AGeneralDescription;
			E.DetailedDesc = AGeneralDescription;
			newEvent(E);
		}
		
		public string SaveToString()
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement rootNode = (XmlElement)xmlDoc.AppendChild(xmlDoc.CreateElement("root"));
			
			foreach (MlEvent E in events)
			{
				XmlElement eventNode = (XmlElement)rootNode.AppendChild(xmlDoc.CreateElement("event"));
				// Each event gets time, general_description, detailed_description and type, in
				// that order. These are the names MlEvent's string constructor reads back.
				eventNode.AppendChild(xmlDoc.CreateElement("time")).InnerText = E.EventTime.ToString();
				eventNode.AppendChild(xmlDoc.CreateElement("general_description")).InnerText = E.GeneralDesc;
				eventNode.AppendChild(xmlDoc.CreateElement("detailed_description")).InnerText = E.DetailedDesc;
                eventNode.AppendChild(xmlDoc.CreateElement("type")).InnerText = MlEventTypeExtensions.toText(E.EventType);
			}
			return xmlDoc.OuterXml;
		}
		
		public void Clear()
		{
			events.Clear();
		}
	}
}
