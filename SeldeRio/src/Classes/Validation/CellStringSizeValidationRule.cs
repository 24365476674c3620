/*
 * Checks that a cell's text length falls between MinimumLength and MaximumLength.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace SeldeRio.Classes.Validation
{
    public class CellStringSizeValidationRule : ValidationRule
    {
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }

        public string ErrorMessage { get; set; }

        // Overrides the ValidationRule.Validate method
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);

            string valueStr = (value ?? string.Empty).ToString();
            // If the text is too short, any "{0}" in ErrorMessage becomes the minimum. For
            // example, with a minimum of 3, "ab" fails and "{0}" reads "3".
            if (valueStr.Length < this.MinimumLength)
                result = new ValidationResult(false, ErrorMessage.Replace("{0}", MinimumLength.ToString()));

            // A MaximumLength of zero or less turns the upper check off. When both checks fail,
            // this result replaces the one above.
            if (MaximumLength > 0 && valueStr.Length > MaximumLength)
                result = new ValidationResult(false, ErrorMessage);

            return result;
        }
    }
}
