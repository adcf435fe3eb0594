/*
 * Backs an event-selection dialog whose view binds to the control itself. AvailableEventItems
 * keeps the sequence passed in, and SelectedEventItems starts empty. Result returns that same
 * collection, so later changes to it show through. ResultReady starts true, and each set raises
 * OnResultReadyChanged with the new value.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    /// <summary>
    /// Interaction logic for SelectEventsDialog.xaml
    /// </summary>
    public partial class SelectEventsDialog : UserControl, IMsgResultInterface
    {
        public IEnumerable<EventItem> AvailableEventItems { get; }
        public ObservableCollection<EventItem> SelectedEventItems { get; set; } = new ObservableCollection<EventItem>();

        public object Result => SelectedEventItems;

        private bool _resultReady = true;
        public bool ResultReady { get { return _resultReady; } set { _resultReady = value; RaiseResultReadyChanged(); } }

        public SelectEventsDialog(IEnumerable<EventItem> availableEventItems)
        {
            InitializeComponent();
            // The sequence is stored as given, not copied.
            AvailableEventItems = availableEventItems;
            this.DataContext = this;

            // This must follow InitializeComponent, which creates devExGrid from the XAML; it
            // turns off the grid's column MRU filter list.
            devExGrid.AllowColumnMRUFilterList = false;
        }

        public event EventHandler<bool> OnResultReadyChanged;
        private void RaiseResultReadyChanged()
        {
            OnResultReadyChanged?.Invoke(this, ResultReady);
        }

        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback { get; set; }
    }
}
