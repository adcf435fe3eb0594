namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Gate type of a logic block (LogicBlockHelper writes 0 for AND, 1 for OR).
    /// </summary>
    public enum LogicBlockTypes : ushort
    {
        AND_LOGIC = 0,
        OR_LOGIC = 1,
    }

    /// <summary>
    /// Value index of a logic block's output (2 is the inverted output).
    /// </summary>
    public enum BlockLogicOrOffsets : short
    {
        OUTPUT_VALUE = 1,
    }
}
