namespace SpeedyBaseInterface.Linearization
{
    //
    // Summary:
    //     The Type that encapsulates the polygon table entries
    public struct LinearizationDataEntry
    {
        //
        // Summary:
        //     Gets or sets the input value from the polygon table.
        public ushort Input { get; set; }

        //
        // Summary:
        //     Gets or sets the output value from the polygon table.
        public ushort Output { get; set; }
    }
}
