namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Specifies to what group a DataPoint in the ModbusConfigurator configuration belongs to.
    /// </summary>
    public enum ModbusUserCfgGroupType
    {
        /// <summary>
        /// Start counting of groups at 1 to make sure the default value (=0) is handled as invalid
        /// </summary>
        FREE = 1,
        /// <summary>
        /// Members after FREE count upward from 1, so no member equals the default 0.
        /// </summary>
        FLOAT32,
        INT8,
        INT16,
        INT32,
        INT64,
        BOOL,
        DateTime,
        STRING
    }
}
