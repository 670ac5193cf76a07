namespace MouseExtender.Logic.Enums
{
    /// <summary>
    /// How often the update check runs by itself.
    /// </summary>
    public enum CheckUpdatesPeriod
    {
        Never,
        Hourly,
        Dayly,
        Weekly,
        Monthly
    }
}
