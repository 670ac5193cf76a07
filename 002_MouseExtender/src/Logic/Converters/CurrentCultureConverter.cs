/*
 * Turns a culture into a bool that says whether it is the application's current culture, for use
 * in bindings. The converter parameter chooses between that answer and its negation. A value that
 * is not a CultureInfo, or a target other than bool, yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using MouseExtender.Logic.Managers;

namespace MouseExtender.Logic.Converters
{
    public class CurrentCultureConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CultureInfo cultureInfo = value as CultureInfo;

            if (cultureInfo == null)
            {
                return null;
            }

            if (targetType != typeof(bool))
            {
                return null;
            }

            // With parameter "False", or a null parameter that Convert.ToBoolean reads as false,
            // the current culture gives false and every other culture gives true.
            bool keepResult = System.Convert.ToBoolean(parameter);
            bool result = ResourceManager.IsCurrentCulture(cultureInfo);
            result = keepResult ? result : !result;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
