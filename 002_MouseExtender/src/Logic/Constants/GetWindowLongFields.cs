namespace MouseExtender.Logic.Constants
{
    /// <summary>
    /// Offsets of GetWindowLong and SetWindowLong.
    /// </summary>
    public enum GetWindowLongFields
    {
        GWL_EXSTYLE = -20
    }
}
