/*
 * Dialog content for choosing a replacement for an obsolete component, with its data and selection
 * held in a ReplaceComponentViewModel set as DataContext. Result hands the chosen
 * ReplacementComponent back to the dialog host. ResultReady starts true, so confirming is allowed
 * at once. CloseCallback is kept in a field and not called from this class.
 */
using System;
using System.Windows.Controls;

using CommonUIInterfaces.UiMessages;

using ComponentsDatabaseModule.ViewModel;

namespace ComponentsDatabaseModule.View
{
    /// <summary>
    /// Interaction logic for ReplaceComponentView.xaml
    /// </summary>
    public partial class ReplaceComponentView : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;
        private bool _resultReady = true;

        public ReplaceComponentView()
        {
            this.InitializeComponent();
        }

        public ReplaceComponentViewModel ViewModel
        {
            // The "as" cast yields null when DataContext is not a ReplaceComponentViewModel.
            get { return this.DataContext as ReplaceComponentViewModel; }
            set { this.DataContext = value; }
        }

        public object Result
        {
            get
            {
                // Needs ViewModel to be set, because it is dereferenced here. With no selection,
                // for example an empty replacement list, the result is null.
                if (this.ViewModel.SelectedReplacement == null)
                {
                    return null;
                }
                else
                {
                    // Item1 is the ReplacementComponent. Item2 is only the localized display name
                    // shown in the list.
                    return this.ViewModel.SelectedReplacement.Item1;
                }
            }
        }

        public void OnCloseDialog(ResultEnum result)
        {
        }

        #region IMsgResultInterface
        public Action<ResultEnum> CloseCallback
        {
            get
            {
                return this._closeCallback;
            }
            set
            {
                this._closeCallback = value;
            }
        }

        public bool ResultReady
        {
            get { return this._resultReady; }
            set
            {
                // Raises OnResultReadyChanged on each set, whether or not the value changed.
                this._resultReady = value;
                if (this.OnResultReadyChanged != null)
                {
                    this.OnResultReadyChanged(this, this._resultReady);
                }
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
        #endregion

    }
}
