/*
 * A plain value key identifying one configuration: sensor Guid, variant, configuration version,
 * measuring range, output type, cable length, material Guid and detune. The data entry types test
 * their stored fields against it in MatchesSelection. Equality covers all eight properties, while
 * the hash uses only three of them, which equal keys always share. ToString queries the component
 * database to print readable sensor and material names.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using System;
using System.Linq;

namespace SpeedyBaseInterface.Linearization
{
    public class SpeedyCfgDataKey : ISpeedyCfgDataKey
    {
        #region Properties
        public Guid SensorId { get; set; }

        public int MRange { get; set; }

        public int OutputType { get; set; }

        public float SystemCableLength { get; set; }

        public Guid Material { get; set; }

        public int Detune { get; set; }

        public string Variant { get; set; }

        public ushort CfgVersion { get; set; }
        #endregion

        #region Constructors

        public SpeedyCfgDataKey()
        {
        }

        #endregion

        #region ICloneable Member
        /// <summary>
        /// Copies all eight properties into a new SpeedyCfgDataKey, so the copy is KeyEquals-equal
        /// to the original.
        /// </summary>
        public ISpeedyCfgDataKey Clone()
        {
            return new SpeedyCfgDataKey()
            {
                SensorId = this.SensorId,
                Variant = this.Variant,
                CfgVersion = this.CfgVersion,
                MRange = this.MRange,
                OutputType = this.OutputType,
                SystemCableLength = this.SystemCableLength,
                Material = this.Material,
                Detune = this.Detune,
            };
        }
        #endregion

        #region override Equals und GetHashCode
        public override bool Equals(object obj)
        {
            // A null or non-ISpeedyCfgDataKey argument becomes null through as, and KeyEquals then
            // returns false.
            return this.KeyEquals(obj as ISpeedyCfgDataKey);
        }

        public override int GetHashCode()
        {
            // Built only from properties that KeyEquals also compares, so equal keys hash alike.
            // The sum runs unchecked by default and wraps on overflow instead of throwing.
            return this.SensorId.GetHashCode() + this.SystemCableLength.GetHashCode() + this.MRange.GetHashCode();
        }
        #endregion

        #region is there any equal?
        public bool KeyEquals(ISpeedyCfgDataKey obj)
        {
            // The is test rejects null and any ISpeedyCfgDataKey implementation other than
            // SpeedyCfgDataKey or a subclass, even when its values match.
            if (!(obj is SpeedyCfgDataKey))
                return false;

            var otherObj = obj as SpeedyCfgDataKey;
            return (otherObj.SensorId == this.SensorId
                && otherObj.MRange.Equals(this.MRange)
                && otherObj.OutputType.Equals(this.OutputType)
                && otherObj.SystemCableLength == this.SystemCableLength
                && otherObj.Material == this.Material
                && otherObj.Detune == this.Detune
                && otherObj.Variant == this.Variant
                && otherObj.CfgVersion == this.CfgVersion);
        }
        #endregion

        #region ToString() overload
        public override string ToString()
        {
            // Each call runs two database queries. The entry types' MatchesSelection calls
            // ToString when debug logging is on, so logging a key also triggers these queries.
            var idb = ServiceLocator.Current.GetInstance<IDatabase>();
            var sensor = idb.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == SensorId).FirstOrDefault();
            var material = idb.GetComponent<MaterialComponent>(m => m.ID == Material).FirstOrDefault();


            // A missing sensor prints as an empty name and a missing material as <No Material>.
            // The placeholder numbers follow the argument order below, not the order of the text.
            return string.Format("Sensor: {0}, Variant: {6}, CfgVersion: {7}, MRange: {1}, SystemCableLength: {2}, Detune: {4}, OutputType: {5}, Material: {3}",
                                                        sensor?.NameNew,
                                                        this.MRange,
                                                        this.SystemCableLength,
                                                        material != null ? material.NameNew : "<No Material>",
                                                        this.Detune,
                                                        this.OutputType,
                                                        this.Variant,
                                                        this.CfgVersion).ToString();
        }
        #endregion
        private static readonly log4net.ILog Log
            = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
