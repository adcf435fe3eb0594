/*
 * Lets the user enter the values of a new component before it is confirmed. The constructor gets a
 * value list view model from the service locator, points it at the component and keeps Next
 * disabled until that view model reports a CheckLevel of Ok or Warn. Any property change on the
 * component switches the hosting window to manual sizing. NextPage hands the same component
 * instance to ConfirmStep. InfoLabel and InfoLabelLink turn resource keys set by the creating page
 * into display text.
 */
using System;
using System.ComponentModel;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.Wizard;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    public class FillInComponentStep : AbstractWizardPage
    {
        #region member

        private BaseComponent _component;
        private string _infoLabelKey;
        private string _infoLabelLinkKey;
        /// <summary>
        /// Resolved and attached to the component in the constructor, so the value list edits the
        /// same instance that NextPage passes on.
        /// </summary>
        public IValueListViewModel ValueListViewModel { get; set; }

        #endregion


        #region ctor

        public FillInComponentStep(BaseComponent component) :
            base("ComponentsDatabaseModule", "lblEnterValues")
        {
            HasNext = true;
            // Next stays off until ValueListViewModel_PropertyChanged sees a passing CheckLevel.
            NextIsActive = false;

            Component = component;

            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = component;
            ValueListViewModel.Groupfilter = "^ComponentName$|";

            ValueListViewModel.PropertyChanged += ValueListViewModel_PropertyChanged;

            // The page starts with an empty name, whatever name the passed instance carried
            // before.
            component.Name = "";

            // An empty property name subscribes to changes of every property of the component. The
            // weak event manager keeps the component from holding this page alive.
            PropertyChangedEventManager.AddHandler(component, ResizeWindow, "");
        }

        /// <summary>
        /// In manual mode the window keeps its current size instead of following its content as
        /// values change. Nothing changes if the content has no hosting window.
        /// </summary>
        private void ResizeWindow(object sender, PropertyChangedEventArgs e)
        {
            var win = System.Windows.Window.GetWindow(Content as System.Windows.Controls.UserControl);
            if (win != null)
            {
                win.SizeToContent = System.Windows.SizeToContent.Manual;
            }
        }


        #endregion


        #region private

        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CheckLevel changes matter here. Other notifications from the view model are
            // ignored.
            if (e.PropertyName == "CheckLevel")
            {
                CheckLevel cl = ValueListViewModel.CheckLevel;

                switch (cl)
                {
                    // Both levels enable Next. Error, Unknown and any other value disable
                    // it.
                    case CheckLevel.Ok:
                    case CheckLevel.Warn:
                        NextIsActive = true;
                        return;
                    case CheckLevel.Error:
                    case CheckLevel.Unknown:
                    default:
                        NextIsActive = false;
                        return;
                }
            }
        }

        #endregion


        #region public

        protected override object CreateContent()
        {
            return new FillInComponentStepView {DataContext = this};
        }

        public override IWizardPage NextPage()
        {
            // The edited instance itself is passed on, so values entered here reach the confirm
            // step.
            return new ConfirmStep(Component);
        }

        public BaseComponent Component
        {
            get { return _component; }
            set { _component = value; }
        }

        public string InfoLabelKey
        {
            get { return _infoLabelKey; }
            set
            {
                _infoLabelKey = value;
                // InfoLabel and InfoLabelLink are raised here too, so text bound to them is read
                // again from the new key. InfoLabelLink is raised even though it depends on the
                // other key property.
                RaisePropertyChanged("InfoLabelKey");
                RaisePropertyChanged("InfoLabel");
                RaisePropertyChanged("InfoLabelLink");
            }
        }

        public string InfoLabelLinkKey
        {
            get { return _infoLabelLinkKey; }
            set { _infoLabelLinkKey = value; }
        }

        public string InfoLabel
        {
            get
            {
                // A null or empty key gives an empty string. An entry that is not a string gives
                // null through the as cast.
                if (!String.IsNullOrEmpty(_infoLabelKey))
                {
                    return _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_infoLabelKey] as string;
                }

                return "";
            }
        }

        public string InfoLabelLink
        {
            get
            {
                if (!String.IsNullOrEmpty(_infoLabelLinkKey))
                {
                    return _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_infoLabelLinkKey] as string;
                }

                return "";
            }
        }

        #endregion
    }
}
