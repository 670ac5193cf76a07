/*
 * Translates the MouseExtenderButton flag set into display text, WPF ModifierKeys and a WPF
 * MouseButton, and parses such text back into flags. The same private helpers serve the
 * IValueConverter methods used by bindings and the static Convert* methods, which reach them
 * through one shared private instance. Modifier flags are read independently and combined. Only
 * one mouse button is taken from a value, and the priority order used to pick it differs between
 * the text path and the MouseButton path.
 */
using System;
using System.Windows.Input;
using System.Windows.Data;
using MouseExtender.Logic.Enums;
using System.Globalization;
using MouseExtender.Resources;
using System.Text;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Logic.Converters
{
    public class MouseExtenderButtonConverter : IValueConverter
    {
        #region Static
        /// <summary>
        /// Created once when the type loads; the class has no other fields, so one instance serves
        /// every static helper.
        /// </summary>
        private static MouseExtenderButtonConverter _instance = new MouseExtenderButtonConverter();

        private static MouseExtenderButtonConverter Instance
        {
            get { return _instance; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Writes the modifiers in the fixed order Ctrl, Alt, Shift, each followed by " + ", then
        /// one button name, then the resource suffix. For example, CtrlKey|ShiftKey|XButton1 gives
        /// "Ctrl + Shift + X1" followed by that suffix.
        /// </summary>
        private string GetString(MouseExtenderButton value)
        {
            StringBuilder resultBuilder = new StringBuilder();

            if ((value & MouseExtenderButton.CtrlKey) == MouseExtenderButton.CtrlKey)
            {
                resultBuilder.Append("Ctrl + ");
            }
            if ((value & MouseExtenderButton.AltKey) == MouseExtenderButton.AltKey)
            {
                resultBuilder.Append("Alt + ");
            }
            if ((value & MouseExtenderButton.ShiftKey) == MouseExtenderButton.ShiftKey)
            {
                resultBuilder.Append("Shift + ");
            }

            // Only the first matching button is written, tested in the order Left, Right, Middle,
            // X1, X2. A value with no button bit gets just the modifiers and the suffix.
            if ((value & MouseExtenderButton.LeftButton) == MouseExtenderButton.LeftButton)
            {
                resultBuilder.Append(UIResources.Enums_MouseButton_Left);
            }
            else if ((value & MouseExtenderButton.RightButton) == MouseExtenderButton.RightButton)
            {
                resultBuilder.Append(UIResources.Enums_MouseButton_Right);
            }
            else if ((value & MouseExtenderButton.MiddleButton) == MouseExtenderButton.MiddleButton)
            {
                resultBuilder.Append(UIResources.Enums_MouseButton_Middle);
            }
            else if ((value & MouseExtenderButton.XButton1) == MouseExtenderButton.XButton1)
            {
                resultBuilder.Append("X1");
            }
            else if ((value & MouseExtenderButton.XButton2) == MouseExtenderButton.XButton2)
            {
                resultBuilder.Append("X2");
            }

            resultBuilder.Append(UIResources.Enums_MouseButton_Name);

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Maps each modifier flag to its ModifierKeys counterpart and ORs them together; a value
        /// with no modifier flags returns ModifierKeys.None.
        /// </summary>
        private ModifierKeys GetModifierKeys(MouseExtenderButton value)
        {
            ModifierKeys result = ModifierKeys.None;
            if ((value & MouseExtenderButton.CtrlKey) == MouseExtenderButton.CtrlKey)
            {
                result |= ModifierKeys.Control;
            }
            if ((value & MouseExtenderButton.AltKey) == MouseExtenderButton.AltKey)
            {
                result |= ModifierKeys.Alt;
            }
            if ((value & MouseExtenderButton.ShiftKey) == MouseExtenderButton.ShiftKey)
            {
                result |= ModifierKeys.Shift;
            }

            return result;
        }

        /// <summary>
        /// Tests Middle first, then Left, Right, X1, X2, so a value carrying several button bits
        /// resolves to Middle over the others. A value with no button bit throws
        /// ApplicationException, so callers must pass a value that contains a button.
        /// </summary>
        private MouseButton GetMouseButton(MouseExtenderButton value)
        {
            if ((value & MouseExtenderButton.MiddleButton) == MouseExtenderButton.MiddleButton)
            {
                return MouseButton.Middle;
            }
            if ((value & MouseExtenderButton.LeftButton) == MouseExtenderButton.LeftButton)
            {
                return MouseButton.Left;
            }
            if ((value & MouseExtenderButton.RightButton) == MouseExtenderButton.RightButton)
            {
                return MouseButton.Right;
            }
            if ((value & MouseExtenderButton.XButton1) == MouseExtenderButton.XButton1)
            {
                return MouseButton.XButton1;
            }
            if ((value & MouseExtenderButton.XButton2) == MouseExtenderButton.XButton2)
            {
                return MouseButton.XButton2;
            }

            throw new ApplicationException("Value does not contains any valid mouse button");
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Returns text for a string target and ModifierKeys for a ModifierKeys target. Any other
        /// target, or a value that is not a MouseExtenderButton, yields null. MouseButton
        /// conversion is available only through ConvertToMouseButton.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MouseExtenderButton)
            {
                if (targetType == typeof(string))
                {
                    string result = GetString((MouseExtenderButton)value);
                    return result;
                }
                else if (targetType == typeof(ModifierKeys))
                {
                    ModifierKeys result = GetModifierKeys((MouseExtenderButton)value);
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses by substring tests, so it accepts text shaped like GetString's output. It starts
        /// from None and picks at most one button, testing Middle before Right and Left. It then
        /// ORs in each modifier whose word appears. Non-string input or any other target type
        /// returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                if (targetType == typeof(MouseExtenderButton))
                {
                    string stringValue = (string)value;
                    MouseExtenderButton result = MouseExtenderButton.None;

                    if (stringValue.Contains(UIResources.Enums_MouseButton_Middle))
                    {
                        result = MouseExtenderButton.MiddleButton;
                    }
                    else if (stringValue.Contains(UIResources.Enums_MouseButton_Right))
                    {
                        result = MouseExtenderButton.RightButton;
                    }
                    else if (stringValue.Contains(UIResources.Enums_MouseButton_Left))
                    {
                        result = MouseExtenderButton.LeftButton;
                    }
                    else if (stringValue.Contains("X1"))
                    {
                        result = MouseExtenderButton.XButton1;
                    }
                    else if (stringValue.Contains("X2"))
                    {
                        result = MouseExtenderButton.XButton2;
                    }

                    // Modifiers are added after the button because each button branch assigns
                    // result outright and would otherwise discard them.
                    if (stringValue.Contains("Ctrl"))
                    {
                        result |= MouseExtenderButton.CtrlKey;
                    }
                    if (stringValue.Contains("Alt"))
                    {
                        result |= MouseExtenderButton.AltKey;
                    }
                    if (stringValue.Contains("Shift"))
                    {
                        result |= MouseExtenderButton.ShiftKey;
                    }

                    return result;
                }
            }

            return null;
        }

        #endregion

        #region Static
        public static string ConvertToString(MouseExtenderButton buttons)
        {
            string result = Instance.GetString(buttons);
            return result;
        }

        /// <summary>
        /// buttons must be non-null: ConvertBack returns null for null input, and unboxing null
        /// into the enum throws.
        /// </summary>
        public static MouseExtenderButton ConvertFromString(string buttons)
        {
            MouseExtenderButton result = (MouseExtenderButton)Instance.ConvertBack(buttons, typeof(MouseExtenderButton), null, CultureInfo.CurrentCulture);
            return result;
        }

        public static ModifierKeys ConvertToModifierKeys(MouseExtenderButton buttons)
        {
            ModifierKeys result = Instance.GetModifierKeys(buttons);
            return result;
        }

        /// <summary>
        /// Throws ApplicationException when buttons holds no mouse-button flag, as GetMouseButton
        /// does.
        /// </summary>
        public static MouseButton ConvertToMouseButton(MouseExtenderButton buttons)
        {
            MouseButton result = Instance.GetMouseButton(buttons);
            return result;
        }
        #endregion
    }
}
