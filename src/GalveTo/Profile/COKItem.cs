/*
 * A bindable item for one selectable channel that carries a fixed input number, sub-channel letter
 * and absolute number, plus Checked, Enabled and Tooltip properties that each raise change
 * notifications. A ChangeDetector registered on Checked feeds HasChanges through a callback, with
 * its baseline taken at construction and retaken by SetOriginals.
 */
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using System.Windows;

namespace GalveTo.Profile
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

        public COKItem(int _channelNo, char _subChannel, int _absoluteChannelNo)
        {
            InputChannelNo = _channelNo;
            SubChannel = _subChannel;
            AbsoluteChannelNo = _absoluteChannelNo;
            Enabled = false;
            Checked = false;
            // For example, channel 3 with sub-channel 'b' gives the tooltip "3b".
            Tooltip = $"{InputChannelNo}{SubChannel}";
            // This runs last, so the baseline records the initial unchecked state.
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

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<COKItem>(this)
            {
                SetHasChanges = x => HasChanges = x
            };

            // Only Checked is watched, so toggling Enabled never affects HasChanges.
            _changeDetector.Add(x => x.Checked);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Makes the current Checked value the new baseline, for example after saving.
        /// </summary>
        public void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            // This is set only through the detector's SetHasChanges callback.
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }
    }
}
