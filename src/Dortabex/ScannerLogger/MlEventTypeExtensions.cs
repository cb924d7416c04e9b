/*
 * Maps an event type to its name by numeric value; MlEvent uses the same array to turn names back
 * into types.
 */
namespace Dortabex.ScannerLogger
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class MlEventTypeExtensions
	{
		public static string[] names = { "Info", "Warning", "Error", "Hint" };
		
		public static string toText(MlEventType et)
		{
			return names[(int)et];
		}
	}
}
