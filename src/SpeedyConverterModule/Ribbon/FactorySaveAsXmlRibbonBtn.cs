/*
 * Adds a ribbon button, active only in factory mode, that writes the selected SpeedyDevice's
 * running configuration to an XML file the user picks. Factory mode is checked in the constructor
 * and again in the CalibratableDevice setter. When factory mode is off, the button stays
 * collapsed, no command is created and device assignments are ignored. When it is on, the setter
 * stores the device, sets visibility from whether a device is present, and subscribes weakly to
 * OnlineState so CanExecute is re-evaluated.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using log4net;
using Microsoft.Win32;
using Prism.Commands;

namespace SpeedyConverterModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "ActionRibbonGroup", 300)]
    public class FactorySaveAsXmlRibbonBtn : AbstractCalibratableDeviceRibbonBtn
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly DelegateCommand cmd;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private ICalibratableDevice _calibratableDevice;

        private readonly Lazy<IFactoryModeManager> _factoryModeManager =
            new Lazy<IFactoryModeManager>(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());

        private readonly Lazy<CommonUIInterfaces.UiMessages.IMsgProvider> _msgProvider =
            new Lazy<CommonUIInterfaces.UiMessages.IMsgProvider>(() => ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>());

        [ImportingConstructor]
        public FactorySaveAsXmlRibbonBtn()
            : base("SpeedyConverterModule", "Save config\nas XML")
        {
            // Checked once at construction; when inactive, cmd stays null and Command is never
            // set, which is why cmd is later used with ?.
            if (!_factoryModeManager.Value.FactoryModeActive)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            // The icon is assigned only in factory mode.
            LargeImage = grd["ico_save"] as ImageSource;

            cmd = new DelegateCommand(SaveConfig, CanSaveConfig);
            Command = cmd;
        }

        private bool CanSaveConfig()
        {
            // The null-conditional chain yields a null count when any link is missing, and null >
            // 0 is false, so the button is enabled only if the BSON document has at least one
            // element.
            return CalibratableDevice is SpeedyDevice device &&
                   device.RunningConfig?.BSon?.Elements?.Count > 0;
        }

        private void SaveConfig()
        {
            // Repeats the CanExecute type check, but only requires a non-null RunningConfig.
            if (CalibratableDevice is SpeedyDevice device &&
                device.RunningConfig != null)
            {
                try
                {
                    var saveFileDialog = new SaveFileDialog()
                    {
                        Filter = "Configuration XML |*.xml",
                        FileName = $"EZ1000Config.xml"
                    };

                    // ShowDialog returns bool?; GetValueOrDefault treats both null and false as a
                    // cancel.
                    if (!saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        return;
                    }

                    // Read after the dialog closes; if the BSON is null by then, nothing is
                    // written and no message appears.
                    var bsonDocument = device.RunningConfig.BSon;
                    if (bsonDocument != null)
                    {
                        // WriteAllText creates the file or replaces its whole contents with the
                        // XML text.
                        System.IO.File.WriteAllText(saveFileDialog.FileName, bsonDocument.GetContentAsXml());

                        _msgProvider.Value.ShowMsg("XML saved successfully!", ErrorLevelEnum.Info);
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the dialog, the XML conversion or the file write is
                    // logged and reported with a generic error message.
                    Log.Error("Error while saving config as XML", e);
                    _msgProvider.Value.ShowMsg("Error while saving config as XML!", ErrorLevelEnum.Error);
                }
            }
        }

        protected override ICalibratableDevice CalibratableDevice
        {
            get { return _calibratableDevice; }
            set
            {
                // Ignored outside factory mode, so the field stays null.
                if (!_factoryModeManager.Value.FactoryModeActive)
                {
                    return;
                }

                // Detach from the old device before replacing it, so its OnlineState changes stop
                // refreshing this button.
                if (_calibratableDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_calibratableDevice, OnlineState_PropertyChanged,
                        "OnlineState");
                }
                _calibratableDevice = value;

                OnCalibratableDeviceChanged();

                if (_calibratableDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_calibratableDevice, OnlineState_PropertyChanged,
                        "OnlineState");
                    // Refreshes CanExecute for the newly assigned device, since CanSaveConfig
                    // depends on its running configuration.
                    cmd?.RaiseCanExecuteChanged();
                }
            }
        }

        private void OnlineState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            cmd?.RaiseCanExecuteChanged();
        }

        protected override void OnCalibratableDeviceChanged()
        {
            // Visibility only tracks whether a device is assigned; whether the button is enabled
            // is left to CanSaveConfig.
            if (CalibratableDevice == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            Visibility = Visibility.Visible;
        }
    }
}
