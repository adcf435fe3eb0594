namespace PelraVia.GeneratedCode {

    /// <summary>
    /// Block type ids that the [BlockType] attributes of the blocks generated from the firmware
    /// enum name. Each id must differ from every other registered block type id.
    /// </summary>
    public enum BlockType {
        // Low ids follow the component numbers of their blocks (Sensor 1, MeasureVibDyn 3,
        // StatusManager 4, TestValueManager 11); CurrentOut, component 7, holds 8.
        BLOCK_DIGITAL_IN = 2,
        BLOCK_DIGITAL_OUT = 7,
        BLOCK_DISPLAY = 9,
        // Between Rud/RudData (53, 54) and Snapshot/SnapshotReq (71, 72), as the data log
        // components (70, 71) lie between theirs; data block before request, as there.
        BLOCK_DATA_LOG = 65,
        BLOCK_DATALOG_REQ = 66,
        BLOCK_GAPLESS_CONFIG = 67,
        BLOCK_DATA_LOG2k = 96,
        BLOCK_DATA_LOG4k = 97,
        // Between ConverterBlock (1301) and ThresholdValueBlock (1304), as component 47 lies
        // between theirs (45, 51).
        BLOCK_DELTA_VALUE_DETECTION = 1303,
    }
}
