/*
 * Shows a MoveCopyToDialogViewModel, built from the source object and the move-or-copy usage, and
 * exposes it to the message dialog through IMsgResultInterface. Result is read from the view model
 * when it is asked for. ResultReady starts true, so the dialog can be confirmed at once, and each
 * set raises OnResultReadyChanged, even when the value does not change. OnCloseDialog does
 * nothing, and CloseCallback is only stored here.
 */
using System;
using System.Windows.Controls;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.UiMessages;
using DeviceFunctionsModule.ViewModel;

namespace DeviceFunctionsModule.View
{
    /// <summary>
    /// Body of the move/copy dialog: the tree of targets for srcObj; its result is the selected
    /// target (an AbstractMoveCopyItem) or null.
    /// </summary>
    public partial class MoveCopyToDialog : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;
        private Action<ResultEnum> _closeCallback;

        public MoveCopyToDialog(object srcObj, MoveCopyEnum usage)
        {
            InitializeComponent();
            // Each dialog builds its own view model, so every opening starts with a fresh tree.
            DataContext = new MoveCopyToDialogViewModel(srcObj, usage);
        }

        public MoveCopyToDialogViewModel ViewModel
        {
            get { return DataContext as MoveCopyToDialogViewModel; }
        }

        #region IMsgResultInterface Member

        public object Result
        {
            get
            {
                // Null without a tree or without a selection.
                return ViewModel.Root != null ? ViewModel.SelectedDevice : null;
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
