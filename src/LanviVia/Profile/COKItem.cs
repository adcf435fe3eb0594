/*
 * Holds the selection state of one input sub-channel for a digital output's channel-OK setting.
 * The constructor fixes the channel numbers, starts the item unchecked and disabled, and only then
 * builds the change detector. That order makes the unchecked state the detector's first baseline.
 * The detector reports back through the private HasChanges setter, which raises a property change
 * that owners can observe.
 */
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace LanviVia.Profile
{
    public class COKItem : BindableBase
    {
        private ChangeDetector<COKItem> _changeDetector;
        private bool _checked;
        private bool _enabled;
        private string _tooltip;
        private bool _hasChanges;

        public int InputChannelNo { get; private set; }
        public int AbsoluteChannelNo { get; private set; }
        public char SubChannel { get; private set; }

        /// <summary>
        /// The tooltip joins the channel number and sub-channel letter, so (1, 'A', 1) shows "1A".
        /// The absolute number is stored as given and is not derived from the other two.
        /// </summary>
        public COKItem(int _channelNo, char _subChannel, int _absoluteChannelNo)
        {
            InputChannelNo = _channelNo;
            SubChannel = _subChannel;
            AbsoluteChannelNo = _absoluteChannelNo;
            Enabled = false;
            Checked = false;
            Tooltip = $"{InputChannelNo}{SubChannel}";

            // This must run after Checked is set to false, so the first baseline taken by
            // SetOriginals holds false.
            InitChangeDetector();
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                RaisePropertyChanged("Checked");
            }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }
        public string Tooltip
        {
            get { return _tooltip; }
            private set
            {
                _tooltip = value;
                RaisePropertyChanged("Tooltip");
            }
        }

        #region changeDetection

        /// <summary>
        /// Only Checked is registered with the detector, so changes to Enabled or Tooltip are never
        /// passed to it. HasChanges is set only through the callback given here.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<COKItem>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.Checked);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Call this after loading a stored Checked value, so the loaded value becomes the new
        /// baseline for HasChanges.
        /// </summary>
        public void SetOriginals()
        {
            this._changeDetector.SetOriginals();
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
        #endregion
    }
}
