/*
 * Formats a DateTime for display with the en-US general pattern and parses edited text back using
 * the same culture. Text that fails to parse is returned as entered.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace SchedulingAssistant 
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class FriendlyDateConverter : IValueConverter 
    {
        public object Convert
            (object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // The "g" pattern gives a short date and a short time with no seconds, so seconds are
            // lost on a round trip. The binding's culture argument is ignored.
            return ((DateTime)value).ToString("g", CultureInfo.CreateSpecificCulture("en-us"));
        }

        public object ConvertBack
            (object value, Type targetType, object parameter, CultureInfo culture) 
        {
            string strValue = value.ToString();
            DateTime resultDateTime;
            // Parses in en-US, as Convert formats; unparseable text is returned unchanged so the
            // binding reports a conversion failure.
            if (DateTime.TryParse(strValue, CultureInfo.CreateSpecificCulture("en-us"), DateTimeStyles.None, out resultDateTime)) 
            {
                return resultDateTime;
            }
            return value;
        }
    }
}
