using Newtonsoft.Json;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Gatter-IDs im Netzwerk und ihrer Ein- und Ausgänge.
    ///     Digitale Eingänge ID: 001 to 066
    ///     Digitale Ausgänge ID: 200 to 215
    ///     Sonderfunktionen ID: 400 to 409
    ///     Marker ID: 100 to 163
    ///     Timer ID: 300 to 331
    ///     Verriegelungen ID: 600 to 855
    ///     &amp;-Gatter: 1
    ///     Neg-Gatter: 24
    ///     Marker-Gatter: 25
    ///     MooN-Gatter: 22
    ///     OR-Gatter: 18.
    /// </summary>
    public class IdRanges
    {
        /// <summary>
        /// Zero is not in any range and stands for an unconnected input; LogicInput.CreateInput
        /// wraps it in a LogicLeaf.
        /// </summary>
        public const ushort DI_OPEN_INPUT = 0;
        /// <summary>
        /// Each range is inclusive at both ends. The top bit 0x8000 marks negation when an ID is
        /// written as an input, so real IDs must stay below 0x8000.
        /// </summary>
        public const ushort DI_RANGE_MIN = 1;
        public const ushort DI_RANGE_MAX = 66;
        public const ushort MARKER_RANGE_MIN = 100;
        public const ushort MARKER_RANGE_MAX = 163;
        public const ushort DO_RANGE_MIN = 200;
        public const ushort DO_RANGE_MAX = 215;
        public const ushort TIMER_RANGE_MIN = 300;
        public const ushort TIMER_RANGE_MAX = 331;
        public const ushort SF_RANGE_MIN = 400;
        public const ushort SF_RANGE_MAX = 409;
        /// <summary>
        /// The bus input and bus output ranges are contiguous, 500..515 and 516..531. CreateInput
        /// builds no child for either range, so such an ID gives an input with a null Child.
        /// </summary>
        public const ushort BI_RANGE_MIN = 500;
        public const ushort BI_RANGE_MAX = 515;
        public const ushort BO_RANGE_MIN = 516;
        public const ushort BO_RANGE_MAX = 531;
        /// <summary>
        /// 256 gate IDs from 600 to 855. CreateInput resolves them, together with timer IDs,
        /// against the shared gate list.
        /// </summary>
        public const ushort GATE_RANGE_MIN = 600;
        public const ushort GATE_RANGE_MAX = 855;
        /// <summary>
        /// These are single IDs inside the special-function range 400..409, so IsSpecialFunctionId
        /// is true for each of them.
        /// </summary>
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
        ///     Checks, ob die übergebene ID in der Range eines Digitalen Eingangs liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsDigitalInputId(ushort id)
        {
            // The lower bound is 1, so DI_OPEN_INPUT (0) is not counted as a digital input.
            return (id>=DI_RANGE_MIN)&&(id<=DI_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eines Markers liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsMarkerId(ushort id)
        {
            return (id >= MARKER_RANGE_MIN) && (id <= MARKER_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eines Digitalen Ausgangs liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsDigitalOutputId(ushort id)
        {
            return (id >= DO_RANGE_MIN) && (id <= DO_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eines Timers liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsTimerId(ushort id)
        {
            return (id >= TIMER_RANGE_MIN) && (id <= TIMER_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eins Gatters liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsGateId(ushort id)
        {
            return (id >= GATE_RANGE_MIN) && (id <= GATE_RANGE_MAX);
        }


        /// <summary>
        ///     Checks, ob die übergebene ID in der Range einer Sonderfunktion liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsSpecialFunctionId(ushort id)
        {
            return (id >= SF_RANGE_MIN) && (id <= SF_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eines Busklemmen-Eingangs liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsBusInputId(ushort id)
        {
            return (id >= BI_RANGE_MIN) && (id <= BI_RANGE_MAX);
        }

        /// <summary>
        ///     Checks, ob die übergebene ID in der Range eines Busklemmen-Ausgangs liegt
        /// </summary>
        /// <param name="id">Der zu prüfende Wert.</param>
        public static bool IsBusOutputId(ushort id)
        {
            return (id >= BO_RANGE_MIN) && (id <= BO_RANGE_MAX);
        }
    }
}
