/*
 * Describes a CJC measurement that is not tied to a device: it reports no channel, empty metadata
 * paths and all-zero or null status addresses. It offers one fixed-value CJC source and no
 * targets. Every getter builds or looks up its value on each read, so the only state is the
 * injected i18n manager and the display-name key.
 */
using System.Collections.Generic;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using WendyProfileModule.Interfaces;


namespace GalveTo.Profile
{
    public class FixValueCJCScalarMeasurement : BindableBase, ICJCMeasurement
    {
        /// <summary>
        /// Resolved when an instance is constructed, so ServiceLocator.Current must already be
        /// configured before anything creates this class.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Public and writable, so changing it redirects the DisplayName lookup, while
        /// MeasurementKey keeps returning its own literal.
        /// </summary>
        public string displayNameId = "lblFixCJCValue";

        #region Public Properties

        /// <summary>
        /// Never assigned, so MeasureChannel always reports NoChannel.
        /// </summary>
        private ChannelEnum _measureChannel = ChannelEnum.NoChannel;
        public ChannelEnum MeasureChannel
        {
            get
            {
                return _measureChannel;
            }
        }

        public string MetaDataGuiPath
        {
            get
            {
                return "";
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                return "";
            }
        }

        public string MeasurementDisplayName
        {
            get
            {
                return DisplayName;
            }
        }

        public string MeasurementKey
        {
            get
            {
                return "lblFixCJCValue";
            }
        }

        public string Name
        {
            get
            {
                return "Fix value";
            }
        }
        public string DisplayName
        {
            get
            {
                // Looked up on every read from the "GalveTo" dictionary; a key missing there or a
                // non-string entry yields null.
                return i18nManager.GetResourceDictionary("GalveTo")[displayNameId] as string;
            }
        }
        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                // Each read returns a new all-zero address rather than pointing at a device block;
                // the three other status addresses below do the same.
                return new BlockAddress(0, 0, 0);
            }
        }
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get
            {
                // Returns null rather than an object, so callers must check for null before use;
                // AdditionalMeasurementOkSource does the same.
                return null;
            }
        }

        public BlockAddress MeasurementOkSource
        {
            get
            {
                return new BlockAddress(0, 0, 0);
            }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                return new BlockAddress(0, 0, 0);
            }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get
            {
                return new BlockAddress(0, 0, 0);
            }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            get
            {
                return null;
            }
        }

        public IEnumerable<NumericScalarSource> CJCSources
        {
            get
            {
                // A new one-element list on each read, with an empty name and display-name id
                // under module "GalveTo"; covariance lets it be returned as
                // IEnumerable<NumericScalarSource>.
                return new List<FixValueCJCScalarSource>() { new FixValueCJCScalarSource("", "GalveTo", "") };
            }
        }

        public IEnumerable<NumericScalarSource> CJCTargets
        {
            get
            {
                // Empty rather than null, so callers can enumerate it without a null check.
                return new List<NumericScalarSource>();
            }
        }
        #endregion
    }
}
