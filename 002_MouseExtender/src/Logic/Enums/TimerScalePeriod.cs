namespace MouseExtender.Logic.Enums
{
    /// <summary>
    /// Scale of the shutdown countdown slider, in the order of SystemButtonsBarUC's periods: 1, 60, 600 and 1440 minutes.
    /// </summary>
    public enum TimerScalePeriod
    {
        Minute,
        Hour,
        TenHours,
        Day
    }
}
