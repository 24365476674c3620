/*
 * Tells whether Value covers at least half of the Min to Max span, for example whether an arc is
 * large.
 */
using System;
using System.Windows.Data;
using System.Linq;

namespace SeldeRio.Converters
{
    public class ValueMinMaxToIsLargeArcConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targerType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Fewer than three inputs, or any input that is not a boxed double, gives the int
                // 0 instead of a bool.
                if (values.Count() < 3)
                    return 0;
                double Value = (double)values[0];
                double Min = (double)values[1];
                double Max = (double)values[2];
                // For example, Min 0, Max 100 and Value 50 give 100 >= 100, which is true, while
                // Value 49 gives false.
                return Value * 2 >= (Max - Min);
            }
            catch(Exception)
            {
                return 0;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { 0, 0, 100 };
        }
        #endregion
    }
}
