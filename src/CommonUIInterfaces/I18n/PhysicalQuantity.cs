namespace CommonUIInterfaces.I18n
{
    /// <summary>
    /// The quantity a unit measures; Id is the one-byte code written to the devices.
    /// </summary>
    public class PhysicalQuantity
    {
        public byte Id { get; set; }

        public string Name { get; set; }
    }
}
