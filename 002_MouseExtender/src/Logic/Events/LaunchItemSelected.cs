/*
 * Handler signature for the event that reports a chosen launcher item.
 */
namespace MouseExtender.Logic.Events
{
    public delegate void LaunchItemSelected(object sender, LaunchItemSelectedEventArgs e);
}
