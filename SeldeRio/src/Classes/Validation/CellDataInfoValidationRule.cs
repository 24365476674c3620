using System.Globalization;
using System.Windows.Controls;

namespace SeldeRio.Classes.Validation
{
    public class CellDataInfoValidationRule : ValidationRule
    {
        #region Property: MinimumLength

        /// <summary>
        /// Minimum Length
        /// </summary>
        public int MinimumLength { get; set; }

        #endregion // Property: MinimumLength

        #region Property: MaximumLength

        /// <summary>
        /// Maximum Length
        /// </summary>
        public int MaximumLength { get; set; }

        #endregion // Property: MaximumLength

        #region Prooperty: ErrorMessage

        /// <summary>
        /// Error message associated with this rule
        /// </summary>
        public string ErrorMessage { get; set; }

        #endregion // Prooperty: ErrorMessage


        #region ValidationRule Overrides

        /// <summary>
        /// Return indication whether the value satisfies this rule.
        /// </summary>
        /// <returns>True if input value satisfies this rule; otherwise false</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);

            // A null value is treated as an empty string, so it fails whenever MinimumLength is
            // above zero.
            string data = (value ?? string.Empty).ToString();
            // A MaximumLength of zero or less means there is no upper limit. For example, Min 1
            // and Max 0 accepts any non-empty text.
            if (data.Length < MinimumLength 
                || MaximumLength > 0 && data.Length > MaximumLength)
            {
                result = new ValidationResult(false, ErrorMessage);
            }

            return result;
        }

        #endregion // ValidationRule Overrides
    }
}
