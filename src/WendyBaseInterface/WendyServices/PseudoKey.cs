using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.WendyServices
{
    /// <summary>
    /// Description for PseudoKey.
    /// </summary>
    public class PseudoKey : IDeviceKey
    {
        #region fields

        private IDeviceKey parentKey;
        private string pseudoDeviceType;

        #endregion fields
        #region constructors

        /// <summary>
        /// A pseudo device is identified by its parent device key plus a type string; neither
        /// argument is checked, so a null parent key fails later in DisplayName, Equals or
        /// IsVirtual.
        /// </summary>
        public PseudoKey(IDeviceKey parentKey, string pseudoDeviceType)
        {
            this.parentKey = parentKey;
            this.pseudoDeviceType = pseudoDeviceType;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Return a string that indicates the pseudo device
        /// </summary>
        public string DisplayName
        {
            // Example: a parent named "Card1" with type "Scope" displays as "Card1-Scope";
            // ToString uses "_" instead of "-".
            get { return this.parentKey.DisplayName + "-" + this.pseudoDeviceType; }
        }

        public bool IsVirtual
        {
            get
            {
                // A pseudo device is virtual exactly when its parent device is.
                return this.parentKey.IsVirtual;
            }
        }

        #endregion properties

        #region IDeviceKey

        /// <summary>
        /// Returns true if the other key indicates the same device.
        /// This occurs if the parent keys and the pseudo device types are equal.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Equals(IDeviceKey key)
        {
            // Only another PseudoKey can match, so a plain device key never equals its own pseudo
            // key. The type string compare is ordinal and case-sensitive.
            return (key is PseudoKey) &&
                   this.parentKey.Equals(((PseudoKey)key).parentKey) &&
                   this.pseudoDeviceType == ((PseudoKey)key).pseudoDeviceType;

        }

        /// <summary>
        /// Returns true if the other key is of the same pseudo device type.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool EqualsDeviceType(IDeviceKey key)
        {
            // Ignores the parent key, so pseudo devices of the same type on different cards match
            // here.
            return (key is PseudoKey) && this.pseudoDeviceType == ((PseudoKey)key).pseudoDeviceType;
        }

        #endregion IDeviceKey


        #region object overrides

        /// <summary>
        /// Returns the parent key and the pseudo device type.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.parentKey + "_" + this.pseudoDeviceType;
        }


        #endregion object overrides
    }


}
