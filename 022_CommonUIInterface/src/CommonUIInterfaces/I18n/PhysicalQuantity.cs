namespace CommonUIInterfaces.I18n
{
    /// <summary>
    /// The quantity a unit measures; Id is the code written to the devices.
    /// </summary>
    public class PhysicalQuantity
    {
        public ushort Id { get; set; }

        public string Name { get; set; }
    }
}
