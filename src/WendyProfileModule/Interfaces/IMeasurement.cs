using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    /// <summary>
    /// Diese Schnittstelle kennzeichnet einen im Wendy Profil konfigurierbare Messung.
    /// </summary>
    public interface IMeasurement : INotifyPropertyChanged
    {
        /// <summary>
        /// Status block addresses of the measurement. NotOk and Ok, each immediate and delayed,
        /// plus an additional Ok signal.
        /// </summary>
        BlockAddress MeasurementNotOkSource { get; }

        BlockAddress MeasurementDelayedNotOkSource { get; }

        BlockAddress MeasurementOkSource { get; }

        BlockAddress MeasurementDelayedOkSource { get; }

        BlockAddress AdditionalMeasurementOkSource { get; }

        /// <summary>
        /// Die Daten-Quelle für den Alarm-Status - siehe auch IMeasurement.MeasurementOkSource.
        /// </summary>
        BlockDataSource MeasurementNotOkBlockDataSource { get; }

        /// <summary>
        /// Internal name of the measurement; DisplayName is the text shown to the user.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the display name of the value, e.g. "Amplitude-Peak".
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        string DisplayName { get; }

        /// <summary>
        /// Gets the Container-Manager-Path for the value gui-related element.
        /// </summary>
        /// <value>
        /// The component path of the measurement in the gui meta data.
        /// </value>
        /// <remarks>
        /// Gets the path to the value data element, actual data e.g. "Measurements.Measurement_ANALYSE_0.PeakPeak.Signal.Data".
        /// </remarks>
        string MetaDataGuiPath { get; }

        /// <summary>
        /// Gets the Container-Manager-Path for the value data element.
        /// </summary>
        /// <value>
        /// The component path of the measurement in the data meta data.
        /// </value>
        /// <remarks>
        /// Gets the path to the value data element, actual data e.g. "Measurements.Measurement_ANALYSE_0.PeakPeak.Signal.Data".
        /// </remarks>
        string MetaDataDataPath { get; }

        /// <summary>
        /// Channel the measurement belongs to.
        /// </summary>
        ChannelEnum MeasureChannel { get; }

        string MeasurementDisplayName { get; }

        /// <summary>
        /// Key identifying the measurement, separate from its display name.
        /// </summary>
        string MeasurementKey { get; }
    }
}
