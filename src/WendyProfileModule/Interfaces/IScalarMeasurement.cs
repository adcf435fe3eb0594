/*
 * Measurement that adds one member to IMeasurement: an enumeration of AbstractScalarSource items.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    public interface IScalarMeasurement : IMeasurement, INotifyPropertyChanged
    {
        IEnumerable<AbstractScalarSource> ScalarSources { get; }
    }
}
