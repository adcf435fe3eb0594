using System;
using System.Collections.Generic;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;
using DeviceFunctionsModule.ViewModel;

namespace DeviceFunctionsModule.View
{
    /// <summary>
    /// Body of the connect dialog: the host address groups with their entries and a box for a new
    /// address; its result is the chosen entry's Url, or for the new-connection entry the typed
    /// address ("atg://" added when it names no scheme), or null.
    /// </summary>
    public partial class HostAddrDialog : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;
        private Action<ResultEnum> _closeCallback;

        public HostAddrDialog(IEnumerable<HostAddrGroup> hostAddrGroups)
        {
            InitializeComponent();
            DataContext = hostAddrGroups;
        }

        #region IMsgResultInterface Member

        public object Result
        {
            get
            {
                HostAddrEntry entry = hostTree.SelectedItem as HostAddrEntry;
                if (entry != null && entry.Url == null)
                {
                    string addr = newHostTB.Text.Trim();
                    Uri url;
                    return addr.Length > 0 && Uri.TryCreate(addr.Contains("://") ? addr : "atg://" + addr, UriKind.Absolute, out url) ? url : null;
                }
                return entry?.Url;
            }
        }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                if (OnResultReadyChanged != null)
                {
                    OnResultReadyChanged(this, _resultReady);
                }
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return _closeCallback; }
            set { _closeCallback = value; }
        }

        #endregion
    }
}
