using CommonUIInterfaces.UiMessages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.Dialogs
{
    /// <summary>
    /// Interaction logic for AddChannelsDialog.xaml
    /// </summary>
    public partial class AddChannelsDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback = null;

        public AddChannelsDialog( IEnumerable<ChannelItem> available)
        {
            InitializeComponent();
            channel_grid.ItemsSource = available;
        }

        public Action<ResultEnum> CloseCallback 
        {
            get
            {
                return _closeCallback;
            }

            set
            {
                _closeCallback = value;
            }
        }

        public object Result 
        {
            get
            {
                return channel_grid.SelectedItems.OfType<ChannelItem>();
            }
        }

        public bool ResultReady { get { return true; } set { } }

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {
        }
    }
}
