using System;

namespace MouseExtender.Logic.Enums
{
    /// <summary>
    /// The activation combination: one mouse button and the modifier keys held with it.
    /// </summary>
    [Flags]
    public enum MouseExtenderButton
    {
        None = 0,
        LeftButton = 1,
        RightButton = 2,
        MiddleButton = 4,
        XButton1 = 8,
        XButton2 = 16,
        CtrlKey = 32,
        AltKey = 64,
        ShiftKey = 128
    }
}
