/*
 * Serves as the common base for the card device types. Each subclass passes in a type name and two
 * label IDs, then sets TypeNo and SubTypeNo from ZalmevanDeviceTypes. The i18n manager fills
 * DisplayName and LongDisplayName from those IDs, and the setters raise change notifications for
 * bound views.
 */
namespace ZalmevanBaseInterface
{
    using System.Linq.Expressions;

    using CommonDeviceInterface.Device;
    using CommonDeviceInterfaces.Device;
    using CommonServiceLocator;
    using CommonUIInterfaces.I18n;

    using Prism.Mvvm;


    public abstract class ZalmevanDeviceType : BindableBase, IDeviceType, IDowngradeableDeviceType
    {
        public const int HW_REVISION_FOR_COK_WITH_MPU = 8;
        private readonly string typeName;
        private short _typeNo;
        private short _subTypeNo;
        private string _displayName;
        private string _longDisplayName;

        /// <summary>
        /// ServiceLocator.Current must resolve an Ii18nManager here, so a locator provider has to
        /// be set before any device type is built.
        /// </summary>
        public ZalmevanDeviceType(string typeName, string displayNameId, string longDisplayNameId)
        {
            this.typeName = typeName;

            var i18nService = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18nService.RegisterPropertyUpdate(
                this,
                "SharedDictionaries_Gobal",
                displayNameId,
                x => x.DisplayName);
            i18nService.RegisterPropertyUpdate(
                this,
                "SharedDictionaries_Gobal",
                longDisplayNameId,
                x => x.LongDisplayName);
        }

        public short TypeNo
        {
            get { return this._typeNo; }
            set { this._typeNo = value; }
        }

        public short SubTypeNo
        {
            get { return this._subTypeNo; }
            set { this._subTypeNo = value; }
        }

        /// <summary>
        /// Only the type names are compared. Zalmevan2MonitorDeviceType and
        /// ZalmevanMonitorDeviceType share TypeNo 98 but differ ("A6500-UM_B2" vs "A6500-UM"), so
        /// they are not equal. A null or non-Zalmevan type gives false.
        /// </summary>
        public bool DeviceTypeEqual(IDeviceType deviceType)
        {
            return deviceType is ZalmevanDeviceType
                   && ((ZalmevanDeviceType)deviceType).typeName == this.typeName;
        }

        public abstract decimal UIOrder { get; }

        public abstract BaseDeviceTypeEnum BaseType { get; }

        public string DisplayName
        {
            get { return this._displayName; }
            private set
            {
                this._displayName = value;
                this.RaisePropertyChanged("DisplayName");
            }
        }

        public string LongDisplayName
        {
            get { return this._longDisplayName; }
            private set
            {
                this._longDisplayName = value;
                this.RaisePropertyChanged("LongDisplayName");
            }
        }
    }
}
