namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// A page model whose entries can go back to their start values.
    /// </summary>
    public interface IRevertToDefaults
    {
        void SetToDefaults();
    }
}
