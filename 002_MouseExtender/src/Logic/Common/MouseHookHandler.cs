/*
 * Handler signature for WindowsHook's mouse button and wheel events.
 */
namespace MouseExtender.Logic.Common
{
	public delegate void MouseHookHandler(object sender, MouseHookEventArgs e);
}
