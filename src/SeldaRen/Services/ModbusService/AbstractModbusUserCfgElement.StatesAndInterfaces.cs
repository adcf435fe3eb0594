namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// NA is first, so default(ModbusSyncState) is NA.
    /// </summary>
    public enum ModbusSyncState
    {
        NA,
        InSync,
        NotInSync
    }

    /// <summary>
    /// Every non-Valid value is a single distinct bit and Valid is 0, so a state with no bits set
    /// is Valid.
    /// </summary>
    public enum MuceState
    {
        Valid,
        Missing = 2,
        Intersection = 4,
        TypeChanged = 8,
        RegisterOutOfRange = 16,
        UnKnownReason = 32
    }

    public interface IBitPositioning
    {
        void SetBit(byte bitPos);
        byte  BitPos { get; set; }
    }

    public interface IDragRowVisibilitySupport
    {
        bool MappingsLeft {  get; }
 
    }

    public interface ICanBeUnsigned
    {
        /// <summary>
        /// Gets a value indicating whether this mapping's underlying value is unsigned or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if unsigned; otherwise, <c>false</c>.
        /// </value>
        bool Signed { get; }
    }
}
