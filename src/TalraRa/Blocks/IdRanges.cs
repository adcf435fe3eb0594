/*
 * Maps every 16-bit block id to one category by fixed inclusive ranges, and names the ids inside
 * the special-function range. LogicInput.CreateInput and LogicLeaf use the predicates below to
 * decide whether an id is resolved to an existing gate or wrapped in a leaf. The ranges do not
 * overlap, and the highest id, 855, stays below 32768, so bit 15 is free for the negation flag
 * that LogicInput adds when serializing.
 */
namespace TalraRa.Blocks
{
    public class IdRanges
    {
        /// <summary>
        /// Id 0 is the open input and lies outside the digital input range, so IsDigitalInputId(0)
        /// is false; CreateInput checks for 0 separately.
        /// </summary>
        public const ushort DI_OPEN_INPUT = 0;
        public const ushort DI_RANGE_MIN = 1;       //DigitalInputEnum
        public const ushort DI_RANGE_MAX = 66;      //DigitalInputEnum
        public const ushort MARKER_RANGE_MIN = 100; //MarkerEnum
        public const ushort MARKER_RANGE_MAX = 163; //MarkerEnum
        public const ushort DO_RANGE_MIN = 200;     //OutputEnum
        public const ushort DO_RANGE_MAX = 215;     //OutputEnum
        public const ushort TIMER_RANGE_MIN = 300;  //TimerEnum
        public const ushort TIMER_RANGE_MAX = 331;  //TimerEnum
        public const ushort SF_RANGE_MIN = 400;     //SpecialFunctionEnum
        public const ushort SF_RANGE_MAX = 409;     //SpecialFunctionEnum
        public const ushort BI_RANGE_MIN = 500;     //BusInputEnum
        public const ushort BI_RANGE_MAX = 515;     //BusInputEnum
        public const ushort BO_RANGE_MIN = 516;     //BusOutputEnum
        public const ushort BO_RANGE_MAX = 531;     //BusOutputEnum
        /// <summary>
        /// The gate range holds 256 ids, 600 through 855.
        /// </summary>
        public const ushort GATE_RANGE_MIN = 600;   // Gates
        public const ushort GATE_RANGE_MAX = 855;   // Gates

        //Special Functions
        public const ushort SF_TIMER_10_SEC = 400;
        public const ushort SF_TIMER_5_SEC = 401;
        public const ushort SF_TIMER_1_SEC = 402;
        public const ushort SF_TIMER_0_5_SEC = 403;
        public const ushort SF_TIMER_0_1_SEC = 404;
        public const ushort SF_START_UP = 405;
        public const ushort SF_TEMPERATURE_ALARM = 406;
        public const ushort SF_COMMUNICATION_ERROR = 407;
        public const ushort SF_LOGIC_0 = 408;
        public const ushort SF_LOGIC_1 = 409;

        /// <summary>
        /// Each predicate is inclusive at both ends: IsDigitalInputId(66) is true and
        /// IsDigitalInputId(67) is false.
        /// </summary>
        public static bool IsDigitalInputId(ushort id)
        {
            return IdRanges.DI_RANGE_MIN <= id && id <= IdRanges.DI_RANGE_MAX;
        }

        public static bool IsMarkerId(ushort id)
        {
            return IdRanges.MARKER_RANGE_MIN <= id && id <= IdRanges.MARKER_RANGE_MAX;
        }

        public static bool IsDigitalOutputId(ushort id)
        {
            return IdRanges.DO_RANGE_MIN <= id && id <= IdRanges.DO_RANGE_MAX;
        }

        public static bool IsTimerId(ushort id)
        {
            return IdRanges.TIMER_RANGE_MIN <= id && id <= IdRanges.TIMER_RANGE_MAX;
        }
        public static bool IsGateId(ushort id)
        {
            return IdRanges.GATE_RANGE_MIN <= id && id <= IdRanges.GATE_RANGE_MAX;
        }

        public static bool IsSpecialFunctionId(ushort id)
        {
            return IdRanges.SF_RANGE_MIN <= id && id <= IdRanges.SF_RANGE_MAX;
        }

        public static bool IsBusInputId(ushort id)
        {
            return IdRanges.BI_RANGE_MIN <= id && id <= IdRanges.BI_RANGE_MAX;
        }
        /// <summary>
        /// Bus outputs start right after bus inputs, so 515 is a bus input and 516 a bus output.
        /// </summary>
        public static bool IsBusOutputId(ushort id)
        {
            return IdRanges.BO_RANGE_MIN <= id && id <= IdRanges.BO_RANGE_MAX;
        }
    }
}
