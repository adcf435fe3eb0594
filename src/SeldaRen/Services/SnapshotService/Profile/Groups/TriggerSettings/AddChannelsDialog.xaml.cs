/*
 * Backs a channel-picking dialog whose view binds to the control itself. The constructor copies
 * the given channels into AvailableChannels, SelectedChannels holds the picked items, and callers
 * read them through Result. ResultReady starts true, and each assignment reports the new value to
 * any OnResultReadyChanged subscriber.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    /// <summary>
    /// Interaction logic for AddChannelsDialog.xaml
    /// </summary>
    public partial class AddChannelsDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;

        public ObservableCollection<ChannelItem> AvailableChannels { get { return _availableChannels; } }
        public ObservableCollection<ChannelItem> SelectedChannels { get { return _selectedChannels; } set { _selectedChannels = value; } }

        /// <summary>
        /// The LINQ OfType call is deferred, so the sequence reflects the contents of the
        /// SelectedChannels collection at the time it is enumerated, not at the time Result is
        /// read.
        /// </summary>
        public object Result => SelectedChannels.OfType<ChannelItem>();

        private ObservableCollection<ChannelItem> _availableChannels = new ObservableCollection<ChannelItem>();
        private ObservableCollection<ChannelItem> _selectedChannels = new ObservableCollection<ChannelItem>();

        private bool _resultReady = true;
        /// <summary>
        /// The event is raised on every set, even when the value does not change.
        /// </summary>
        public bool ResultReady { get { return _resultReady; } set { _resultReady = value; RaiseResultReadyChanged(); } }

        public AddChannelsDialog(IEnumerable<ChannelItem> availableChannels)
        {
            InitializeComponent();
            // Replaces the field before DataContext is set, since no change notification is
            // raised for AvailableChannels and the bindings read it when DataContext is set.
            _availableChannels = new ObservableCollection<ChannelItem>(availableChannels);
            this.DataContext = this;
        }

        public event EventHandler<bool> OnResultReadyChanged;
        private void RaiseResultReadyChanged()
        {
            OnResultReadyChanged?.Invoke(this, ResultReady);
        }

        /// <summary>
        /// Closing does nothing here, and the picked items stay in SelectedChannels for Result.
        /// </summary>
        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback { get { return _closeCallback; } set { _closeCallback = value; } }
    }
}
