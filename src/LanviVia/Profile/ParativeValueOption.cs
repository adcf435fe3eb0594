namespace LanviVia.Profile
{
    /// <summary>
    /// Evaluation of a sub-channel's value written to the status metadata ("Evaluation.C"), as the
    /// Dixon temperature/process card writes it: 0 unused, 1 a temperature, 2 a voltage process
    /// value, 3 a current process value.
    /// </summary>
    public enum ParativeValueOption
    {
        OptionTwoChIsParallel = 0,
        OptionOneChIsParallel = 1,
        OptionThreeChIsParallel = 2,
        OptionFourChIsParallel = 3
    }
}
