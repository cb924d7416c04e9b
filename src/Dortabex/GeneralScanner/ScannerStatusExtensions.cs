/*
 * Maps a status to its display name by numeric value, so status n reads names[n].
 */
namespace Dortabex.GeneralScanner
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class ScannerStatusExtensions
	{
		private static string[] names = { "Ready", "Scan", "Build", "Cancel" };
		
		public static string ToText(ScannerStatus ss)
		{
			return names[(int)ss];
		}
	}
}
