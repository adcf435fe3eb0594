namespace GenericUIModule.WidgetDescription
{
    /// <summary>
    /// Specifies the order in which a certain widget is displayed.
    /// </summary>
    public enum GuiWidgetOrder
    {
        /// <summary>
        /// Numeric order of display; lower values come first.
        /// </summary>
        SCALAR = 100,
        SCALAR_CO = 130,
        CHANNELOK = 190,
        GAP_VOLTAGE = 195,

        ANALYSIS = 200,                 // analysis results
        ANALYSIS_ORDER_VALUES = 250,    // order values of analysis
        ANALYSIS_ORDER_VALUES_REF = 300,// order values of reference curve analysis
        ANALYSIS_BAND_LIMITS = 350,     // limits of bands
        /// <summary>
        /// Sorts after CURRENT_OUTPUT despite its place in this list.
        /// </summary>
        ANALYSIS_BAND_INFOS = 640,      // band infos (nomial speed and tolerances)

        LIMIT = 550,
        CURRENT_SUPPRESSION = 570,

        CURRENT_OUTPUT = 600,

        VALUES = 650,                   // other scalar values (e.g. total harmonic distortion)
        WARNING_FLAGS = 700,
        STATUS_FLAGS = 900,             // Other values like simulation active or period invalid for example

        STATUS_VALUES = 950,            // Other values like scalar values for example
        DELTA_RPM_VALUES = 1000,        // Shift value of input speed received by COM

        CardHealth = 10,                // global card health widget of the cards
        GLOBAL_FLAGS = 2200,
        DIGITAL_OUTPUT_FLAGS = 2300,

        /// <summary>
        /// Trend series are displayed in a combined widget (one per chart)
        /// </summary>
        TREND = 100,

        /// <summary>
        /// Groups below restart numbering; duplicated values are order positions within each group,
        /// not unique identifiers, and Enum.ToString or parsing may return any name sharing a
        /// value.
        /// </summary>
        RELAY_INPUT_FLAGS = 100,
        RELAY_OUTPUT_FLAGS = 200,
        COMCARD_MACHINE_STUDIO = 100,
        COMCARD_MOBILE_APP = 200,
        COMCARD_OPC_UA = 300,
        COMCARD_MODBUS_TCP = 400,
        COMCARD_MODBUS_RTU = 500,
        COMCARD_AUTO_DISCOVERY = 600,
        COMCARD_PASSWORD_PROTECTION = 650,
        COMCARD_RS485_INTERF = 700,
        COMCARD_ETHERNET_INTERF = 800,
        COMCARD_MODBUS_RTU_INTERF = 900,
        COMCARD_USB_INTERF = 1000,
        COMCARD_COMMON_INFO = 1100,
        COMCARD_SNTP = 1200,
        /// <summary>
        /// Numbering restarts here for a separate group.
        /// </summary>
        COMCARDPRO_REDUNDANCY = 100,
        COMCARDPRO_LICENSE = 200,
        COMCARDPRO_DATA_DIODE = 300,
        COMCARDPRO_KEY_SWITCH = 400,
        COMCARDPRO_RS485_INTERF = 500,
        COMCARDPRO_CPU1 = 600,
        COMCARDPRO_CPU2 = 700,

        COMCARDPRO_LAN_1 = 100,
        COMCARDPRO_LAN_1_MODBUS_TCP = 200,
        COMCARDPRO_LAN_1_OPC_UA = 300,
        COMCARDPRO_WEB_SERVER = 400,
        COMCARDPRO_MACHINE_STUDIO = 700,
        COMCARDPRO_ATG_SERVICE = 900,
        COMCARDPRO_AUTO_DISCOVERY = 1000,
        COMCARDPRO_ETHERNET_INTERF = 1100,

        COMCARDPRO_LAN_2 = 100,
        COMCARDPRO_LAN_2_MODBUS_TCP = 200,
        COMCARDPRO_LAN_2_OPC_UA = 300,

        COMCARDPRO_USB = 100,
        COMCARDPRO_USB_INTERF = 200,
        COMCARDPRO_MODBUS_RTU_INTERF = 300,

        /// <summary>
        /// Large values place these after every other entry in their group.
        /// </summary>
        COMCARDPRO_SYSLOG_CLIENT = 5000,
        COMCARDPRO_SYSLOG_STATES = 5100,

        /// <summary>
        /// Snapshot service (SeldaRen): its collection task widgets follow Top in the order of their
        /// ids (Top + 50 + id), the any-channel grab is ordered as task 1, the history after them.
        /// </summary>
        Top = 0,
        SnapshotGroup = 51,
        History = 100
    }
}
