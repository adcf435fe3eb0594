/*
 * Settings page for the Speedy converter's baud rate, exported through MEF as an ISettingsPage.
 * The constructor loads SpeedySettings and remembers the starting baud rate. Edits go straight
 * into that settings object through the bound view. AcceptChanges saves only when the rate differs
 * from the remembered one, then queues a busy task that reconnects every Speedy device in the
 * current project. RejectChanges writes the remembered rate back.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using CommonAdministrativeInterface.Settings;
using CommonProjectInterface.Project;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;

namespace SpeedyConverterModule.Settings
{
    [Export(typeof(ISettingsPage))]
    public class SettingsPage : BindableBase, ISettingsPage
    {
        private Ii18nManager _i18nManager;
        private ISettingsManager _settingsManager;
        private IProjectManager _projectManager;
        private IBusyIndicator _busyIndicator;

        /// <summary>
        /// This is the committed rate that AcceptChanges and RejectChanges compare against. It
        /// moves forward only when a changed rate is saved.
        /// </summary>
        private uint initialBaudRate;

        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private string _name;
        public const string CONFIG_PAGE_ID = "SpeedySettings";

        private SpeedySettings _settings;

        [ImportingConstructor]
        public SettingsPage(
            Ii18nManager i18nManager,
            ISettingsManager settingsManager
            )
        {
            this._i18nManager = i18nManager;
            this._settingsManager = settingsManager;
            // Registers Name with the i18n manager under the module and label key, which is why
            // the setter is private.
            _i18nManager.RegisterPropertyUpdate<SettingsPage>(this, "SpeedyConverterModule", "lblSpeedySettings", x => x.Name);
            _projectManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IProjectManager>();
            _busyIndicator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IBusyIndicator>();
            _settings = this._settingsManager.GetSettings<SpeedySettings>("SpeedyConverterModule");
            // Falls back to 9600 when no settings object is returned.
            initialBaudRate = _settings?.BaudRate ?? 9600;
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            private set
            {
                this._name = value;
                RaisePropertyChanged(nameof(this.Name));
            }
        }

        public int Order
        {
            get
            {
                return 400;
            }
        }

        public BitmapImage Icon
        {
            get
            {
                return grd["ico_new_speedy"] as BitmapImage;
            }
        }

        public string ConfigPageID
        {
            get
            {
                return CONFIG_PAGE_ID;
            }
        }

        public FrameworkElement View
        {
            get
            {
                // Each read builds a fresh view bound to this page.
                return new SpeedySettingsView() { DataContext = this };
            }
        }

        public void AcceptChanges()
        {
            if (this.Settings.BaudRate != initialBaudRate)
            {
                // The remembered rate is updated before saving. A second AcceptChanges with no
                // further edits then does nothing.
                initialBaudRate = this.Settings.BaudRate;
                this._settingsManager.SaveSettings<SpeedySettings>("SpeedyConverterModule", this.Settings);

                Func<ITaskInfo, object> workerMethod = t =>
                {
                    //Reconnect all Speedys with new configuration
                    foreach(var dev in this._projectManager.CurrentProject.PhysicalDevices.GetAllDevice().OfType<SpeedyDevice>())
                    {
                        // Disconnect must come before the new rate is applied so the port reopens
                        // with it on Connect. The loop handles devices one at a time on the
                        // busy-indicator task.
                        dev.Disconnect();
                        dev.ComControl.ConSettings.BaudRate = this.Settings.BaudRate;
                        dev.Connect();
                    }
                    
                    return null;
                };

                // The completion callback is empty, so errors from the reconnect are not handled
                // here.
                _busyIndicator.QueueBusyTask(workerMethod, (e,o) => { }, "Reconnecting Speedy");
                
            }
        }

        public void RejectChanges()
        {
            // Undoes unsaved edits by restoring the last committed rate into the bound settings
            // object.
            this.Settings.BaudRate = initialBaudRate;
        }

        public SpeedySettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                RaisePropertyChanged();
            }
        }
    }
}
