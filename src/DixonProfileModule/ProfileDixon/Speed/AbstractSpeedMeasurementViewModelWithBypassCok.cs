/*
 * Keeps the gap voltage entry in the speed measurement's scalar source list in step with the
 * sensor chosen on the feeding input. Once RegisterSelectedSensorChanged has been called, each
 * SelectedSensor change on the feeder adds or removes that entry and announces ScalarSources.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Common;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public abstract class AbstractSpeedMeasurementViewModelWithBypassCok : AbstractSpeedMeasurementViewModel
    {
        #region Constructors

        public AbstractSpeedMeasurementViewModelWithBypassCok(byte channelNo, AbstractConfigProfile parent, ISensorInputExt feeder)
            : base(channelNo, parent, feeder)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The handler is attached through the weak event manager and only for the SelectedSensor
        /// property name, so calling this twice attaches two handlers.
        /// </summary>
        protected void RegisterSelectedSensorChanged()
        {
            PropertyChangedEventManager.AddHandler(_feeder, (s, e) =>
            {
                var sensor = (s as ISensorInputExt).SelectedSensorType;
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(sensor))
                {
                    if (!_scalarSources.Contains(gapVoltageSource))
                    {
                        // The Contains check prevents duplicates, and inserting at Count - 1 keeps
                        // the last entry last: [A, B] becomes [A, gap, B]. An empty list would
                        // make the index -1 and throw.
                        _scalarSources.Insert(_scalarSources.Count - 1, gapVoltageSource);
                        RaisePropertyChanged(nameof(ScalarSources));
                    }
                }
                else
                {
                    // Any non eddy-current sensor, including no sensor at all, drops the entry.
                    // ScalarSources is announced even when nothing was removed.
                    _scalarSources.Remove(gapVoltageSource);
                    RaisePropertyChanged(nameof(ScalarSources));
                }
            }, "SelectedSensor");
        }

        #endregion
    }
}
