/*
 * Builds a fixed set of 27 named Modbus ranges and hands them out through read-only properties: 15
 * are Register, 10 are InputRegister and 2 are Coil. Field initializers create every range, so all
 * of them exist before the constructor body runs. The constructor then gives every range the same
 * default rack id and the same default slot id. The properties return the stored instances, which
 * is how the constructor can configure the ranges through them. Besides the constructor argument
 * that eight ranges pass, this code sets only length, name, register type and the two defaults.
 */
using System;

namespace WendyBaseInterface.Modbus
{
    /// <summary>
    /// Each new set builds fresh range objects from the field initializers. Two sets made with
    /// different rack and slot ids therefore share no ModbusRange instance.
    /// </summary>
    public class WendyModbusMappingSet : IModbusMappingSet
    {
        /// <summary>
        /// At 300 this is the largest Register-type range. The fifteen Register ranges add up to a
        /// Length of 720 (300 + 4 + 16 + 2 + 1 + 1 + 1 + 4 + 1 + 4 + 4 + 40 + 1 + 1 + 340).
        /// </summary>
        private readonly ModbusRange _basicCardRange = new ModbusRange()
        {
            Length = 300,
            Name = "Basic Card Data",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// The UM-card main values take 4 while the TP-card main values below take 16. Code
        /// handling either card type has to use that card's own range Length, because the two sizes
        /// are not interchangeable.
        /// </summary>
        private readonly ModbusRange _mainValuesUMCardRange = new ModbusRange()
        {
            Length = 4,
            Name = "UM-Card Main Values",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _mainValuesTPCardRange = new ModbusRange()
        {
            Length = 16,
            Name = "TP-Card Main-Values",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _alarmStatesRange = new ModbusRange()
        {
            Length = 2,
            Name = "Alarm States",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// This is one of six Register ranges with Length 1, each holding a single entry. The
        /// others are the online state, card configuration number, structure version and the two
        /// physical quantity ranges.
        /// </summary>
        private readonly ModbusRange _cokStateRange = new ModbusRange()
        {
            Length = 1,
            Name = "Channel Ok State",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _onlineStateRange = new ModbusRange()
        {
            Length = 1,
            Name = "Online State",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _cardConfigurationNumberRange = new ModbusRange()
        {
            Length = 1,
            Name = "Card Configuration Number",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// Per-channel speed, eddy current DC voltage and special values for the UM card each have
        /// Length 4, the same as the UM-card main values.
        /// </summary>
        private readonly ModbusRange _umCardSpeedPerChannelRange = new ModbusRange()
        {
            Length = 4,
            Name = "UM-Card Speed per Channel",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _modbusStructureVersionNumberRange = new ModbusRange()
        {
            Length = 1,
            Name = "Modbus Structure version",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _umCardEddyCurrentDCVoltageDataRange = new ModbusRange()
        {
            Length = 4,
            Name = "UM-Card Eddy Current DC voltage per Card",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _umCardSpecialValuesDataRange = new ModbusRange()
        {
            Length = 4,
            Name = "UM-Card Special values data per Card",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// At 40, this range is ten times the size of the 4-long UM-card ranges around it.
        /// </summary>
        private readonly ModbusRange _umCardAnalysisDataRange = new ModbusRange()
        {
            Length = 40,
            Name = "UM-Card Analysis data per Card",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _uMCardMeasurementPhysicalQuantityDataRange = new ModbusRange()
        {
            Length = 1,
            Name = "UM-Card Measurement Physical Quantity per Card",
            Registertype = ModbusRangeRegisterType.Register
        };
        private readonly ModbusRange _uMCardAnalysisPhysicalQuantityDataRange = new ModbusRange()
        {
            Length = 1,
            Name = "UM-Card Analysis Physical Quantity per Card",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// This is the second largest Register range. Together with the 300-long basic card range
        /// it makes up 640 of the 720 Register total.
        /// </summary>
        private readonly ModbusRange _descriptionRange = new ModbusRange()
        {
            Length = 340,
            Name = "Description",
            Registertype = ModbusRangeRegisterType.Register
        };
        /// <summary>
        /// This is the first InputRegister range. The two time data ranges differ only in Name and
        /// together span 2070 (1035 + 1035).
        /// </summary>
        private readonly ModbusRange _timeDataRange1 = new ModbusRange()
        {
            Length = 1035,
            Name = "Time Data Range 1",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _timeDataRange2 = new ModbusRange()
        {
            Length = 1035,
            Name = "Time Data Range 2",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        /// <summary>
        /// This is the first range built with the true constructor argument. Eight ranges pass it:
        /// commands, trigger, current time, software input, both coil ranges and both reboot
        /// ranges. All the others use the parameterless constructor.
        /// </summary>
        private readonly ModbusRange _commandRange = new ModbusRange(true)
        {
            Length = 2,
            Name = "Commands",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _triggerRange = new ModbusRange(true)
        {
            Length = 50,
            Name = "Trigger",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        /// <summary>
        /// Trigger state and trigger pretime are each 12 long and use the parameterless
        /// constructor, unlike the 50-long Trigger range above, which passes true.
        /// </summary>
        private readonly ModbusRange _triggerRangeState = new ModbusRange()
        {
            Length = 12,
            Name = "TriggerState",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _triggerRangePretime = new ModbusRange()
        {
            Length = 12,
            Name = "TriggerPretime",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _currentTimeRange = new ModbusRange(true)
        {
            Length = 10,
            Name = "CurrentTime",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _softwareInputRange = new ModbusRange(true)
        {
            Length = 50,
            Name = "SoftwareInput",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        /// <summary>
        /// There are only two Coil-typed ranges. Both are 100 long and both pass true, and
        /// card-level and system-level commands are kept in separate ranges.
        /// </summary>
        private readonly ModbusRange _cardCommandsCoilRange = new ModbusRange(true)
        {
            Length = 100,
            Name = "Coils card-depending commands",
            Registertype = ModbusRangeRegisterType.Coil
        };
        private readonly ModbusRange _systemCommandsCoilRange = new ModbusRange(true)
        {
            Length = 100,
            Name = "Coils System-depending commands",
            Registertype = ModbusRangeRegisterType.Coil
        };
        /// <summary>
        /// The left and right reboot ranges are built identically, including Name. Only the field
        /// and its property tell them apart.
        /// </summary>
        private readonly ModbusRange _rebootComCardLeftRange = new ModbusRange(true)
        {
            Length = 1,
            Name = "SettingsCommands",
            Registertype = ModbusRangeRegisterType.InputRegister
        };
        private readonly ModbusRange _rebootComCardRightRange = new ModbusRange(true)
        {
            Length = 1,
            Name = "SettingsCommands",
            Registertype = ModbusRangeRegisterType.InputRegister
        };

        /// <summary>
        /// Runs after every field initializer, so each range it touches already has its length,
        /// name and type. It only adds the rack and slot defaults, and it uses the same two values
        /// for all 27 ranges.
        /// </summary>
        public WendyModbusMappingSet(byte DefaultRackId, byte DefaultSlotId)
        {
            // This block assigns the rack id to every range through its property. The property
            // returns the field instance, so the value lands on the same object callers will get
            // later.
            BasicCardRange.DefaultRackId = DefaultRackId;
            MainValuesUMCardRange.DefaultRackId = DefaultRackId;
            MainValuesTPCardRange.DefaultRackId = DefaultRackId;
            AlarmStatesRange.DefaultRackId = DefaultRackId;
            CokStateRange.DefaultRackId = DefaultRackId;
            OnlineStateRange.DefaultRackId = DefaultRackId;
            CardConfigurationNumberRange.DefaultRackId = DefaultRackId;
            UMCardSpeedPerChannelRange.DefaultRackId = DefaultRackId;
            ModbusStructureVersionNumberRange.DefaultRackId = DefaultRackId;
            UMCardEddyCurrentDCVoltageDataRange.DefaultRackId = DefaultRackId;
            UMCardSpecialValuesDataRange.DefaultRackId = DefaultRackId;
            UMCardAnalysisDataRange.DefaultRackId = DefaultRackId;
            UMCardMeasurementPhysicalQuantityDataRange.DefaultRackId = DefaultRackId;
            UMCardAnalysisPhysicalQuantityDataRange.DefaultRackId = DefaultRackId;
            DescriptionRange.DefaultRackId = DefaultRackId;
            TimeDataRange1.DefaultRackId = DefaultRackId;
            TimeDataRange2.DefaultRackId = DefaultRackId;
            CommandRange.DefaultRackId = DefaultRackId;
            TriggerRange.DefaultRackId = DefaultRackId;
            TriggerRangeState.DefaultRackId = DefaultRackId;
            TriggerRangePretime.DefaultRackId = DefaultRackId;
            CurrentTimeRange.DefaultRackId = DefaultRackId;
            SoftwareInputRange.DefaultRackId = DefaultRackId;
            CardCommandsCoilRange.DefaultRackId = DefaultRackId;
            SystemCommandsCoilRange.DefaultRackId = DefaultRackId;
            RebootComCardLeftRange.DefaultRackId = DefaultRackId;
            RebootComCardRightRange.DefaultRackId = DefaultRackId;


            // The slot id block lists the ranges in the same order as the rack block. A range
            // added to the class must be added to both blocks, or it keeps ModbusRange's own
            // default rack or slot.
            BasicCardRange.DefaultSlotId = DefaultSlotId;
            MainValuesUMCardRange.DefaultSlotId = DefaultSlotId;
            MainValuesTPCardRange.DefaultSlotId = DefaultSlotId;
            AlarmStatesRange.DefaultSlotId = DefaultSlotId;
            CokStateRange.DefaultSlotId = DefaultSlotId;
            OnlineStateRange.DefaultSlotId = DefaultSlotId;
            CardConfigurationNumberRange.DefaultSlotId = DefaultSlotId;
            UMCardSpeedPerChannelRange.DefaultSlotId = DefaultSlotId;
            ModbusStructureVersionNumberRange.DefaultSlotId = DefaultSlotId;
            UMCardEddyCurrentDCVoltageDataRange.DefaultSlotId = DefaultSlotId;
            UMCardSpecialValuesDataRange.DefaultSlotId = DefaultSlotId;
            UMCardAnalysisDataRange.DefaultSlotId = DefaultSlotId;
            UMCardMeasurementPhysicalQuantityDataRange.DefaultSlotId = DefaultSlotId;
            UMCardAnalysisPhysicalQuantityDataRange.DefaultSlotId = DefaultSlotId;
            DescriptionRange.DefaultSlotId = DefaultSlotId;
            TimeDataRange1.DefaultSlotId = DefaultSlotId;
            TimeDataRange2.DefaultSlotId = DefaultSlotId;
            CommandRange.DefaultSlotId = DefaultSlotId;
            TriggerRange.DefaultSlotId = DefaultSlotId;
            TriggerRangeState.DefaultSlotId = DefaultSlotId;
            TriggerRangePretime.DefaultSlotId = DefaultSlotId;
            CurrentTimeRange.DefaultSlotId = DefaultSlotId;
            SoftwareInputRange.DefaultSlotId = DefaultSlotId;
            CardCommandsCoilRange.DefaultSlotId = DefaultSlotId;
            SystemCommandsCoilRange.DefaultSlotId = DefaultSlotId;
            RebootComCardLeftRange.DefaultSlotId = DefaultSlotId;
            RebootComCardRightRange.DefaultSlotId = DefaultSlotId;

        }
        /// <summary>
        /// Each property returns the same instance on every call. Readonly fixes only the
        /// reference, so a caller that changes a range's fields changes it for every other user of
        /// this set.
        /// </summary>
        public ModbusRange BasicCardRange { get { return _basicCardRange; } }
        public ModbusRange MainValuesUMCardRange { get { return _mainValuesUMCardRange; } }
        public ModbusRange MainValuesTPCardRange { get { return _mainValuesTPCardRange; } }
        public ModbusRange AlarmStatesRange { get { return _alarmStatesRange; } }
        public ModbusRange CokStateRange { get { return _cokStateRange; } }
        public ModbusRange OnlineStateRange { get { return _onlineStateRange; } }
        public ModbusRange CardConfigurationNumberRange { get { return _cardConfigurationNumberRange; } }
        public ModbusRange UMCardSpeedPerChannelRange { get { return _umCardSpeedPerChannelRange; } }
        public ModbusRange ModbusStructureVersionNumberRange { get { return _modbusStructureVersionNumberRange; } }
        public ModbusRange UMCardEddyCurrentDCVoltageDataRange { get { return _umCardEddyCurrentDCVoltageDataRange; } }
        public ModbusRange UMCardSpecialValuesDataRange { get { return _umCardSpecialValuesDataRange; } }
        public ModbusRange UMCardAnalysisDataRange { get { return _umCardAnalysisDataRange; } }
        public ModbusRange UMCardMeasurementPhysicalQuantityDataRange { get { return _uMCardMeasurementPhysicalQuantityDataRange; } }
        public ModbusRange UMCardAnalysisPhysicalQuantityDataRange { get { return _uMCardAnalysisPhysicalQuantityDataRange; } }
        public ModbusRange DescriptionRange { get { return _descriptionRange; } }
        public ModbusRange TimeDataRange1 { get { return _timeDataRange1; } }
        public ModbusRange TimeDataRange2 { get { return _timeDataRange2; } }
        public ModbusRange CommandRange { get { return _commandRange; } }
        public ModbusRange TriggerRange { get { return _triggerRange; } }
        public ModbusRange TriggerRangeState { get { return _triggerRangeState; } }
        public ModbusRange TriggerRangePretime { get { return _triggerRangePretime; } }
        public ModbusRange CurrentTimeRange { get { return _currentTimeRange; } }
        public ModbusRange SoftwareInputRange { get { return _softwareInputRange; } }
        public ModbusRange CardCommandsCoilRange { get { return _cardCommandsCoilRange; } }
        public ModbusRange SystemCommandsCoilRange { get { return _systemCommandsCoilRange; } }
        public ModbusRange RebootComCardLeftRange { get { return _rebootComCardLeftRange; } }
        public ModbusRange RebootComCardRightRange { get { return _rebootComCardRightRange; } }
    }
}
