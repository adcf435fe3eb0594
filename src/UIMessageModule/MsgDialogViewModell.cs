/*
 * Backs the message dialog. It holds the headline, body, button set and error level, exposes one
 * command per button, and derives button visibility, the icon and the localized button captions
 * from them. Every button command goes through Close, which records the Result, disposes the
 * culture-change subscription and invokes the CloseAction that the window supplied. When the body
 * implements IMsgResultInterface, its ResultReady flag gates the Ok command and its Result is
 * exposed as CustomResult. Culture changes arrive through the Prism event aggregator and only
 * re-raise the caption properties, whose text comes from the ButtonStrings passed in.
 */
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Prism.Events;
using CommonUIInterface.GlobalResources;

namespace UIMessageModule
{
    public class MsgDialogViewModell : BindableBase
    {
        private Action _closeAction;
        private object _msg;
        /// <summary>
        /// Starts at Cancel, so a dialog that closes without any button command running reports
        /// Cancel.
        /// </summary>
        private ResultEnum _result = ResultEnum.Cancel;
        private string _headline;
        private ButtonSetEnum _buttonSet;
        private DelegateCommand _noCmd;
        private DelegateCommand _yesCmd;
        private DelegateCommand _okCmd;
        private DelegateCommand _cancelCmd;
        private DelegateCommand _closeCmd;
        private ErrorLevelEnum _errorLevel;
        
        /// <summary>
        /// The icons are looked up once per view model from a new GlobalResourceDictionary; a
        /// missing key or an entry that is not a BitmapImage leaves its field null because of the
        /// as cast.
        /// </summary>
        private readonly CommonUIInterface.GlobalResources.GlobalResourceDictionary grd;
        private readonly BitmapImage iconInfo;
        private readonly BitmapImage iconWarning;
        private readonly BitmapImage iconError;
        private readonly BitmapImage iconFatal;
        private readonly BitmapImage iconQuestion;
        private readonly BitmapImage iconWhite;
        private readonly Prism.Events.SubscriptionToken _cultureChangedSubscription;
        private readonly ButtonStrings _buttonStrings;

        public MsgDialogViewModell(ButtonStrings buttonStrings)
        {
            _buttonStrings = buttonStrings;
            grd = new CommonUIInterface.GlobalResources.GlobalResourceDictionary();
            iconInfo = grd["ico_info"] as System.Windows.Media.Imaging.BitmapImage;
            iconWarning = grd["ico_warning"] as System.Windows.Media.Imaging.BitmapImage;
            iconError = grd["ico_error"] as System.Windows.Media.Imaging.BitmapImage;
            // FatalError reuses the ico_error image, so Error and FatalError show the same
            // picture.
            iconFatal = grd["ico_error"] as System.Windows.Media.Imaging.BitmapImage;
            iconQuestion = grd["ico_help"] as System.Windows.Media.Imaging.BitmapImage;
            iconWhite = grd["ico_white"] as System.Windows.Media.Imaging.BitmapImage;
            YesCmd = new DelegateCommand(() => Close(ResultEnum.Yes));
            NoCmd = new DelegateCommand(() => Close(ResultEnum.No));
            CancelCmd = new DelegateCommand(() => Close(ResultEnum.Cancel));
            CloseCmd = new DelegateCommand(() => Close(ResultEnum.Cancel));
            // Only Ok has a CanExecute predicate; the other four commands have none.
            OkCmd = new DelegateCommand(() => Close(ResultEnum.Ok), CanOk);

            // ServiceLocator.Current must already provide an IEventAggregator when the view model
            // is built. The token is kept so that Close can dispose the subscription.
            _cultureChangedSubscription = ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCultureChanged);
        }

        /// <summary>
        /// MsgDialog sets this to its own Close method; while it is null, Close only records the
        /// result.
        /// </summary>
        public Action CloseAction
        {
            get { return _closeAction; }
            set { _closeAction = value; }
        }

        /// <summary>
        /// The result is set before CloseAction runs, so by the time ShowDialog returns to the
        /// caller, Result already holds the chosen value.
        /// </summary>
        private void Close(ResultEnum res)
        {
            Result = res;
            _cultureChangedSubscription?.Dispose();
            if(CloseAction != null)
            {
                CloseAction();
            }
        }

        public ResultEnum Result
        {
            get { return _result; }
            private set
            {
                _result = value;
                RaisePropertyChanged();
            }
        }

        public object Msg
        {
            get
            {
                return _msg;
            }
            set
            {
                // Moves the ResultReady handler from the old body to the new one, so only the
                // current body can re-evaluate Ok.
                IMsgResultInterface res = _msg as IMsgResultInterface;
                if(res != null)
                {
                    res.OnResultReadyChanged -= MsgDialogViewModell_OnResultReadyChanged;
                }
                _msg = value;
                res = _msg as IMsgResultInterface;
                if (res != null)
                {
                    res.OnResultReadyChanged += MsgDialogViewModell_OnResultReadyChanged;
                }
                RaisePropertyChanged();
                // OkCmd is created in the constructor, and object initializers run after it, so
                // this call is never made on a null command.
                OkCmd.RaiseCanExecuteChanged();
            }
        }

        private void MsgDialogViewModell_OnResultReadyChanged(object sender, bool resultReady)
        {
            OkCmd.RaiseCanExecuteChanged();
        }

        private bool CanOk()
        {
            // A body without IMsgResultInterface, including null, always allows Ok; otherwise Ok
            // waits until the body reports ResultReady.
            IMsgResultInterface res = Msg as IMsgResultInterface;
            return res == null || res.ResultReady;
        }

        /// <summary>
        /// Kann von der Anzeigekomponente benutzt werden um IMsgResultInterface auf das Ergbnis herunterzubrechen
        /// </summary>
        public object CustomResult
        {
            get
            {
                IMsgResultInterface res = Msg as IMsgResultInterface;
                if (res != null)
                {
                    return res.Result;
                }
                // Plain bodies yield null here, which ShowModalMsg<TResult> turns into
                // default(TResult).
                return null;
            }
        }

        public string Headline
        {
            get
            {
                return _headline;
            }
            set
            {
                _headline = value;
                RaisePropertyChanged();
            }
        }

        public ButtonSetEnum ButtonSet
        {
            get
            {
                return _buttonSet;
            }
            set
            {
                // The five visibility properties are computed from ButtonSet, so each one is
                // re-announced. For example, YesNoCancel makes Yes, No and Cancel visible and
                // hides Ok and Close.
                _buttonSet = value;
                RaisePropertyChanged(nameof(OkVisible));
                RaisePropertyChanged(nameof(CancelVisible));
                RaisePropertyChanged(nameof(YesVisible));
                RaisePropertyChanged(nameof(NoVisible));
                RaisePropertyChanged(nameof(CloseVisible));
                RaisePropertyChanged();
            }
        }

        public DelegateCommand NoCmd
        {
            get { return _noCmd; }
            private set
            {
                _noCmd = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand YesCmd
        {
            get { return _yesCmd; }
            private set
            {
                _yesCmd = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OkCmd
        {
            get { return _okCmd; }
            private set
            {
                _okCmd = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand CancelCmd
        {
            get { return _cancelCmd; }
            private set
            {
                _cancelCmd = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand CloseCmd
        {
            get { return _closeCmd; }
            private set
            {
                _closeCmd = value;
                RaisePropertyChanged();
            }
        }

        public bool OkVisible
        {
            get
            {
                return ButtonSet == ButtonSetEnum.Ok || ButtonSet == ButtonSetEnum.OkCancel;
            }
        }

        public bool CancelVisible
        {
            get
            {
                return ButtonSet == ButtonSetEnum.OkCancel || ButtonSet == ButtonSetEnum.YesNoCancel;
            }
        }

        public bool CloseVisible
        {
            get
            {
                return ButtonSet == ButtonSetEnum.Close;
            }
        }

        public bool YesVisible
        {
            get
            {
                return ButtonSet == ButtonSetEnum.YesNo || ButtonSet == ButtonSetEnum.YesNoCancel;
            }
        }

        public bool NoVisible
        {
            get
            {
                return ButtonSet == ButtonSetEnum.YesNo || ButtonSet == ButtonSetEnum.YesNoCancel;
            }
        }

        public BitmapImage IconNone
        {
            get
            {
                return iconWhite;
            }
        }

        public ErrorLevelEnum ErrorLevel
        {
            get { return _errorLevel; }
            set
            { 
                // Icon and IconName are derived from ErrorLevel, so they are re-announced with it.
                _errorLevel = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Icon));
                RaisePropertyChanged(nameof(IconName)); 
            }
        }

        public BitmapImage Icon
        {
            get
            {
                switch (ErrorLevel)
                {
                    case ErrorLevelEnum.Info:
                        return iconInfo;
                    case ErrorLevelEnum.Warning:
                        return iconWarning;
                    case ErrorLevelEnum.Error:
                        return iconError;
                    case ErrorLevelEnum.FatalError:
                        return iconFatal;
                    case ErrorLevelEnum.Question:
                        return iconQuestion;
                    case ErrorLevelEnum.None:
                        return iconWhite;
                    // Enum values that are not listed fall back to the warning icon.
                    default:
                        return iconWarning;
                }
            }
        }

        /// <summary>
        /// The culture argument is ignored; bindings re-read the captions from _buttonStrings.
        /// </summary>
        private void OnCultureChanged(string culture)
        {
            // needed to indicate new string values
            RaisePropertyChanged(nameof(YesString));
            RaisePropertyChanged(nameof(NoString));
            RaisePropertyChanged(nameof(OKString));
            RaisePropertyChanged(nameof(CancelString));
            RaisePropertyChanged(nameof(CloseString));
        }

        public string IconName
        {
            // Compares image references. Any level whose image differs from the blank one gives
            // "Icon", and None gives an empty string, as does a level whose image lookup produced
            // the same null. The setter discards assignments.
            get { return (Icon != IconNone) ? "Icon" : ""; }
            set { }
        }

        public string YesString
        {
            // Captions are read from the ButtonStrings instance on every get, so whatever it holds
            // when a binding refreshes is what the buttons show.
            get { return _buttonStrings.YesString; }
        }

        public string NoString
        {
            get { return _buttonStrings.NoString; }
        }

        public string OKString
        {
            get { return _buttonStrings.OKString; }
        }

        public string CancelString
        {
            get { return _buttonStrings.CancelString; }
        }
        public string CloseString
        {
            get { return _buttonStrings.CloseString; }
        }
    }
}
