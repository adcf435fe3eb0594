/*
 * Exposes rotation direction as a binary scalar measurement for the combined-channel view, with
 * values read from per-channel speed status blocks. The constructor stores the feeder measurements
 * and subscribes to property changes on those that are speed view models. It then creates the
 * block addresses before the scalar sources that refer to them. When a feeder's ChannelOff
 * changes, the set of inactive channel numbers is rebuilt and InactiveChannels is announced as
 * changed. Most other members return fixed names, resource keys, paths or zero ranges.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using Prism.Mvvm;
using WendyProfileModule.Interfaces;
using System;
using System.Collections;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using BsonParser;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;

namespace CommonProfileModule.Profile.Speed
{
    public class RotationalDirectionBinaryMeasurement : BindableBase, IScalarMeasurement, ISpeedCombinedScalarMeasurement, IDigitalOutNameSettings
    {
        /// <summary>
        /// Resolved from the service locator once, when the instance is created, so the locator
        /// must already be configured at construction time.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        private BlockAddress _ba_rotdir;
        private BinaryScalarSource rotdir;
        private BlockAddress _ba_rotdir2;
        private BinaryScalarSource rotdir2;
        protected IScalarMeasurement[] feederMeasurements;
        public List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        /// <summary>
        /// Remains null until the first ChannelOff change arrives from a feeder.
        /// </summary>
        private List<byte> _inactiveChannels;
        private ChannelEnum _measureChannel;

        public RotationalDirectionBinaryMeasurement(IScalarMeasurement[] feeder)
        {
            feederMeasurements = feeder;

            // A null feeder array skips subscription here but is still stored.
            if (feederMeasurements != null)
            {
                foreach (var viewModel in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
                {
                    // An empty property name subscribes to every property change of the view model
                    // through the weak event manager; the handler filters for ChannelOff.
                    PropertyChangedEventManager.AddHandler(viewModel, viewModel_PropertyChanged, "");
                }
            }

            // Must run before InitScalarSources, which assigns _ba_rotdir and _ba_rotdir2 as the
            // sources' Source values.
            InitBlockAddresses();
            InitScalarSources();
        }

        private void InitBlockAddresses()
        {
            _ba_rotdir = new BlockAddress(3, 1, 11);
            _ba_rotdir2 = new BlockAddress(3, 2, 11);
        }

        private void InitScalarSources()
        {
            rotdir = new BinaryScalarSource("RotDir", "CommonProfileModule", "lblCh1Ch2")
            {
                Id = 15,
                Source = _ba_rotdir
            };
            // Reads the _RotDirection byte of a StatusDataSpeedExt block; the two sources differ
            // only in the second BlockAddress argument, 1 here and 2 for rotdir2.
            rotdir.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, 1, 0), blk => blk._RotDirection, (ushort)1, 1u);

            rotdir2 = new BinaryScalarSource("RotDir", "CommonProfileModule", "lblCh2")
            {
                Id = 16,
                Source = _ba_rotdir2
            };
            rotdir2.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, 2, 0), blk => blk._RotDirection, (ushort)1, 1u);

            rotdir.Id = 10;

            // Only rotdir is added, so ScalarSources yields a single element.
            _scalarSources.Add(rotdir);
        }

        public bool ChannelsActive
        {
            get
            {
                // Counts speed view-model feeders whose channel is not off and requires more than
                // one; for example, two feeders with one switched off give a count of 1, so the
                // result is false.
                return feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>().Count(s => !s.ChannelOff) > 1;
            }
        }

        public IEnumerable<byte> InactiveChannels
        {
            get
            {
                // Returns null until a feeder has reported a ChannelOff change.
                return _inactiveChannels;
            }
        }

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ChannelOff"))
            {
                if (_inactiveChannels == null)
                    _inactiveChannels = new List<byte>();

                // The list is recomputed from scratch on each change, so its entries follow feeder
                // order rather than the order in which channels were switched off.
                _inactiveChannels.Clear();
                foreach (var viewModel in feederMeasurements.OfType<AbstractSpeedMeasurementViewModel>())
                {
                    if (viewModel.ChannelOff)
                        _inactiveChannels.Add(viewModel.ChannelNo);
                }
                // Raised on every ChannelOff change, even when the rebuilt list matches the
                // previous one.
                RaisePropertyChanged("InactiveChannels");
            }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                return null;
            }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public BlockAddress MeasurementOkSource
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return "RotationDirection";
            }
        }

        public string DisplayName
        {
            get
            {
                // The lookup happens on every read, and the `as` cast yields null if the entry is
                // not a string.
                return i18nManager.GetResourceDictionary("CommonProfileModule")["lblRotDirection"] as string;
            }
        }

        public string MeasurementDisplayName
        {
            get
            {
                return i18nManager.GetResourceDictionary("CommonProfileModule")[MeasurementKey] as string;
            }
        }

        public string MeasurementKey
        {
            get
            {
                return "lblRotDirection";
            }
        }

        public string MetaDataGuiPath
        {
            get
            {
                return "GUI.Channels.Combined";
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                return "Data.ChannelCombined";
            }
        }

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
        /// The minimum and maximum ranges for both speed and acceleration are constant zero.
        /// </summary>
        public double MinRangeSpeed
        {
            get
            {
                return 0;
            }
        }

        public double MaxRangeSpeed
        {
            get
            {
                return 0;
            }
        }

        public double MinRangeAcc
        {
            get
            {
                return 0;
            }
        }

        public double MaxRangeAcc
        {
            get
            {
                return 0;
            }
        }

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
                // A new list holding the single entry "1/2" is built on each read, so callers may
                // modify it without affecting later reads.
                return new List<object>() { "1/2" };
            }
        }
    }
}
