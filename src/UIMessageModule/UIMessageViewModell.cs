/*
 * Holds the state of one message shown in a region as a UIMessage view: its content, its error
 * level, a background brush derived from that level, and two commands. The message can be closed
 * through CloseCmd or by a timeout registered with the shared IUiTimer. Both paths run Remove,
 * which looks in Parent for the UIMessage whose ViewModel is this instance and removes it from
 * that region. Parent must therefore be assigned before either path can fire.
 */
using CommonUIInterface.GlobalResources;
using CommonUIInterface.UiTimer;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows.Input;
using System.Windows.Media;

namespace UIMessageModule
{

    public class UIMessageViewModell: BindableBase
    {
        readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private IUiTimer timer;

        private IRegion _parent;
        public UIMessageViewModell()
        {
            // The timer is resolved through the service locator, so the locator must be configured
            // before any message view model is constructed.
            timer = ServiceLocator.Current.GetInstance<IUiTimer>();

            CloseCmd = new DelegateCommand(Remove);
        }


        public void TimeOut(double timeout)
        {
            // Remove runs when the timer fires; it checks its lookup result for null before
            // removing, so it does not act on a view it cannot find.
            timer.AddTimeOut(timeout, Remove);
        }

        private void Remove()
        {
            // Matching is by reference to this view model, so only the view bound to this instance
            // is removed, even when several messages share the region.
            var view = Parent.FindView<UIMessage>((uim) => uim.ViewModel == this);
            if (view != null)
                Parent.Remove(view);
        }


        public IRegion Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
            }
        }



        private ErrorLevelEnum _errorLevel;

        public ErrorLevelEnum ErrorLevel
        {
            get { return _errorLevel; }
            set 
            {
                _errorLevel = value;
                RaisePropertyChanged("ErrorLevel");
                // BackgroundColor is computed from ErrorLevel and has no setter of its own, so its
                // change is announced here; otherwise bindings would keep the old brush.
                RaisePropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Starts with the placeholder text until a caller sets real content; the type is object,
        /// so any bindable content can be shown.
        /// </summary>
        private object _msg = "Msg";

        public object Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged("Msg");
            }
        }

        public Brush BackgroundColor
        {
            get
            {
                // FatalError and Error share the danger brush; any level not listed falls back to
                // black.
                switch (ErrorLevel)
                {
                    case ErrorLevelEnum.FatalError: return grd["StatusDangerBrush"] as Brush;
                    case ErrorLevelEnum.Error: return grd["StatusDangerBrush"] as Brush;
                    case ErrorLevelEnum.None: return Brushes.LightGray;
                    case ErrorLevelEnum.Warning: return grd["StatusAlertBrush"] as Brush;
                }

                return Brushes.Black;
            }
        }

        private DelegateCommand _closeCmd;

        public DelegateCommand CloseCmd
        {
            get { return _closeCmd; }
            private set
            {
                _closeCmd = value;
                RaisePropertyChanged("CloseCmd");
            }
        }

        private ICommand _clickCmd;

        public ICommand ClickCmd
        {
            get { return _clickCmd; }
            // Unlike CloseCmd, which is fixed in the constructor, the click behaviour is supplied
            // from outside and can be replaced at any time.
            set 
            {
                _clickCmd = value;
                RaisePropertyChanged("ClickCmd");
            }
        }
    }
}
