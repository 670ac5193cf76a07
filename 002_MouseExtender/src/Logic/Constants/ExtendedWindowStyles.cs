namespace MouseExtender.Logic.Constants
{
    public enum ExtendedWindowStyles
    {
        /// <summary>
        /// A tool window: not shown in the taskbar nor in ALT + TAB.
        /// </summary>
        WS_EX_TOOLWINDOW = 0x80
    }
}
