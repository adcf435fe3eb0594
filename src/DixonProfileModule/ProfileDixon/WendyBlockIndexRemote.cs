namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Indexes of the software switch blocks that carry the digital inputs 1 to 5 as event
    /// triggers.
    /// </summary>
    public enum WendyBlockIndexRemote : byte
    {
        SoftwareSwitch_20 = 20,
        SoftwareSwitch_21 = 21,
        SoftwareSwitch_22 = 22,
        SoftwareSwitch_23 = 23,
        SoftwareSwitch_24 = 24,
    }
}
