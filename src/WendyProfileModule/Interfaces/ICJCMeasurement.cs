/*
 * Measurement that exposes two enumerations of NumericScalarSource, CJCSources and CJCTargets.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    public interface ICJCMeasurement : IMeasurement, INotifyPropertyChanged
    {
        IEnumerable<NumericScalarSource> CJCSources { get; }

        IEnumerable<NumericScalarSource> CJCTargets { get; }
    }
}
