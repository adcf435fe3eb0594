/*
 * Automatic calibration, where gain and offset come from the connected device rather than from
 * user-entered points. WriteToContainer copies the device's computed gain and offset into the
 * config, or neutral values 1 and 0 when no SpeedyDevice is the editor context, and then adds the
 * scatter compensation settings; ReadFromContainer reads nothing. CalibrationDone feeds into
 * IsCheckFailed, and MsgDoCalibration shows a localized prompt only while the check fails, so each
 * change raises notifications for the values derived from it.
 */
using System.ComponentModel;
using System.Reflection;
using CommonDAVFramework.Attributes;
using log4net;

namespace SpeedyConverterModule.Profile.CalibrationMethods
{
        [I18N("SpeedyConverterModule")]
        public class AutomaticCalibrationMethod : AbstractCalibrationMethod
        {
                private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

                private bool _hasChanges;
                private float _gain = 1;
                private float _offset;
                private bool _calibrationDone;

                /// <summary>
                /// Starting as done means IsCheckFailed at first depends only on the base value.
                /// </summary>
                public AutomaticCalibrationMethod()
                {
                        // Prevent the autocalibration from complaining that the 2 Point measurement has not been done
                        CalibrationDone = true;
                }

                public override bool HasChanges
                {
                        get { return _hasChanges; }
                        protected set
                        {
                                _hasChanges = value;
                                RaisePropertyChanged(nameof(HasChanges));
                        }
                }

                /// <summary>
                /// WriteToContainer does not write Gain or Offset; it takes those values from the
                /// device instead.
                /// </summary>
                [DisplayName("lblGain"), Group("Calibration"), Order(10)]
                public float Gain
                {
                        get { return _gain; }
                        set
                        {
                                _gain = value;
                                RaisePropertyChanged(nameof(Gain));
                        }
                }

                [DisplayName("lblOffset"), Group("Calibration"), Order(20)]
                public float Offset
                {
                        get { return _offset; }
                        set
                        {
                                _offset = value;
                                RaisePropertyChanged(nameof(Offset));
                        }
                }

                /// <summary>
                /// The texts to be shown on the dialog buttons/labels
                /// </summary>
                public override string CalibrationDisplayNameId
                {
                        get { return "lblAutomaticCalibration"; }
                }
                public override string CalibrationInfoTextId
                {
                        get { return "lblCalibrationInfoAuto"; }
                }
                /// <summary>
                /// What calibration mode is selected
                /// </summary>
                public override int SelectedCalibration
                {
                        get { return (int)CalibrationModeEnum.AutoCalibrationMode; }
                }

                /// <summary>
                /// The setter also notifies IsCheckFailed and MsgDoCalibration, because both are
                /// computed from this flag.
                /// </summary>
                public bool CalibrationDone
                {
                        get { return _calibrationDone; }
                        set
                        {
                                _calibrationDone = value;
                                RaisePropertyChanged(nameof(CalibrationDone));
                                RaisePropertyChanged(nameof(IsCheckFailed));
                                RaisePropertyChanged(nameof(MsgDoCalibration));
                        }
                }

                /// <summary>
                /// Empty while the check passes; otherwise it looks up msgDoCalibration in the
                /// SpeedyConverterModule resource dictionary, giving null if that entry is not a
                /// string.
                /// </summary>
                public string MsgDoCalibration
                {
                        get
                        {
                                if (!IsCheckFailed)
                                return "";
                                return this.i18nManager.GetResourceDictionary("SpeedyConverterModule")["msgDoCalibration"] as string;
                        }
                }

                /// <summary>
                /// Failed when the base check failed or calibration is not done. Setting stores
                /// only the base part, so assigning false still reads true while CalibrationDone is
                /// false.
                /// </summary>
                public override bool IsCheckFailed
                {
                        get
                        {
                                return base.IsCheckFailed || !CalibrationDone;
                        }

                        set
                        {
                                base.IsCheckFailed = value;
                                RaisePropertyChanged(nameof(MsgDoCalibration));
                        }
                }


                /// <summary>
                /// Reads nothing, since the values are taken from the device at write time.
                /// </summary>
                public override void ReadFromContainer(AbstractSpeedyConfig config)
                {
                }

                /// <summary>
                /// Of the five calibration keys, only CalUglSensGain and CalUglSensOffset are
                /// written here.
                /// </summary>
                public override void WriteToContainer(AbstractSpeedyConfig config)
                {
                        // Write calibration data
                        string basePath = "Settings.UI";
                        SpeedyDevice speedyDevice = this.Profile.EditorDeviceContext as SpeedyDevice;

                        if (speedyDevice != null)
                        {
                                config.BSon.SetElement(basePath + ".CalUglSensGain", speedyDevice.CalUglCalcGain);
                                config.BSon.SetElement(basePath + ".CalUglSensOffset", speedyDevice.CalUglCalcOffset);
                        }
                        else
                        {
                                // If this gets called from AdjustementWindow, device is not available
                                config.BSon.SetElement(basePath + ".CalUglSensGain", 1.0f);
                                config.BSon.SetElement(basePath + ".CalUglSensOffset", 0.0f);
                        }
                        SetScatterCompSettings(config);
                }

                /// <summary>
                /// Writes neutral values for all five calibration keys, then the profile's default
                /// linearization values and points. The cast gives null when Profile is not a
                /// SpeedyConfigProfile, and null is then passed as the key.
                /// </summary>
                public void WriteDefaultsToContainer(AbstractSpeedyConfig config)
                {
                        string basePath = "Settings.UI";

                        config.BSon.SetElement(basePath + ".CalUglSensGain", 1.0f);
                        config.BSon.SetElement(basePath + ".CalUglSensOffset", 0.0f);
                        config.BSon.SetElement(basePath + ".CalUglCableGain", 1.0f);
                        config.BSon.SetElement(basePath + ".CalFSensCableOffset", 0.0f);
                        config.BSon.SetElement(basePath + ".CalFSensOffset", 0.0f);

                        SpeedyConfigProfile speedyConfigProfile = this.Profile as SpeedyConfigProfile;
                        AbstractSpeedyConfig.WriteDefaultLinearizationValues(SpeedyProfile.GetLinearizationData(), config);
                        AbstractSpeedyConfig.WriteDefaultLinearizationPoints(speedyConfigProfile?.SpeedyCfgDataKey, config);
                }
        }
}
