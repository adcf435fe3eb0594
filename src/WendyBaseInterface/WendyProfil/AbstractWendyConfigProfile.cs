/*
 * Base for Wendy configuration profiles that adds group navigation, an administration block in the
 * report, and helpers that write version, physical-quantity and card-command entries into BSON
 * configuration data. Report building pulls the serial number, hardware text and firmware text
 * from the editor's device context. Each lookup yields null when the device is not a
 * WendyBaseDevice with the needed key or status tree, and that report line is then dropped.
 * Subclasses supply the config groups, the profile names and the resource key for the report
 * label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonDeviceInterface.Profile;
using Prism.Commands;
using CommonUIInterface.Wizard;
using DravaRia;
using DravaRia.AtgCommunication;
using System.ComponentModel;
using BsonParser;
using System.Linq;
using CommonAdministrativeInterface.Reporting;
using GenericUIModule.ViewModels;
using CommonUIInterfaces.I18n;
using System.Collections;
using System.Windows;
using CommonDeviceInterfaces.Device;
using log4net;
using GenericUIModule.Views.Converter;

namespace WendyBaseInterface.WendyProfil
{
    /// <summary>
    /// Abstract factory for creation of configuration (profile) entrys in the Taskbar
    /// </summary>
    public abstract class AbstractWendyConfigProfile : AbstractConfigProfile
    {


        public const string PHYSICALQUANTITY_TARGET_CHANNEL = "Channel";

        /// <summary>
        /// Resolved from the service locator when each instance is created, so the locator must be
        /// set up before any profile is constructed.
        /// </summary>
        protected CommonUIInterfaces.I18n.Ii18nManager i18nManager =
            CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

        private ProfileConfigGroup _selectedGroup;
        private DelegateCommand<ProfileConfigGroup> _gotoGroupCmd;

        protected AbstractWendyConfigProfile()
            : base()
        {
            // Executing the command with a group makes that group the selected group, which raises
            // the change notification in SelectedGroup's setter.
            GotoGroupCmd = new DelegateCommand<ProfileConfigGroup>(x => SelectedGroup = x);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            // Routes the base class's initial group creation to the subclass's CreateConfigGroups.
            return CreateConfigGroups();
        }

        protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();

        /// <summary>
        /// Returns the profile names written to the report.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetReportProfileNames();

        /// <summary>
        /// Returns the resource key of the profile label written to the report.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetReportProfileId();

        /// <summary>
        /// Every assignment raises a change notification, even when the same group is assigned
        /// again.
        /// </summary>
        public override ProfileConfigGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value; RaisePropertyChanged();
            }
        }

        public DelegateCommand<ProfileConfigGroup> GotoGroupCmd
        {
            get { return _gotoGroupCmd; }
            private set
            {
                _gotoGroupCmd = value;
                RaisePropertyChanged();
            }
        }

        #region IProfile member

        /// <summary>
        /// Returns a List of Items that will be written to report.
        /// </summary>
        /// <param name="hierarchie"></param>
        /// <returns></returns>
        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            // Starts from the base report items and appends up to four administration entries, all
            // with group key "aaaFirstGroup" and GroupOrder 150; PropsOrder values 80, 90, 91 and
            // 92 sort serial number, hardware, firmware and profile names in that order.
            var reportItems = base.GetReportItems(hierarchie);
            // Report labels come from the shared global dictionary, looked up by key and taken
            // with "as string".
            var res = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");

            string serial = GetSerialnumber(EditorDeviceContext);
            string hardware = GetHardwareVersion(EditorDeviceContext);
            string firmware = GetFirmwareVersion(EditorDeviceContext);
            // Each optional line is skipped only on null; a lookup that failed inside GetVersion
            // yields "-" and is still printed.
            if (serial != null)
            {
                reportItems.Add(new ReportItem
                {
                    Description = res["lblSerialnumber"] as string,
                    StringValue = serial,
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    GroupOrder = 150,
                    PropsOrder = 80
                });
            }
            if (hardware != null)
            {
                reportItems.Add(new ReportItem
                {
                    Description = res["lblHardware"] as string,
                    StringValue = hardware,
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    GroupOrder = 150,
                    PropsOrder = 90
                });
            }
            if (firmware != null)
            {
                reportItems.Add(new ReportItem
                {
                    Description = res["lblFirmware"] as string,
                    StringValue = firmware,
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    GroupOrder = 150,
                    PropsOrder = 91
                });

            }

            // The profile-names line is always added, and its label comes from the resource key
            // the subclass returns from GetReportProfileId.
            reportItems.Add(new ReportItem
            {
                Description = res[
                    GetReportProfileId()
                ] as string,
                StringValue = GetReportProfileNames(),

                Group = "Administration",
                GroupKey = "aaaFirstGroup",
                GroupOrder = 150,
                PropsOrder = 92
            });

            return reportItems;
        }

        /// <summary>
        /// get the hardware of card
        /// </summary>
        /// <param name="device"></param>
        /// <returns>get in version format X.Y.Z.A</returns>
        protected virtual string GetHardwareVersion(IConfigurableDevice device)
        {
            // Returns null unless the device is a WendyBaseDevice whose StatusRoot is a
            // StatusNodeElement; otherwise GetVersion decides the text. Firmware lookup follows
            // the same rule.
            WendyBaseDevice galvetoDevice = device as WendyBaseDevice;
            if (galvetoDevice != null && (galvetoDevice.StatusRoot is StatusNodeElement))
            {
                StatusNodeElement statusNodeElement = (StatusNodeElement)galvetoDevice.StatusRoot;
                return this.GetVersion(statusNodeElement, "GUI.CardInfo.HardwareVersion");
            }
            else
                return null;
        }

        /// <summary>
        /// get the firmware of the card
        /// </summary>
        /// <param name="device"></param>
        /// <returns>get in version format X.Y.Z.A</returns>
        protected virtual string GetFirmwareVersion(IConfigurableDevice device)
        {
            WendyBaseDevice galvetoDevice = device as WendyBaseDevice;
            if (galvetoDevice != null && (galvetoDevice.StatusRoot is StatusNodeElement))
            {
                StatusNodeElement statusNodeElement = (StatusNodeElement)galvetoDevice.StatusRoot;
                return this.GetVersion(statusNodeElement, "GUI.CardInfo.FirmwareVersion");
            }
            else
                return null;
        }

        /// <summary>
        /// get serialnumber from device
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual string GetSerialnumber(IConfigurableDevice device)
        {
            WendyBaseDevice galvetoDevice = device as WendyBaseDevice;
            if (galvetoDevice != null)
            {
                // Only an AtgDeviceKey carries the serial number; any other key type, or a device
                // that is not a WendyBaseDevice, gives null.
                AtgDeviceKey atgDeviceKey = galvetoDevice.Key as AtgDeviceKey;
                if (atgDeviceKey != null)
                {
                    return atgDeviceKey.SerialNumber;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the version string
        /// </summary>
        /// <param name="statusNodeElement"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        protected string GetVersion(StatusNodeElement statusNodeElement, string path)
        {
            // The default "-" is returned for a null node, for any exception while reading or
            // casting the status values, and for an all-zero version on any path other than the
            // hardware one.
            string version = "-";
            if (statusNodeElement != null)
            {
                try
                {
                    // A text node at the path wins and is returned as is; otherwise the version is
                    // assembled from the four numeric child nodes Major, Minor, Build and
                    // Revision.
                    TextStatusValueElement element = statusNodeElement[path] as TextStatusValueElement;
                    if (element != null)
                    {
                        return element.Value;
                    }
                    var major = ((NumericStatusValueElement)statusNodeElement[path + ".Major"]).Value;
                    var minor = ((NumericStatusValueElement)statusNodeElement[path + ".Minor"]).Value;
                    var build = ((NumericStatusValueElement)statusNodeElement[path + ".Build"]).Value;
                    var revision = ((NumericStatusValueElement)statusNodeElement[path + ".Revision"]).Value;
                    // Hardware versions go through HwRevisionConverter, whose result is taken with
                    // "as string", so a non-string result makes this method return null.
                    if (path == "GUI.CardInfo.HardwareVersion")
                    {
                        version = new HwRevisionConverter().Convert(new object[]
                        {
                                major,
                                minor,
                                build,
                                revision
                        }, null, null, null) as string;
                    }
                    else if (major != 0 || minor != 0 || build != 0 || revision != 0)
                    {
                        version = string.Format("v{0:0}.{1:0}.{2:0}.{3:0}", major, minor, build, revision);
                    }
                }
                catch
                {
                    version = "-";
                }
            }
            return version;
        }
        #endregion IProfile member

        #region setup-wizard
        /// <summary>
        /// Both wizard sub-pages default to null, and a subclass overrides them to offer setup
        /// pages.
        /// </summary>
        public virtual IWizardSubPage SetupSubPage1
        {
            get
            {
                return null;
            }
        }

        public virtual IWizardSubPage SetupSubPage2
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region configuration
        /// <summary>
        /// Programmer is to implement in successors. Add needed metadata for industriy compliance report.
        /// </summary>
        /// <param name="bson"></param>
        protected virtual void WriteConfigurationVersion(BsonDocument bson)
        {
            // Major, minor and build of the configuration version come from the assembly info
            // class, while the informational part is always written as a ushort zero.
            var version = new CommonUIInterface.Properties.MyAssemblyInfo();
            bson.SetElement("Data.Info.ConfigurationVersion.Major.C", version.Major);
            bson.SetElement("Data.Info.ConfigurationVersion.Minor.C", version.Minor);
            bson.SetElement("Data.Info.ConfigurationVersion.Build.C", version.Build);
            bson.SetElement("Data.Info.ConfigurationVersion.Informational.C", (ushort)0);
        }
        
        /// <summary>
        /// Writes the physical quantity ids of both channels of the given target.
        /// </summary>
        /// <param name="bson"></param>
        protected void WritePhysicalQuantity(BsonDocument bson, string target, ushort idCh1, ushort idCh2)
        {
            // The target is prefixed to channel numbers 1 and 2, so with
            // PHYSICALQUANTITY_TARGET_CHANNEL the keys are "Data.Channel1.PhysicalQuantity.C" and
            // "Data.Channel2.PhysicalQuantity.C". The ids are narrowed to byte, so only values up
            // to 255 are kept unchanged.
            bson.SetElement("Data." + target + "1.PhysicalQuantity.C", (byte)idCh1);
            bson.SetElement("Data." + target + "2.PhysicalQuantity.C", (byte)idCh2);
        }

        /// <summary>
        /// Writes the card commands that the ribbon offers (read under GUI.EnhancedCardCommmands):
        /// one command that resets the latches of the outputs 1, 2, 4 and 5.
        /// </summary>
        /// <param name="configContainer"></param>
        protected virtual void WriteSwFunctionsToMetaData(AtgContainer configContainer)
        {
            // The status metadata is read from the container and extended with the name, the icon
            // and the command ids; only then is it written back with SetStatusMetaData.
            BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            statusMetaData.SetElement("GUI.EnhancedCardCommmands.ResetLatchAll.Name.TT", "lblResetLatchAll");
            statusMetaData.SetElement("GUI.EnhancedCardCommmands.ResetLatchAll.Icon.C", "ico_reset_latch");
            ushort[] cmdIds = { (ushort)PelraVia.GeneratedCode.FunctionId.RESET_LATCH_OUT1, (ushort)PelraVia.GeneratedCode.FunctionId.RESET_LATCH_OUT2,
                                (ushort)PelraVia.GeneratedCode.FunctionId.RESET_LATCH_OUT4, (ushort)PelraVia.GeneratedCode.FunctionId.RESET_LATCH_OUT5 };
            for (int pos = 0; pos < cmdIds.Length; pos++)
            {
                // Command ids are numbered from 1, so the four ids land under CmdIds.1.C to
                // CmdIds.4.C in the array's order.
                statusMetaData.SetElement("GUI.EnhancedCardCommmands.ResetLatchAll.CmdIds." + (pos + 1) + ".C", cmdIds[pos]);
            }
            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }
        #endregion
    }
}
