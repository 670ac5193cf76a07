namespace MouseExtender.Logic.Enums
{
    /// <summary>
    /// Size of the launcher items' icons.
    /// </summary>
    public enum IconSize
    {
        Icon32x32,
        Icon16x16
    }
}
