/*
 * Presents one channel of a shared tandem scalar measurement as its own measurement. The
 * constructor copies the measurement properties from the tandem view model, and then re-copies
 * each one when the tandem model raises PropertyChanged for that name. Channel-specific data comes
 * from ChannelNumber: lazily cached gap-voltage block addresses and the analysis-gap paths and
 * channel. GapVoltageActive follows whether the feeder's selected sensor type is eddy-current. It
 * is re-evaluated whenever the feeder raises RangesAndCoChanged.
 */
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows;

using Prism.Mvvm;

using DravaRia;
using DravaRia.AtgCommunication;

using BsonParser;

using CommonDeviceInterfaces.Device;
using CommonDeviceInterfaces.ComponentsDatabase;

using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;


using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;

using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    public class TandemMeasurementChannelSpecificSubpart : BindableBase, IGapVoltageSource, IAnalysisGap, IMeasurement, IScalarMeasurement, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields: the gap-voltage flag is set by UpdateGapVoltageActive, and both
        /// gap-voltage sources are created lazily on first read.
        /// </summary>
        bool _gapVoltageActive;
        BlockAddress _gapVoltageSource;
        BlockDataSource _gapVoltageBlockDataSource;

        /// <summary>
        /// The order matters: SensorInputFeeder must be assigned before UpdateGapVoltageActive
        /// runs, because that method reads the feeder's selected sensor type.
        /// </summary>
        public TandemMeasurementChannelSpecificSubpart(byte channelNumber, ISensorInput sensorInputFeeder, IScalarMeasurement tandemScalarMeasurement)
        {
            ChannelNumber = channelNumber;
            SensorInputFeeder = sensorInputFeeder;

            UpdateGapVoltageActive();
            // Keeps GapVoltageActive current when the sensor selection changes after construction.
            SensorInputFeeder.RangesAndCoChanged += UpdateGapVoltageActive;

            TandemMeasurementVM = tandemScalarMeasurement;
            // Subscribing before the copies below means any later change on the tandem model is
            // mirrored into this object.
            TandemMeasurementVM.PropertyChanged += TandemScalarMeasurement_PropertyChanged;

            // These lines take the initial snapshot. After this, only the PropertyChanged handler
            // updates these values.
            MeasurementNotOkSource = tandemScalarMeasurement.MeasurementNotOkSource;
            MeasurementDelayedNotOkSource = tandemScalarMeasurement.MeasurementDelayedNotOkSource;
            MeasurementOkSource = tandemScalarMeasurement.MeasurementOkSource;
            MeasurementDelayedOkSource = tandemScalarMeasurement.MeasurementDelayedOkSource;
            AdditionalMeasurementOkSource = tandemScalarMeasurement.AdditionalMeasurementOkSource;
            MeasurementNotOkBlockDataSource = tandemScalarMeasurement.MeasurementNotOkBlockDataSource;
            Name = tandemScalarMeasurement.Name;
            DisplayName = tandemScalarMeasurement.DisplayName;
            MetaDataGuiPath = tandemScalarMeasurement.MetaDataGuiPath;
            MetaDataDataPath = tandemScalarMeasurement.MetaDataDataPath;
            MeasureChannel = tandemScalarMeasurement.MeasureChannel;
            MeasurementDisplayName = tandemScalarMeasurement.MeasurementDisplayName;
            MeasurementKey = tandemScalarMeasurement.MeasurementKey;
            ScalarSources = tandemScalarMeasurement.ScalarSources;
        }

        // Event handlers ---------------------------------------------

        private void TandemScalarMeasurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch compares with a nameof string, which is just the member name, such as
            // "MeasurementNotOkSource". A property name not listed here is ignored, and at most
            // one property is copied per event.
            if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementNotOkSource))
                MeasurementNotOkSource = TandemMeasurementVM.MeasurementNotOkSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementDelayedNotOkSource))
                MeasurementDelayedNotOkSource = TandemMeasurementVM.MeasurementDelayedNotOkSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementOkSource))
                MeasurementOkSource = TandemMeasurementVM.MeasurementOkSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementDelayedOkSource))
                MeasurementDelayedOkSource = TandemMeasurementVM.MeasurementDelayedOkSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.AdditionalMeasurementOkSource))
                AdditionalMeasurementOkSource = TandemMeasurementVM.AdditionalMeasurementOkSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementNotOkBlockDataSource))
                MeasurementNotOkBlockDataSource = TandemMeasurementVM.MeasurementNotOkBlockDataSource;
            else if (e.PropertyName == nameof(TandemMeasurementVM.Name))
                Name = TandemMeasurementVM.Name;
            else if (e.PropertyName == nameof(TandemMeasurementVM.DisplayName))
                DisplayName = TandemMeasurementVM.DisplayName;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MetaDataGuiPath))
                MetaDataGuiPath = TandemMeasurementVM.MetaDataGuiPath;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MetaDataDataPath))
                MetaDataDataPath = TandemMeasurementVM.MetaDataDataPath;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasureChannel))
                MeasureChannel = TandemMeasurementVM.MeasureChannel;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementDisplayName))
                MeasurementDisplayName = TandemMeasurementVM.MeasurementDisplayName;
            else if (e.PropertyName == nameof(TandemMeasurementVM.MeasurementKey))
                MeasurementKey = TandemMeasurementVM.MeasurementKey;
            else if (e.PropertyName == nameof(TandemMeasurementVM.ScalarSources))
                ScalarSources = TandemMeasurementVM.ScalarSources;
        }

        // Gap voltage --------------------------------------------------

        public byte ChannelNumber { get; }

        /// <summary>
        /// Read-only after construction; it is used for the sensor-type test and the change
        /// subscription.
        /// </summary>
        public ISensorInput SensorInputFeeder { get; }

        /// <summary>
        /// The shared tandem measurement whose values this channel mirrors.
        /// </summary>
        public IScalarMeasurement TandemMeasurementVM { get; }

        /// <summary>
        /// IsAssignableFrom is true for AbstractEddyCurrentSensor and any type derived from it, and
        /// false for a null type. For example, selecting an LVDT sensor turns the flag off.
        /// </summary>
        void UpdateGapVoltageActive()
        {
            GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(SensorInputFeeder.SelectedSensorType);
        }

        /// <summary>
        /// The setter returns early on an unchanged value, so PropertyChanged is raised only on a
        /// real change.
        /// </summary>
        public bool GapVoltageActive
        {
            get { return _gapVoltageActive; }
            set
            {
                if (value == _gapVoltageActive)
                    return;

                _gapVoltageActive = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Built from the channel number on first read and then cached. ChannelNumber is get-only,
        /// so the cached address always matches it.
        /// </summary>
        public BlockAddress GapVoltageSource
        {
            get
            {
                if (_gapVoltageSource == null)
                    _gapVoltageSource = new BlockAddress((byte)3, ChannelNumber, (short)112);
                return _gapVoltageSource;
            }
        }

        /// <summary>
        /// Also created once per instance. It reads the float _VoltageDC field of a
        /// StatusDataStaticExt block addressed with this channel number.
        /// </summary>
        public BlockDataSource GapVoltageBlockDataSource
        {
            get
            {
                if (_gapVoltageBlockDataSource == null)
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(
                        new BlockAddress((byte)49, ChannelNumber, (short)0),
                        s => s._VoltageDC);

                return _gapVoltageBlockDataSource;
            }
        }

        // IAnalysisGap
        public string MetaDataGuiPathAnalysisGap
        {
            // Channels 1 to 4 map to their own GUI path. Any other number, 0 included, falls back
            // to channel 1.
            get
            {
                switch (ChannelNumber)
                {
                    case 1: return "GUI.Channels.1";
                    case 2: return "GUI.Channels.2";
                    case 3: return "GUI.Channels.3";
                    case 4: return "GUI.Channels.4";
                    default: return "GUI.Channels.1";
                }
            }
        }

        // IAnalysisGap
        public string MetaDataDataPathAnalysisGap
        {
            // Uses the same mapping as the GUI path: channels 1 to 4 map directly, and other
            // numbers use "Data.Channel1".
            get
            {
                switch (ChannelNumber)
                {
                    case 1: return "Data.Channel1";
                    case 2: return "Data.Channel2";
                    case 3: return "Data.Channel3";
                    case 4: return "Data.Channel4";
                    default: return "Data.Channel1";
                }
            }
        }

        // IAnalysisGap
        public ChannelEnum MeasureChannelAnalysisGap
        {
            // Only channels 1 and 2 map directly; channels 3 and 4 and any other number return
            // Channel1.
            get
            {
                switch (ChannelNumber)
                {
                    case 1: return ChannelEnum.Channel1;
                    case 2: return ChannelEnum.Channel2;
                    default: return ChannelEnum.Channel1;
                }
            }
        }

        // IScalarMeasurement -----------------------------------------------------------------------

        IEnumerable<AbstractScalarSource> _scalarSources;
        /// <summary>
        /// The setter raises PropertyChanged, so views bound to ScalarSources see a change when the
        /// tandem model replaces its sources.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            protected set { _scalarSources = value; RaisePropertyChanged(); }
        }

        // Implement IMeasurement

        public BlockAddress MeasurementNotOkSource { get; protected set; }

        /// <summary>
        /// These auto-properties hold mirrored copies and raise no notification of their own,
        /// unlike ScalarSources.
        /// </summary>
        public BlockAddress MeasurementDelayedNotOkSource { get; protected set; }

        public BlockAddress MeasurementOkSource { get; protected set; }

        public BlockAddress MeasurementDelayedOkSource { get; protected set; }

        public BlockAddress AdditionalMeasurementOkSource { get; protected set; }

        public BlockDataSource MeasurementNotOkBlockDataSource { get; protected set; }

        public string Name { get; protected set; }

        public string DisplayName { get; protected set; }

        public string MetaDataGuiPath { get; protected set; }

        public string MetaDataDataPath { get; protected set; }

        public ChannelEnum MeasureChannel { get; protected set; }

        public string MeasurementDisplayName { get; protected set; }

        public string MeasurementKey { get; protected set; }
    }
}
