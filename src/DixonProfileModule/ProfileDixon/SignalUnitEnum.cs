namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Unit keys of the unit dictionary that the limit attributes name.
    /// </summary>
    public enum SignalUnitEnum
    {
        unit_grad
    }
}
