namespace MouseExtender.Logic.Enums
{
    /// <summary>
    /// What the system buttons do to the session or the computer.
    /// </summary>
    public enum RestartOptions
    {
        LogOff,
        ShutDown,
        Reboot,
        Hibernate,
        Suspend
    }
}
