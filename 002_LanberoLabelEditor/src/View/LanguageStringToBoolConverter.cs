/*
 * Maps a language code to the checked state of one of two radio buttons and back, where the
 * binding parameter picks the button: none or "1" for "en", "2" for "de".
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace Lanbero.LabelEditor.View
{
    /// <summary>
    /// Convert a language string such as "de" or "en" into a true/false value... for radiobuttons
    /// 
    /// from http://stackoverflow.com/questions/397556/how-to-bind-radiobuttons-to-an-enum
    /// </summary>
    public class LanguageStringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that is not numeric text makes int.Parse throw, and any number other
            // than 1 or 2 makes Convert return false.
            int bindingInt = (parameter == null) ? 1 : int.Parse(parameter as string);
            string language = (string)value;
            
            if (language == "en" && bindingInt == 1)
            {
                return true;
            }

            if (language == "de" && bindingInt == 2)
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int bindingInt = (parameter == null) ? 1 : int.Parse(parameter as string);
            bool check = (bool)value;

            if (check && bindingInt == 1)
            {
                return "en";
            }

            if (check && bindingInt == 2)
            {
                return "de";
            }

            // An unchecked button or an unknown parameter writes nothing back, so the button that
            // is unchecked when the other one is chosen leaves the chosen language in place.
            return Binding.DoNothing;
        }
    }
}
