/*
 * Models the "channel OK" setup of one digital output: eight input sub-channels (inputs 1–4,
 * sub-channels A and B) that can each be checked, plus a flag for whether bypass counts against
 * the output. Each item's Enabled follows the sensor selected on the matching input source, and
 * GetChannelNOkMask turns the enabled, checked items into an error bitmask. ReadFromContainer and
 * WriteToContainer move the Checked values and the bypass flag to and from the container's status
 * metadata, under paths keyed by output and absolute channel number. HasChanges combines per-item
 * changes with a change detector that watches the bypass flag.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    public class DigitalOutCOKObject : BindableBase
    {
        /// <summary>
        /// Format arguments are the output channel number and the item's absolute channel number;
        /// for example, output 3 with item 5 gives "Config.TempProc.DO3.COK.5.C".
        /// </summary>
        private const string PATH_CHECKED_NEW = "Config.TempProc.DO{0}.COK.{1}.C";
        private const string PATH_BYPASS_AFFECTS_CHANNEL_OK = "Config.TempProc.DO{0}.BYPASS_AFFECTS_CHANNEL_OK.C";

        protected readonly TempProcCJCViewModel feederCjcViewModel;
        public byte OutputChannelNo { get; private set; }
        /// <summary>
        /// Defaults to true, which is also the fallback ReadFromContainer uses when the metadata
        /// has no entry, and the baseline the change detector records at construction.
        /// </summary>
        private bool _bypassAffectsChannelOk = true;
        /// <summary>
        /// Only the sources present when the constructor runs are evaluated and subscribed to;
        /// sources added to this collection later are not picked up here.
        /// </summary>
        private readonly ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> AvailableDataSources;

        private ChangeDetector<DigitalOutCOKObject> _changeDetector;

        private ObservableCollection<COKItem> _cOKItems;
        private bool _hasChanges;

        public DigitalOutCOKObject(byte channelNo, ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> availableDataSources, TempProcCJCViewModel cjcViewModel)
        {
            feederCjcViewModel = cjcViewModel;
            OutputChannelNo = channelNo;
            AvailableDataSources = availableDataSources;
            // Order matters: the detector must exist before anything reads HasChanges, the items
            // must exist before UpdateCOKs searches them, and the initial Enabled values are set
            // before later sensor changes are listened for.
            InitChangeDetector();
            InitCOKItems();
            UpdateCOKs();
            RegisterForCOKUpdates();
        }

        private void InitCOKItems()
        {
            // Each item is (input channel, sub-channel, absolute channel); the absolute number is
            // (input − 1) × 2 + 1 for A and + 2 for B, so input 3 B is 6.
            _cOKItems = new ObservableCollection<COKItem>
            {
                new COKItem(1, 'A', 1),
                new COKItem(1, 'B', 2),
                new COKItem(2, 'A', 3),
                new COKItem(2, 'B', 4),
                new COKItem(3, 'A', 5),
                new COKItem(3, 'B', 6),
                new COKItem(4, 'A', 7),
                new COKItem(4, 'B', 8)
            };

            foreach (var item in _cOKItems)
            {
                // The weak event manager keeps these subscriptions from holding this object alive,
                // and only "HasChanges" notifications reach the handler.
                PropertyChangedEventManager.AddHandler(item, Item_PropertyChanged, "HasChanges");
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recomputed over all items rather than taken from the sender, so one item reverting
            // does not hide a change still pending on another.
            _hasChanges = COKItems.Any(c => c.HasChanges);
            RaisePropertyChanged(nameof(HasChanges));
        }

        private void UpdateCOKs()
        {
            foreach (var d in AvailableDataSources)
            {
                if (d.Item1 is TempProcInputSubCh)
                    SetEnabled((TempProcInputSubCh)d.Item1);
            }
        }

        private void RegisterForCOKUpdates()
        {
            foreach (var d in AvailableDataSources)
            {
                // Subscribes to every source, not only TempProcInputSubCh ones, and the handler
                // below casts the sender to TempProcInputSubCh.
                PropertyChangedEventManager.AddHandler(d.Item1, Item1_PropertyChanged, "SelectedSensor");
            }
        }

        private void Item1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetEnabled((TempProcInputSubCh)sender);
        }

        private void SetEnabled(TempProcInputSubCh inputChannel)
        {
            // Matches on input channel and sub-channel, so input 2 sub-channel B finds absolute
            // item 4; when nothing matches, nothing changes.
            var cokItem = COKItems.FirstOrDefault(c => c.InputChannelNo == inputChannel.ChannelNo && c.SubChannel == inputChannel.SubCh);
            // An item is disabled exactly when its input's selected sensor is a
            // TemperatureSensorOff; any other selection enables it.
            if (cokItem != null)
                cokItem.Enabled = !(inputChannel.SelectedSensor is CommonDeviceInterface.ComponentsDatabase.TemperatureSensorOff);
        }

        protected virtual int GetColdJunctionChannel()
        {
            // Gives -1 when there is no cold-junction view model, no selected data source, or the
            // selected measurement is not a TempProcInputSubCh.
            var channel = feederCjcViewModel?.SelectedDataSource?.Item1 as TempProcInputSubCh;

            if (channel != null)
                return channel.ChannelNo;

            return -1; // channel number not found;
        }

        protected virtual uint GetColdJunctionChannelNOkMask()
        {
            var stateConst = new SystemStateConst();

            // Maps cold-junction input n to the flag for index 2n, which is the absolute number of
            // that input's B sub-channel; input 3 gives SENSOR_IDX6_NOK.
            switch (GetColdJunctionChannel())
            {
                case 1:
                    return stateConst.SENSOR_IDX2_NOK;

                case 2:
                    return stateConst.SENSOR_IDX4_NOK;

                case 3:
                    return stateConst.SENSOR_IDX6_NOK;

                case 4:
                    return stateConst.SENSOR_IDX8_NOK;
            }
            // Covers -1 and any number outside 1–4; zero adds nothing when ORed into the mask.
            return 0;
        }
        
        public virtual uint GetChannelNOkMask()
        {
            var stateConst = new SystemStateConst();
            uint b = 0;

            var checkedItems = COKItems.Where(c => c.Enabled && c.Checked).ToList();

            // With nothing enabled and checked, the mask stays 0. The general flags, the bypass
            // bit and the cold-junction bit appear only alongside at least one sensor flag.
            if (checkedItems.Any())
            {
                b |= stateConst.SW_ERR;
                b |= stateConst.HW_ERR;
                b |= stateConst.STATUS_NOT_OPERATIONAL;
                b |= stateConst.TEMP_SHUTDOWN;

                if (BypassAffectsChannelOk)
                    b |= stateConst.BYPASS;

                // This bit may repeat a sensor flag set below, and OR makes that harmless. For
                // example, items 1 and 4 checked, bypass on and cold junction on input 2 give the
                // four general flags, BYPASS, SENSOR_IDX4_NOK and SENSOR_IDX1_NOK.
                b |= GetColdJunctionChannelNOkMask();
            }

            foreach (var item in checkedItems)
            {
                switch (item.AbsoluteChannelNo)
                {
                    case 1:
                        b |= stateConst.SENSOR_IDX1_NOK;
                        break;

                    case 2:
                        b |= stateConst.SENSOR_IDX2_NOK;
                        break;

                    case 3:
                        b |= stateConst.SENSOR_IDX3_NOK;
                        break;

                    case 4:
                        b |= stateConst.SENSOR_IDX4_NOK;
                        break;

                    case 5:
                        b |= stateConst.SENSOR_IDX5_NOK;
                        break;

                    case 6:
                        b |= stateConst.SENSOR_IDX6_NOK;
                        break;

                    case 7:
                        b |= stateConst.SENSOR_IDX7_NOK;
                        break;

                    case 8:
                        b |= stateConst.SENSOR_IDX8_NOK;
                        break;
                }
            }

            return b;
        }

        public void WriteToContainer(AtgContainer configContainer)
        {
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            var pathBypass = string.Format(PATH_BYPASS_AFFECTS_CHANNEL_OK, OutputChannelNo);
            metaData.SetElement(pathBypass, BypassAffectsChannelOk);

            // All eight items are written, including disabled ones, so a Checked value is kept
            // while its sensor is switched off.
            foreach (var item in COKItems)
            {
                var path = string.Format(PATH_CHECKED_NEW, OutputChannelNo, item.AbsoluteChannelNo);
                metaData.SetElement(path, item.Checked);
            }

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            var pathBypass = string.Format(PATH_BYPASS_AFFECTS_CHANNEL_OK, OutputChannelNo);
            BypassAffectsChannelOk = metaData.GetElementValueOrFallback(pathBypass, true);

            // Taken right after the bypass flag is loaded, so the loaded value rather than the
            // constructor default becomes the baseline for HasChanges.
            _changeDetector.SetOriginals();

            foreach (var item in COKItems)
            {
                var path = string.Format(PATH_CHECKED_NEW, OutputChannelNo, item.AbsoluteChannelNo);
                // A missing entry reads as unchecked, and SetOriginals then makes the loaded value
                // the item's unchanged state.
                item.Checked = metaData.GetElementValueOrFallback(path, false);
                item.SetOriginals();
            }
        }

        public ObservableCollection<COKItem> COKItems
        {
            get { return _cOKItems; }
            set
            {
                _cOKItems = value;
                RaisePropertyChanged("COKItems");
            }
        }

        public bool HasChanges
        {
            // True when any item changed (cached in _hasChanges) or when the bypass flag differs
            // from its recorded original.
            get { return _hasChanges || _changeDetector.HasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        public bool BypassAffectsChannelOk
        {
            get { return _bypassAffectsChannelOk; }
            set
            {
                _bypassAffectsChannelOk = value;
                RaisePropertyChanged("BypassAffectsChannelOk");
            }
        }
        
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DigitalOutCOKObject>(this)
            {
                SetHasChanges = x =>
                {
                    // The callback only raises the notification; the HasChanges getter reads the
                    // value back from the detector.
                    RaisePropertyChanged("HasChanges");
                }
            };

            // Only the bypass flag is tracked here; item-level changes come from each COKItem's
            // own HasChanges.
            _changeDetector.Add(x => x.BypassAffectsChannelOk);

            _changeDetector.SetOriginals();
        }
    }
}
