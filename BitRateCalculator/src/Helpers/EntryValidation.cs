/*
 * Each check returns normally on valid text and throws on anything else, including null, which
 * TryParse rejects. Decimal values go through TryParseNumber, and whole-number checks go through
 * int.TryParse, so "8.0" fails there. Every bound is inclusive.
 */
using System;
using System.Globalization;

namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// Checks the texts of the calculators' entries. Each check throws an ArgumentException whose
    /// message the pages show after "Alert! ". Numbers are read in the current culture, as the
    /// models' Convert.ToDouble reads them.
    /// </summary>
    public static class EntryValidation
    {
        public static void ValidateEntry(string bitRate)
        {
            // Zero fails; "1,000" in an English culture reads as 1000 and passes.
            if (!TryParseNumber(bitRate, out double value) || value <= 0)
            {
                throw new ArgumentException("Bit rate must be a positive number!");
            }
        }

        public static void ValidateToleranceRange(string tolerance)
        {
            // Both ends are allowed: "0" and "5" pass, "5.1" fails.
            if (!TryParseNumber(tolerance, out double value) || value < 0 || value > 5)
            {
                throw new ArgumentException("Allowed deviation must be a number from 0 to 5 %!");
            }
        }

        public static void ValidatePercentageEntries(string from, string to)
        {
            // Equal ends pass, as "50" to "50"; "80" to "70" fails.
            if (!TryParseNumber(from, out double lower) || !TryParseNumber(to, out double upper)
                || lower < 0 || upper > 100 || lower > upper)
            {
                throw new ArgumentException("Sample point range must be numbers from 0 to 100 %, the first not above the second!");
            }
        }

        /// <summary>
        /// With the Globals arbitration limits 8 and 385, "8" to "385" passes and "7" to "20"
        /// fails.
        /// </summary>
        public static void ValidateTimeQuantaEntries(string from, string to, double minimum, double maximum)
        {
            if (!int.TryParse(from, NumberStyles.Integer, CultureInfo.CurrentCulture, out int lower)
                || !int.TryParse(to, NumberStyles.Integer, CultureInfo.CurrentCulture, out int upper)
                || lower < minimum || upper > maximum || lower > upper)
            {
                // The double limits print in the current culture; whole values show without a
                // decimal part, as 8.
                throw new ArgumentException($"Time quanta must be whole numbers from {minimum} to {maximum}, the first not above the second!");
            }
        }

        public static void ValidateSynchronisationJumpWidth(string jumpWidth, double minimum, double maximum)
        {
            if (!int.TryParse(jumpWidth, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value)
                || value < minimum || value > maximum)
            {
                throw new ArgumentException($"Synchronisation jump width must be a whole number from {minimum} to {maximum}!");
            }
        }

        private static bool TryParseNumber(string text, out double value)
        {
            // Float permits surrounding white space, a sign, a decimal point and an exponent, so
            // "1e6" reads as 1000000.
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }
    }
}
