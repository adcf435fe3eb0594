/*
 * Shows three radio buttons (send, paste and edit, paste) and reports the checked one as a
 * ConfigDropOption through the IMsgResultInterface members that a hosting dialog reads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;
using CommonDeviceInterface.Device;

namespace GenericUIModule.Views
{
    /// <summary>
    /// Interaktionslogik für ConfigDropDialog.xaml
    /// </summary>
    public partial class ConfigDropDialog : UserControl, IMsgResultInterface {
        public ConfigDropDialog(bool showSend)
        {
            InitializeComponent();
            SendCfgRB.IsEnabled = showSend;
            // Paste-and-edit starts checked, so Result is PasteAndEdit from the start, even when
            // sending is disabled.
            PasteAndEditCfgRB.IsChecked = true;
        }
        
        #region IMsgResultInterface Members

        public object Result {
            get {
                // The buttons are checked in the order send, paste-and-edit, paste, and a null
                // IsChecked counts as unchecked. None is returned only when no button is checked.
                if (SendCfgRB.IsChecked.GetValueOrDefault())
                    return ConfigDropOption.Send;
                else if (PasteAndEditCfgRB.IsChecked.GetValueOrDefault())
                    return ConfigDropOption.PasteAndEdit;
                else if (PasteCfgRB.IsChecked.GetValueOrDefault())
                    return ConfigDropOption.Paste;
                return ConfigDropOption.none;
            }
        }

        public void OnCloseDialog(ResultEnum result) {
        }

        public Action<ResultEnum> CloseCallback {
            // No callback is stored: reads always return null and assignments are dropped.
            get { return null; }
            set { }
        }

        private bool _resultReady = true;
        public bool ResultReady {
            get {
                return this._resultReady;
            }
            // The event fires on every assignment, even when the value is unchanged.
            set {
                this._resultReady = value;
                if (this.OnResultReadyChanged != null)
                    this.OnResultReadyChanged(this, this._resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        #endregion
    }
}
