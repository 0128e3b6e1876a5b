using System;

namespace BitRateCalculator.Services
{
    /// <summary>
    /// The numbers of a validated from/to entry pair.
    /// </summary>
    public class BoundCalculator
    {
        public BoundCalculator(string fromText, string toText)
        {
            LowerBound = Convert.ToDouble(fromText);
            UpperBound = Convert.ToDouble(toText);
        }

        public double LowerBound { get; }

        public double UpperBound { get; }
    }
}
