/*
 * Edits the input part of a custom Speedy profile: point id and the sensor and cable serial
 * numbers, with sensor and cable shown read-only. ReadFromContainer loads these from Settings.UI
 * and then resets the change detector's originals. WriteToContainer writes them back, taking the
 * sensor type and cable length from the owning SpeedyCustomConfigProfile's EZValueSet where
 * present. Setting UpdateOfMSRequired adds or removes a sensor notification on the first config
 * group.
 */
namespace SpeedyConverterModule.Profile.CustomProfile
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    using CommonDeviceInterfaces.Device;

    using CommonDeviceInterface.Profile;

    using CommonUIInterface.UiTaskHandler;

    using static global::SpeedyConverterModule.Profile.AbstractSpeedyConfigProfile;

    [I18N("SpeedyConverterModule")]
    public class SpeedyCustomInputViewModel : AbstractSpeedyInputViewModel
    {
        /// <summary>
        /// Tracks PointId and SensorSerialNo only; edits to CableSerialNo do not change HasChanges.
        /// </summary>
        private ChangeDetector<SpeedyCustomInputViewModel> _changeDetector;
        private string _sensorName;
        /// <summary>
        /// NaN marks the length as not yet taken from the profile; see SystemCableLength.
        /// </summary>
        private float _systemCableLength = float.NaN;

        private string _cableSerialNo;
        private bool _updateOfMSRequired;

        #region Constructors
        public SpeedyCustomInputViewModel(AbstractSpeedyConfigProfile parent, AbstractSpeedyDAVViewModel feeder) : base(parent)
        {
            Init(feeder);
        }

        #endregion

        #region Overrides of AbstractSpeedyHierarchyViewModel

        protected override void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SpeedyCustomInputViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.SensorSerialNo);

            // Records the current values as the baseline, so HasChanges reports later differences
            // from them.
            _changeDetector.SetOriginals();
        }

        #endregion

        #region Overrides of AbstractSpeedyInputViewModel
        public override void ReadFromContainer(AbstractSpeedyConfig config)
        {
            string prefix = "Settings.UI";
            // Only a container with at least one element is read; an exception from any lookup is
            // logged and swallowed, keeping whatever was assigned before it. SetOriginals runs in
            // every case, so the loaded values become the unchanged state.
            if (config.BSon != null)
            {
                try
                {
                    if (config.BSon != null && config.BSon.Elements.Count > 0)
                    {
                        PointId = config.BSon.GetElementValue<string>(prefix + ".PointId");
                        SensorSerialNo = config.BSon.GetElementValue<string>(prefix + ".SensSerialNo");

                        _sensorName = config.BSon.GetElementValue<string>(prefix + ".SensType");
                        CableSerialNo = config.BSon.GetElementValue<string>(prefix + ".CableSerialNo");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                }
            }
            _changeDetector.SetOriginals();
        }

        public override void WriteToContainer(AbstractSpeedyConfig config)
        {
            SpeedyCustomConfigProfile profile = (this.Profile as SpeedyCustomConfigProfile);

            // Nothing is written unless the profile is a SpeedyCustomConfigProfile.
            if (profile != null)
            {
                string prefix = "Settings.UI";
                config.BSon.SetElement(prefix + ".PointId", this.PointId);

                // The sensor type comes from the profile's BaseDacSet when SensorNameId is set and
                // otherwise falls back to the SensType read in ReadFromContainer.
                string sensType = profile.EZValueSet.BaseDacSet.SensorNameId;
                config.BSon.SetElement(prefix + ".SensType", sensType ?? this._sensorName);

                config.BSon.SetElement(prefix + ".SensVariant", "TBD");
                config.BSon.SetElement(prefix + ".SensSerialNo", this.SensorSerialNo);
                config.BSon.SetElement(prefix + ".CableSerialNo", this.CableSerialNo);
                config.BSon.SetElement(prefix + ".SysCableLength", this.SystemCableLength);
            }
        }

        [DisplayName("lblSensor")]
        [Description("ttSelectSensor")]
        [Group("Input")]
        [Order(20)]
        [ActionHook("sensorBtn", "...")]
        [ReadOnly(true)]
        [Active("false")]
        public string Sensor
        {
            // With _sensorName ABC and a length of 5 this reads Custom ABC; Var: A (5 m).
            get { return $"Custom {_sensorName}; Var: A ({this.SystemCableLength} m)"; }
        }

        [DisplayName("lblCable")]
        [Description("ttSelectCable")]
        [Group("Input")]
        [Order(40)]
        [ActionHook("cableBtn", "...")]
        [ReadOnly(true)]
        [Icon("!GetCableIconName")]
        [Active("false")]
        public string Cable
        {
            get { return "-"; }
        }

        [DisplayName("lblSerialnumber")]
        [Description("ttSerialnumber")]
        [Group("Input")]
        [Order(50)]
        [Active("false")]
        [Cardinality(18, "ascii")]
        public string CableSerialNo
        {
            get { return _cableSerialNo; }
            set
            {
                _cableSerialNo = value;
                RaisePropertyChanged(nameof(CableSerialNo));
            }
        }

        [DisplayName("lblCableLength")]
        [Description("lblCableLength")]
        [Group("Input")]
        [Order(60)]
        [Visible(false)]
        public override float SystemCableLength
        {
            get
            {
                // Copies the length from the profile on the first get that finds EZValueSet
                // present and caches it; until then, or if the copied value is itself NaN, every
                // get tries again.
                if (float.IsNaN(_systemCableLength) &&
                    (this.Profile as SpeedyCustomConfigProfile) is SpeedyCustomConfigProfile profile &&
                    profile.EZValueSet != null)
                {
                    _systemCableLength = profile.EZValueSet.BaseDacSet.SystemCableLength;
                }

                return _systemCableLength;
            }
        }

        public override bool UpdateOfMSRequired
        {
            get { return _updateOfMSRequired; }
            set
            {
                _updateOfMSRequired = value;
                // Only the first config group gets the notification; with no group, cfgGrp is null
                // and the add is skipped.
                ProfileConfigGroup cfgGrp = GetConfigGroups().FirstOrDefault();
                if (_updateOfMSRequired)
                {
                    // The notification is shown only when a sensor type was read; the list change
                    // runs asynchronously on the GUI thread, while the icon is set at once.
                    if (_sensorName != null)
                    {
                        _sensorNotification.MessageId = "msgReqConfigVersionUpdateMS";
                        _sensorNotification.Src = value;
                        UiTaskHandler.DoInGUIASync(() => { cfgGrp?.NotificationItems.Add(_sensorNotification); });
                        GetSensorIconName = NOTIFICATION_ICON;
                    }
                }
                else
                {
                    // Removal happens only if the notification is in the group, and only then is
                    // the sensor icon cleared.
                    if (cfgGrp != null &&
                        cfgGrp.NotificationItems.Contains(_sensorNotification))
                    {
                        UiTaskHandler.DoInGUIASync(() => { cfgGrp.NotificationItems.Remove(_sensorNotification); });
                        GetSensorIconName = null;
                    }
                }

                RaisePropertyChanged(nameof(UpdateOfMSRequired));
            }
        }
        #endregion
    }
}
