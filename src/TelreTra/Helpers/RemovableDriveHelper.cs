using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// SD card helper. Returns a list of SD cards on the current device (some devices
	/// support 2 SD cards).
	/// </summary>
	public static class RemovableDriveHelper
	{
	}
}
