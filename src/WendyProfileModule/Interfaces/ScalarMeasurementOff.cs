/*
 * Fixed measurement for the off state, implementing IScalarMeasurementOff. It exposes one
 * OffScalarSource and returns a new (0, 0, 0) address for each of the four ok and not-ok sources.
 * The additional ok source and the not-ok block data source are null. Display texts are looked up
 * in the module's resource dictionary through the i18n manager on every read.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace WendyProfileModule.Interfaces
{
    public class ScalarMeasurementOff : BindableBase, IScalarMeasurementOff
    {
        /// <summary>
        /// Resolved while the object is being built, so the service locator must be configured
        /// before any ScalarMeasurementOff is created.
        /// </summary>
        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        private readonly List<AbstractScalarSource> scalarSources = new List<AbstractScalarSource>();
        public string displayNameId;

        public ScalarMeasurementOff()
        {
            displayNameId = "lblNoMeasurement";
            scalarSources.Add(new OffScalarSource("Off", "WendyProfileModule", "")
            {
                Source = new BlockAddress(0, 0, 0)
            });
        }

        public IEnumerable<AbstractScalarSource> ScalarSources { get { return scalarSources; } }

        public BlockAddress MeasurementNotOkSource
        {
            // A fresh instance on each read, so callers cannot share or alter a stored address
            // through it.
            get { return new BlockAddress(0, 0, 0); }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return new BlockAddress(0, 0, 0); }
        }

        public BlockAddress MeasurementOkSource
        {
            get { return new BlockAddress(0, 0, 0); }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return new BlockAddress(0, 0, 0); }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            // return NULL to prevent setting of AdditionalMeasurementDelayedOkSource and AdditionalMeasurementNotOkSource
            get { return null; }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return null; }
        }

        public string MeasurementDisplayName
        {
            // Reads the entry under MeasurementKey; the as cast yields null if that entry is not a
            // string.
            get { return i18nManager.GetResourceDictionary("WendyProfileModule")[MeasurementKey] as string; }
        }

        public string MeasurementKey { get { return "lblOff"; } }
        public string DisplayName { get { return i18nManager.GetResourceDictionary("WendyProfileModule")[displayNameId] as string; } }
        public string Name { get { return "Off"; } }
        public string MetaDataGuiPath { get { return ""; } }
        public string MetaDataDataPath { get { return ""; } }
        public ChannelEnum MeasureChannel => ChannelEnum.NoChannel;

        public string I18NKey => "lblDout_X_Off";

        /// <summary>
        /// An empty list built anew on each read.
        /// </summary>
        public IEnumerable<dynamic> ParamsList => new List<string>();
    }
}
