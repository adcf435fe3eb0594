/*
 * Holds the analog output settings for a speed measurement. It keeps the selected source in step
 * with the feeder's source list, and a cross check reports an error when the feeder's channel is
 * off while a real source is still chosen.
 */
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DixonProfileModule.Output;
using System.ComponentModel;
using System.Linq.Expressions;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.Speed.Functions;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class SpeedAnalogOutputViewModel : AnalogOutputViewModel
    {

        public SpeedAnalogOutputViewModel(int currentOutNumber, 
            params IScalarMeasurement[] availableFeeder) : 
            base(currentOutNumber, availableFeeder)
        {
            
        }

        protected override void SelectedFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the feeder's source list is handled. The old selection is matched
            // by Id in the new list and becomes null when no source with that Id remains.
            if (e.PropertyName == nameof(IScalarMeasurement.ScalarSources))
            {
                RaisePropertyChanged(nameof(AvailableSources));
                SelectedSource = AvailableSources.FirstOrDefault(x => x.Id == SelectedSource?.Id);
            }
        }

        #region Cross Checks

        [CrossCheckMethod]
        public CheckResult CheckCurrentOutIsOff_IfMeasurementIsOff()
        {
            CheckResult result = null;
            // Reports an error only when the feeder is a speed measurement with its channel off
            // and the selected source is neither null nor an OffScalarSource. Otherwise it returns
            // null, meaning no finding.
            if (SelectedFeeder is SpeedMeasurementViewModel measurement && measurement.ChannelOff && SelectedSource != null && !(SelectedSource is OffScalarSource))
            {
                PropertyHelper.GetDisplayName(() => SelectedSource, DixonProfileModule.ModuleKey);
                result = new CheckResult()
                {
                    Level = CheckLevel.Error,
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblDataSourceOff", DixonProfileModule.ModuleKey),
                        CurrentOutNumber)
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedSource));
            }

            return result;
        }

        #endregion
    }
}
