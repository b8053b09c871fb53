// Stand-in for the SydaRio DtmManager UI framework, which is not here; written from its callers in
// SolviZa/VallaZa.

using System.Globalization;

namespace SydaRio.DtmManager.DtmUi.ViewModel
{
    /// <summary>
    /// Checks the text form of a parameter value.
    /// </summary>
    public interface IValidator
    {
        /// <summary>Returns true when the text is acceptable; otherwise false and the reason.</summary>
        bool Validate(string value, out string errorMessage);
    }

    /// <summary>
    /// Accepts whole numbers (invariant culture) from min to max inclusive.
    /// </summary>
    public class ValidatorNumericRangeSigned : IValidator
    {
        private readonly long _min;
        private readonly long _max;

        public ValidatorNumericRangeSigned(long min, long max)
        {
            _min = min;
            _max = max;
        }

        public bool Validate(string value, out string errorMessage)
        {
            long number;
            if (!long.TryParse((value ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                errorMessage = "Enter a whole number.";
                return false;
            }
            if (number < _min || number > _max)
            {
                errorMessage = string.Format(CultureInfo.InvariantCulture, "Enter a value from {0} to {1}.", _min, _max);
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Accepts decimal numbers (invariant culture, '.' as separator) from min to max inclusive.
    /// </summary>
    public class ValidatorNumericRangeDouble : IValidator
    {
        private readonly double _min;
        private readonly double _max;

        public ValidatorNumericRangeDouble(double min, double max)
        {
            _min = min;
            _max = max;
        }

        public bool Validate(string value, out string errorMessage)
        {
            double number;
            if (!double.TryParse((value ?? string.Empty).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || double.IsNaN(number) || double.IsInfinity(number))
            {
                errorMessage = "Enter a number.";
                return false;
            }
            if (number < _min || number > _max)
            {
                errorMessage = string.Format(CultureInfo.InvariantCulture, "Enter a value from {0} to {1}.", _min, _max);
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }
    }
}
