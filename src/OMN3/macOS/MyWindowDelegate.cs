/*
 * A window delegate with no overrides, so the main window keeps AppKit's default delegate
 * behaviour.
 */
using AppKit;

namespace OMN3.macOS
{
	public class MyWindowDelegate : NSWindowDelegate
	{
	}
}
