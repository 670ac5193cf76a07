/*
 * Handler signature for the event raised before a launcher item starts; its args can cancel.
 */
namespace MouseExtender.Logic.Events
{
    public delegate void LaunchItemSelecting(object sender, LaunchItemSelectingEventArgs e);
}
