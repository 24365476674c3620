/*
 * Turns a value and its min/max range into a point on a circle of radius 20 centred at (20,20).
 * Zero is at the top of the circle, and larger values move clockwise in screen coordinates.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace SeldeRio.Converters
{
    public class ValueMinMaxToPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targerType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any failure falls to the catch and returns (0,0). That covers fewer than three
                // values, or values that are not boxed doubles.
                if (values.Count() == 0) return new Point(0, 0);
                double deger = (double)values[0];
                double min = (double)values[1];
                double max = (double)values[2];

                // Value 25 with min 0 and max 100 gives 90 degrees. After subtracting 90 this is 0
                // radians, which gives the point (40,20).
                double angle = deger / (max - min) * 360;
                // A full circle is pulled back just short of 360 so that its end point does not
                // coincide with the start.
                if (angle == 360) angle = 359.99;
                angle -= 90;
                // Converts degrees to radians.
                angle *= 0.0174532;
                double x = 20 + 20 * Math.Cos(angle);
                double y = 20 + 20 * Math.Sin(angle);
                return new Point(x,y);
            }
            catch (Exception)
            {
                return new Point(0, 0);
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { 0,0,100 };
        }
    }
}
