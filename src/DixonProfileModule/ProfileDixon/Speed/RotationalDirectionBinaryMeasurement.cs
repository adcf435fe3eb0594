/*
 * Exposes a combined rotation-direction measurement built on a set of feeder speed measurements.
 * The constructor keeps the feeder array and subscribes to ChannelOff changes on each feeder that
 * is an AbstractSpeedMeasurementViewModel. It then builds the one binary scalar source, which
 * reads the rotation-direction byte from a status block. Each ChannelOff change rebuilds the list
 * of inactive channel numbers and notifies bindings through InactiveChannels, while ChannelsActive
 * counts the feeders still switched on. The other members answer the scalar-measurement and
 * digital-output naming interfaces with fixed keys, paths and zero ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon.Speed;
using Prism.Mvvm;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class RotationalDirectionBinaryMeasurement : BindableBase, IScalarMeasurement, ISpeedCombinedScalarMeasurement, IDigitalOutNameSettings
    {
        /// <summary>
        /// Static, so every instance shares this block address; InitScalarSources also uses it as
        /// the Source of the scalar source.
        /// </summary>
        private static readonly DravaRia.AtgCommunication.BlockAddress _ba_RotDir =
            new DravaRia.AtgCommunication.BlockAddress(
                (byte)3,
                (byte)1,
                (short)11);

        public static DravaRia.AtgCommunication.BlockAddress RotDirBlockAddress => _ba_RotDir;

        /// <summary>
        /// Resolved from the service locator when an instance is created, so the locator must be
        /// set up before construction; both display-name lookups use it.
        /// </summary>
        private readonly CommonUIInterfaces.I18n.Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        protected IScalarMeasurement[] feederMeasurements;

        private readonly List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// Stays null until the first ChannelOff change arrives, so InactiveChannels yields null
        /// before then.
        /// </summary>
        private List<byte> _inactiveChannels;
        private readonly ChannelEnum _measureChannel;

        public RotationalDirectionBinaryMeasurement(IScalarMeasurement[] feeder)
        {
            feederMeasurements = feeder;

            if (feederMeasurements != null)
            {
                foreach (var source in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
                {
                    // PropertyChangedEventManager holds the subscription weakly, and only
                    // ChannelOff changes reach the handler; feeders of other types are skipped.
                    PropertyChangedEventManager.AddHandler(source, ViewModel_PropertyChanged,
                        nameof(AbstractSpeedMeasurementViewModel.ChannelOff));
                }
            }

            InitScalarSources();
        }

        private void InitScalarSources()
        {
            // The value source maps the _RotDirection byte of a StatusDataSpeedExt block into this
            // binary source, the only entry ScalarSources yields.
            var source = new BinaryScalarSource("RotDir", "DixonProfileModule", "lblCh1Ch2")
            {
                Id = (ushort)15,
                Source = RotDirBlockAddress,
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(
                    new DravaRia.AtgCommunication.BlockAddress(
                        (byte)32,
                        (byte)1,
                        (short)0),
                    blk => blk._RotDirection,
                    1,
                    1)
            };

            ((AbstractScalarSource)source).Id = (ushort)10;
            _scalarSources.Add(source);
        }

        /// <summary>
        /// Needs more than one feeder with its channel on. Example: three speed feeders with one
        /// switched off give a count of 2, so true; two feeders with one off give 1, so false.
        /// </summary>
        public bool ChannelsActive => feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>()
                                                        .Count(s => !s.ChannelOff) > 1;

        public IEnumerable<byte> InactiveChannels => _inactiveChannels;

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_inactiveChannels == null)
            {
                _inactiveChannels = new List<byte>();
            }

            // Rebuilt from all feeders rather than updated from the sender, so the list matches
            // the current ChannelOff states. Example: channels 1 and 2 with channel 2 off give
            // [2].
            _inactiveChannels.Clear();
            foreach (var sm in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
            {
                if (sm.ChannelOff)
                {
                    _inactiveChannels.Add(sm.ChannelNo);
                }
            }

            // Raised only after the rebuild, so bindings read the complete list; the same list
            // instance is reused across events.
            RaisePropertyChanged(nameof(InactiveChannels));

        }


        #region IScalarMeasurement Members

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                return null;
            }
        }

        public DravaRia.AtgCommunication.BlockAddress MeasurementNotOkSource
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public DravaRia.AtgCommunication.BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public DravaRia.AtgCommunication.BlockAddress MeasurementOkSource
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public DravaRia.AtgCommunication.BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }

        public DravaRia.AtgCommunication.BlockAddress AdditionalMeasurementOkSource => null;

        public string Name
        {
            get
            {
                return "RotationDirection";
            }
        }

        /// <summary>
        /// Both display names look up the same key in the module's resource dictionary; the 'as
        /// string' cast gives null if the entry is not a string.
        /// </summary>
        public string DisplayName => i18nManager.GetResourceDictionary("DixonProfileModule")["lblRotDirection"] as string;
        public string MeasurementDisplayName => i18nManager.GetResourceDictionary("DixonProfileModule")[MeasurementKey] as string;
        public string MeasurementKey => "lblRotDirection";

        /// <summary>
        /// Pfad für GUI MetaInformationen
        /// </summary>
        public string MetaDataGuiPath => "GUI.Channels.Combined";

        /// <summary>
        /// Pfad für DATA MetaInformationen
        /// </summary>
        public string MetaDataDataPath => "Data.ChannelCombined";

        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
        }

        public ChannelEnum MeasureChannel
        {
            get
            {
                return _measureChannel;
            }
        }

        /// <summary>
        /// All four range properties return a fixed 0.
        /// </summary>
        public double MinRangeSpeed
        {
            get { return 0; }
        }

        public double MaxRangeSpeed
        {
            get { return 0; }
        }

        public double MinRangeAcc
        {
            get { return 0; }
        }

        public double MaxRangeAcc
        {
            get { return 0; }
        }

        #endregion

        #region IDigitalOutNameSettings Members

        public string I18NKey
        {
            get
            {
                return "lblDout_X_Ch_Y";
            }
        }

        public IEnumerable<object> ParamsList
        {
            get
            {
                // A new one-element list is built on each read.
                return new List<object> { "1/2" };
            }
        }

        #endregion
    }
}
