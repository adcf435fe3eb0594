/*
 * Manages which of eight input sub-channels (inputs 1–4, sub-channels A and B, absolute numbers
 * 1–8) feed one digital output's channel-OK signal. The constructor builds the items, then enables
 * each one whose matching TempProcInputSubCh has a sensor other than TemperatureSensorOff. It then
 * subscribes to SelectedSensor changes so that enablement keeps following the sensor choice. The
 * HasChanges flags of the items are combined into one flag. The enabled and checked items become a
 * status bitmask in GetChannelNOkMask. Checked states and the bypass flag are stored in the
 * container's status metadata under paths built from the output and absolute channel numbers.
 */
using System.ComponentModel;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using System;
using CommonDeviceInterface.ComponentsDatabase;
using System.Linq;
using PelraVia.GeneratedCode;
using GalveTo.Profile;

namespace LanviVia.Profile
{
    public class DigitalOutCOKObject : BindableBase
    {
        public byte OutputChannelNo { get; private set; }

        /// <summary>
        /// Output 2 with absolute channel 5 formats to "Config.TempProc.DO2.COK.5.C".
        /// </summary>
        const string PATH_CHECKED_NEW = "Config.TempProc.DO{0}.COK.{1}.C";
        const string PATH_BYPASS_AFFECTS_CHANNEL_OK = "Config.TempProc.DO{0}.BYPASS_AFFECTS_CHANNEL_OK.C";
 

        /// <summary>
        /// This is the caller's collection reference, not a copy. It is read in UpdateCOKs and
        /// RegisterForCOKUpdates only, so sources added later get no SelectedSensor handler.
        /// </summary>
        private ObservableCollection<Tuple<IScalarMeasurement,
            AbstractScalarSource>> AvailableDataSources;

        private ObservableCollection<COKItem> _cOKItems;

        /// <summary>
        /// Defaults to true, which matches the fallback used by ReadFromContainer when no stored
        /// value exists.
        /// </summary>
        private bool _bypassAffectsChannelOk = true;
        private bool _hasChanges;

        public DigitalOutCOKObject(byte channelNo, 
            ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> availableDataSources)
        {
            OutputChannelNo = channelNo;
            AvailableDataSources = availableDataSources;
            // Items must exist before UpdateCOKs runs, because SetEnabled searches COKItems for
            // the matching item.
            InitCOKItems();
            UpdateCOKs();
            RegisterForCOKUpdates();
        }
        private void InitCOKItems()
        {
            _cOKItems = new ObservableCollection<COKItem>();
            COKItems.Add(new COKItem(1, 'A', 1));
            COKItems.Add(new COKItem(1, 'B', 2));
            COKItems.Add(new COKItem(2, 'A', 3));
            COKItems.Add(new COKItem(2, 'B', 4));
            COKItems.Add(new COKItem(3, 'A', 5));
            COKItems.Add(new COKItem(3, 'B', 6));
            COKItems.Add(new COKItem(4, 'A', 7));
            COKItems.Add(new COKItem(4, 'B', 8));

            foreach (COKItem item in COKItems)
            {
                // Only "HasChanges" notifications reach the handler. The handlers are attached
                // here once, so items in a collection later assigned to COKItems are not tracked.
                PropertyChangedEventManager.AddHandler(item, item_PropertyChanged, "HasChanges");
            }
        }
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The flag is recomputed over all items on each notification, so it stays true while
            // any one item still differs from its baseline.
            HasChanges = COKItems.Any(c => c.HasChanges);
        }
        private void UpdateCOKs()
        {
            foreach (var item in AvailableDataSources)
            {
                // Only TempProcInputSubCh sources affect enablement; other measurement types are
                // skipped.
                if (item.Item1 is TempProcInputSubCh)
                {
                    SetEnabled((TempProcInputSubCh)item.Item1);
                }
            }
        }
        private void RegisterForCOKUpdates()
        {
            foreach (var item in AvailableDataSources)
            {
                PropertyChangedEventManager.AddHandler(
                    item.Item1, Item1_PropertyChanged, "SelectedSensor");
            }
        }
        private void Item1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetEnabled((TempProcInputSubCh)sender);
        }
        private void SetEnabled(TempProcInputSubCh inputChannel)
        {
            // Matches on input channel number and sub-channel letter. Channel 3 with sub-channel
            // 'B' finds the item with absolute number 6. With no match, nothing changes.
            COKItem item = COKItems.FirstOrDefault(c =>
                c.InputChannelNo == inputChannel.ChannelNo && c.SubChannel == inputChannel.SubCh);
            if (item != null)
            {
                // Only Enabled is updated, so a disabled item keeps its Checked value, which
                // returns into effect if it is enabled again.
                item.Enabled = !(inputChannel.SelectedSensor is TemperatureSensorOff);
            }
        }

        /// <summary>
        /// Only items that are both enabled and checked count. With none, the result is 0, with no
        /// internal-error or sensor bits. For example, if enabled items 1A and 2B are checked, the
        /// mask is SW_ERR, HW_ERR, STATUS_NOT_OPERATIONAL, TEMP_SHUTDOWN, BYPASS if
        /// BypassAffectsChannelOk is set, SENSOR_IDX1_NOK and SENSOR_IDX4_NOK, all combined by OR.
        /// </summary>
        public uint GetChannelNOkMask()
        {
            SystemStateConst systemStateConst = new SystemStateConst();

            uint channelNOkMask = 0;

            var allChecked = COKItems
                .Where(c => c.Enabled && c.Checked).ToList();

            if (allChecked.Count() > 0)
            {
  
                //Internal Errors  
                channelNOkMask |= systemStateConst.SW_ERR;
                channelNOkMask |= systemStateConst.HW_ERR;
                channelNOkMask |= systemStateConst.STATUS_NOT_OPERATIONAL;
                channelNOkMask |= systemStateConst.TEMP_SHUTDOWN;
                if (BypassAffectsChannelOk)
                {
                    channelNOkMask |= systemStateConst.BYPASS;
                }
            }

            foreach (var item in allChecked)
            {
                // Absolute numbers 1–8 map one-to-one onto SENSOR_IDX1_NOK to SENSOR_IDX8_NOK. Any
                // other number adds no bit.
                switch (item.AbsoluteChannelNo)
                {
                    case 1:
                        channelNOkMask |= systemStateConst.SENSOR_IDX1_NOK;
                        break;
                    case 2:
                        channelNOkMask |= systemStateConst.SENSOR_IDX2_NOK;
                        break;
                    case 3:
                        channelNOkMask |= systemStateConst.SENSOR_IDX3_NOK;
                        break;
                    case 4:
                        channelNOkMask |= systemStateConst.SENSOR_IDX4_NOK;
                        break;
                    case 5:
                        channelNOkMask |= systemStateConst.SENSOR_IDX5_NOK;
                        break;
                    case 6:
                        channelNOkMask |= systemStateConst.SENSOR_IDX6_NOK;
                        break;
                    case 7:
                        channelNOkMask |= systemStateConst.SENSOR_IDX7_NOK;
                        break;
                    case 8:
                        channelNOkMask |= systemStateConst.SENSOR_IDX8_NOK;
                        break;
                }
            }
            return channelNOkMask;
        }

        /// <summary>
        /// Reads the status metadata, overwrites the bypass flag and all eight checked values, and
        /// writes the metadata back. Checked values are stored whether or not the item is enabled.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // mst Block is neccessary to indicate updated data
            BasisInfo configTime = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA,1);

            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            string bypassPath = string.Format(PATH_BYPASS_AFFECTS_CHANNEL_OK, this.OutputChannelNo);
            metaData.SetElement(bypassPath, BypassAffectsChannelOk);

            foreach (COKItem item in COKItems)
            {
                string checkedPath = string.Format(PATH_CHECKED_NEW,
                  OutputChannelNo, item.AbsoluteChannelNo);
                metaData.SetElement(checkedPath, item.Checked);
            }
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        /// <summary>
        /// A missing bypass entry reads as true and a missing checked entry as false. This matches
        /// the defaults of a new object.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // mst Block is neccessary to indicate updated data
            BasisInfo configTime = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

            var metaData = ProfileHelper.GetStatusMetaData(configContainer);

            string bypassPath = string.Format(PATH_BYPASS_AFFECTS_CHANNEL_OK, this.OutputChannelNo);
            this.BypassAffectsChannelOk = 
                metaData.GetElementValueOrFallback(bypassPath, true);

            foreach (COKItem item in COKItems)
            {
                string checkedPath = null;
     
              checkedPath = string.Format(PATH_CHECKED_NEW,
                    OutputChannelNo, item.AbsoluteChannelNo);
                item.Checked =
                    metaData.GetElementValueOrFallback(checkedPath, false);
                // The baseline is reset after the loaded value is assigned, so the loaded state
                // itself does not count as a change.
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
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Used both when building the channel-not-OK mask and when persisting. It has no change
        /// detector, so editing it does not affect HasChanges.
        /// </summary>
        public bool BypassAffectsChannelOk
        {
            get { return _bypassAffectsChannelOk; }
            set
            {
                _bypassAffectsChannelOk = value;
                RaisePropertyChanged("BypassAffectsChannelOk");
            }
        }
    }
}
