using System;
using System.Windows.Input;
using System.Windows.Media;

namespace DeviceFunctionsModule.ViewModel
{
    // HostAddrEntry is a sub-element of a HostAddrGroup: one device url with the text and icon shown for it
    public class HostAddrEntry
    {
        private Uri _url;
        private string _displayText;
        private ImageSource _icon;

        /// <summary>
        /// Null marks the entry that asks for a new connection (NewHostAddrGroup).
        /// </summary>
        public Uri Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
    }

    // RemovableHostAddrEntry is a HostAddrEntry the user can remove from its group (recent hosts)
    public class RemovableHostAddrEntry : HostAddrEntry
    {
        private ICommand _removeCmd;

        /// <summary>
        /// Set by the group; its parameter is the entry to remove.
        /// </summary>
        public ICommand RemoveCmd
        {
            get { return _removeCmd; }
            set { _removeCmd = value; }
        }
    }
}
