/*
 * Drives a wizard through its pages. It keeps the current page, a stack of visited pages for Back,
 * and four commands whose availability follows the page's flags. Setting CurrentPage detaches the
 * old page, attaches the new one and raises its OnPageEnter. Any property change on the current
 * page re-queries every command. Finish stores the page's result and calls CloseAction, while
 * Cancel resets Result to its default first.
 */
using CommonUIInterface.Wizard;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Commands;
using Prism.Mvvm;
using log4net;

namespace UIMessageModule.Wizard
{


    public class WizardDialogViewModel<Tresult>:BindableBase,IWizardDialogViewModel, CommonUIInterface.Wizard.IWizzard
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        private readonly Stack<IWizardPage> backPages = new Stack<IWizardPage>();

        public WizardDialogViewModel(IWizardPage startPage)
        {
            // The commands must exist before CurrentPage is set, because its setter calls
            // RaiseCanExecuteChanged on all four; swapping these two lines would throw a
            // NullReferenceException.
            InitCmd();
            CurrentPage = startPage;

        }

        #region Properties

        public Tresult Result
        {
            get;
            set;
        }

        public bool WasFinishedFine
        {
            get
            {
                // A finish that returns the default value counts as not finished; for example,
                // with Tresult bool, Finish returning false gives false here, the same as a
                // cancel.
                return !EqualityComparer<Tresult>.Default.Equals(this.Result, default(Tresult));
            }
        }

        private IWizardPage _currentPage;

        public IWizardPage CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                if (_currentPage != null)
                {
                    _currentPage.Context = null;
                    // Handlers are weak and keyed with string.Empty, so they follow every property
                    // of the page; the old page stops affecting command state once it is replaced.
                    PropertyChangedEventManager.RemoveHandler(_currentPage, _currentPage_PropertyChanged, string.Empty);
                }
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");

                RaiseCanExecuteChanged();

                if (_currentPage != null)
                {
                    _currentPage.Context = this;
                    PropertyChangedEventManager.AddHandler(_currentPage, _currentPage_PropertyChanged, string.Empty);
                    // The page is entered only after Context points at this wizard, so its enter
                    // handling can already use the wizard.
                    _currentPage.RaiseOnPageEnter();
                }

            }
        }

        void _currentPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }


        #endregion

        public System.Action CloseAction
        {
            get;
            set;
        }

        private void Close()
        {
            if (CloseAction != null)
                CloseAction();
        }


        #region Commands


        private void RaiseCanExecuteChanged()
        {
            NextCmd.RaiseCanExecuteChanged();
            BackCmd.RaiseCanExecuteChanged();
            FinishCmd.RaiseCanExecuteChanged();
            CancelCmd.RaiseCanExecuteChanged();
        }

        private void InitCmd()
        {

            NextCmd = new DelegateCommand(Next, CanNext);
            BackCmd = new DelegateCommand(Back, CanBack);
            FinishCmd = new DelegateCommand(Finish, CanFinish);
            CancelCmd = new DelegateCommand(Cancel, CanCancel);
        }


        private bool CanNext()
        {
            return CurrentPage.HasNext && CurrentPage.NextIsActive;

        }

        public void Next()
        {
            // Next is public and can be called without the command, so it checks the same
            // condition again.
            if (CanNext())
            {

                // The current page is pushed before switching so Back can return to it; the page
                // hears OnPageLeave before NextPage is asked for its successor.
                backPages.Push(CurrentPage);
                CurrentPage.RaiseOnPageLeave();

                CurrentPage = CurrentPage.NextPage();
            }
        }

        private DelegateCommand _nextCmd;

        public DelegateCommand NextCmd
        {
            get { return _nextCmd; }
            set
            {
                _nextCmd = value;
                RaisePropertyChanged("NextCmd");
            }
        }

        private bool CanBack()
        {
            // On the start page the stack is empty, so Back stays disabled even if the page allows
            // it.
            return backPages.Count > 0 && CurrentPage.BackIsActive;

        }

        public void Back()
        {
            if (CanBack())
            {
                CurrentPage.RaiseOnPageBack();
                // Going back raises OnPageBack instead of OnPageLeave, and the page being left is
                // not kept, so forward steps are rebuilt by the next Next.
                CurrentPage = backPages.Pop();
            }
        }



        private DelegateCommand _backCmd;

        public DelegateCommand BackCmd
        {
            get { return _backCmd; }
            set 
            {
                _backCmd = value;
                RaisePropertyChanged("BackCmd");

            }
        }

        private bool CanFinish()
        {
            // Finish is only enabled when the current page provides a result of exactly this
            // Tresult.
            var page = CurrentPage as IWizardPageWithResult<Tresult>;

            return page != null && page.FinishIsActice;
            
        }

        private void Finish()
        {
            var page = CurrentPage as IWizardPageWithResult<Tresult>;

            if (page != null)
            {
                // Result is set before Close so the window's Closing handler sees WasFinishedFine
                // as true for a non-default result.
                Result = page.Finish();
                Close();
            }
        }


        private DelegateCommand _finishCmd;

        public DelegateCommand FinishCmd
        {
            get { return _finishCmd; }
            private set
            {
                _finishCmd = value;
                RaisePropertyChanged("FinishCmd");
            }
        }

        private bool CanCancel()
        {
            return CurrentPage.CancelIsActive;

        }

        private void Cancel()
        {
            if(CanCancel())
            {
                // Resetting to default makes WasFinishedFine false when the window's Closing
                // handler runs.
                Result = default(Tresult);
                Close();
            }
            else
            {
                // A refused cancel does nothing but write a debug log entry.
                if (Log.IsDebugEnabled)
                    Log.Debug("No!No!No!");
            }

        }

        private DelegateCommand _cancelCmd;

        public DelegateCommand CancelCmd
        {
            get { return _cancelCmd; }
            private set
            {
                _cancelCmd = value;
                RaisePropertyChanged("CancelCmd");
            }
        }


        #endregion
    }

}
