/*
 * Holds one log entry: a time, two descriptions and a type. An entry is either created new,
 * stamped with the current local time, or rebuilt from the event XML that
 * ScannerLogger.SaveToString writes.
 */
using System;
using System.Xml;


namespace Dortabex.ScannerLogger
{
    [System.Runtime.InteropServices.ComVisible(false)]
	public class MlEvent
	{
		public DateTime EventTime;
		public string GeneralDesc;
		public string DetailedDesc;
		public MlEventType EventType;
		
		private MlEventType StrToEventType(string eventType)
		{
			// Reverses toText by finding the name's index in the names array; a name that is not
			// in the array gives -1, which is cast as is.
			return (MlEventType)Array.FindIndex<string>(MlEventTypeExtensions.names, (s) => s.Equals(eventType));
		}
		
		public MlEvent(MlEventType type)
		{
			EventTime = DateTime.Now;
			EventType = type;
		}
		
		public MlEvent(string XmlString)
		{
		    XmlDocument xml = new XmlDocument();
		    xml.LoadXml(XmlString);
			// "//" picks the first matching element anywhere, so the XML of a single event gives
			// that event's fields.
			EventTime = DateTime.Parse(xml.SelectSingleNode("//time").InnerText);
			GeneralDesc = xml.SelectSingleNode("//general_description").InnerText;
			DetailedDesc = xml.SelectSingleNode("//detailed_description").InnerText;
			EventType = StrToEventType(xml.SelectSingleNode("//type").InnerText);
		}
	}
}
