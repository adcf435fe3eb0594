/*
 * Defines the Wendy card, rack and system device types as small subclasses of one abstract base.
 * Each subclass hands the base constructor a type name plus short and long display-name ids, and
 * overrides UIOrder. The card subclasses also set TypeNo from WendyDeviceTypes and override
 * BaseType. The base constructor resolves an Ii18nManager from ServiceLocator.Current and
 * registers DisplayName and LongDisplayName with it under the "SharedDictionaries_Gobal"
 * dictionary. Because of that, the service locator must be configured before any device type is
 * constructed.
 */
using System;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using Prism.Mvvm;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;

namespace WendyBaseInterface
{
    /// <summary>
    /// Byte codes that the card subclasses assign to TypeNo; they widen implicitly to Int16. Rack
    /// and system types never assign TypeNo, so it stays 0.
    /// </summary>
    public class WendyDeviceTypes
    {
        public const byte ComCard = 80;
        public const byte RelayCard = 81;
        public const byte MonitorCard = 82;
        public const byte TempProcCard = 83;
    }

    public class WendyComCardDeviceType : WendyDeviceType
    {
        public WendyComCardDeviceType() : base("A6500-CC", "lblATG_CC", "lblCommunicationCard_A6500_CC")
        {
            TypeNo = WendyDeviceTypes.ComCard;
            SubTypeNo = 0;
        }
        /// <summary>
        /// Card types use UIOrder values from 1000000 (monitor) to 4000000 (communication); the
        /// racks and the system all share 5000000.
        /// </summary>
        public override decimal UIOrder { get { return new decimal(4000000); } }
        public override BaseDeviceTypeEnum BaseType { get { return BaseDeviceTypeEnum.DEVICETYPE_CC; } }
    }

    public class WendyMonitorDeviceType : WendyDeviceType
    {
        public WendyMonitorDeviceType() : base("A6500-UM", "lblATG_UM_W", "lblUniversalMeasurementCard_A6500_UM_W")
        {
            TypeNo = WendyDeviceTypes.MonitorCard;
            SubTypeNo = 0;
        }
        public override decimal UIOrder { get { return new decimal(1000000); } }
        public override BaseDeviceTypeEnum BaseType { get { return BaseDeviceTypeEnum.DEVICETYPE_UM; } }
    }

    public class WendySystemRackDeviceType : WendyDeviceType
    {
        /// <summary>
        /// Leaves TypeNo and SubTypeNo at 0 and BaseType at NO_CARD_DEVICETYPE, as the other rack
        /// and system types do.
        /// </summary>
        public WendySystemRackDeviceType() : base("A6500-SR", "lblATG_SR", "lblSystemRack_A6500_SR") { }
        public override decimal UIOrder { get { return new decimal(5000000); } }
    }

    public class WendyRedundantRelayRackDeviceType : WendyDeviceType
    {
        public WendyRedundantRelayRackDeviceType() : base("A6500-RR", "lblATG_RR", "lblRedundantRelayRack_A6500_RR") { }
        public override decimal UIOrder { get { return new decimal(5000000); } }
    }

    public class WendyFrontTerminalRackDeviceType : WendyDeviceType
    {
        public WendyFrontTerminalRackDeviceType() : base("A6500-FR", "lblATG_FR", "lblFrontTerminalRack_A6500_FR") { }
        public override decimal UIOrder { get { return new decimal(5000000); } }
    }

    public class WendyRelayCardDeviceType : WendyDeviceType
    {
        public WendyRelayCardDeviceType() : base("A6500-RC", "lblATG_RC_W", "lblRelayLogicCard_A6500_RC_W")
        {
            TypeNo = WendyDeviceTypes.RelayCard;
            SubTypeNo = 0;
        }
        public override decimal UIOrder { get { return new decimal(3000000); } }
        public override BaseDeviceTypeEnum BaseType { get { return BaseDeviceTypeEnum.DEVICETYPE_RC; } }
    }

    public class WendyTempProcDeviceType : WendyDeviceType
    {
        public WendyTempProcDeviceType() : base("ATG-TP", "lblATG_TP_W", "lblTempProcessCard_A6500_TP_W")
        {
            TypeNo = WendyDeviceTypes.TempProcCard;
            SubTypeNo = 0;
        }
        public override decimal UIOrder { get { return new decimal(2000000); } }
        public override BaseDeviceTypeEnum BaseType { get { return BaseDeviceTypeEnum.DEVICETYPE_TP; } }
    }

    public class WendySystemType : WendyDeviceType
    {
        /// <summary>
        /// Both the short and the long display name come from the same id.
        /// </summary>
        public WendySystemType() : base("A6500-SYS", "lblATGSystemCC", "lblATGSystemCC") { }
        public override decimal UIOrder { get { return new decimal(5000000); } }
    }

    public abstract class WendyDeviceType : BindableBase, IDeviceType, IDowngradeableDeviceType
    {
        private string typeName;
        private Int16 _typeNo;
        private Int16 _subTypeNo;
        private string _displayName;
        private string _longDisplayName;
        public abstract decimal UIOrder { get; }
        /// <summary>
        /// typeName is kept only for DeviceTypeEqual and is not exposed. The two display-name
        /// properties stay null until the i18n manager sets them.
        /// </summary>
        public WendyDeviceType(string typeName, string displayNameId, string longDisplayNameId)
        {
            this.typeName = typeName;
            Ii18nManager i18nMan = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18nMan.RegisterPropertyUpdate<WendyDeviceType>(this, "SharedDictionaries_Gobal", displayNameId, x => x.DisplayName);
            i18nMan.RegisterPropertyUpdate<WendyDeviceType>(this, "SharedDictionaries_Gobal", longDisplayNameId, x => x.LongDisplayName);
        }
        /// <summary>
        /// Unlike the display names, TypeNo and SubTypeNo raise no PropertyChanged when set.
        /// </summary>
        public Int16 TypeNo
        {
            get
            {
                return _typeNo;
            }

            set
            {
                _typeNo = value;
            }
        }
        public Int16 SubTypeNo
        {
            get
            {
                return _subTypeNo;
            }

            set
            {
                _subTypeNo = value;
            }
        }
        /// <summary>
        /// Equality depends on the type name alone, so two separate WendyRelayCardDeviceType
        /// instances are equal. Null or any non-Wendy IDeviceType gives false. Rack types all have
        /// TypeNo 0 but still differ, for example "A6500-SR" versus "A6500-RR".
        /// </summary>
        public bool DeviceTypeEqual(IDeviceType deviceType)
        {
            return deviceType is WendyDeviceType && ((WendyDeviceType)deviceType).typeName == typeName;
        }
        public string DisplayName
        {
            get { return _displayName; }
            // The private setter raises PropertyChanged so that bound views show each new text.
            // Only this class can assign it.
            private set { _displayName = value; RaisePropertyChanged("DisplayName"); }
        }

        public string LongDisplayName
        {
            get { return _longDisplayName; }
            private set { _longDisplayName = value; RaisePropertyChanged("LongDisplayName"); }
        }
        /// <summary>
        /// Default category for the rack and system types. Only the four card types override it.
        /// </summary>
        public virtual BaseDeviceTypeEnum BaseType
        {
            get
            {
                return BaseDeviceTypeEnum.NO_CARD_DEVICETYPE;
            }
        }
    }
}
