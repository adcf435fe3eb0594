/*
 * Base of a wizard page. A subclass supplies the page's content and its successor through the
 * abstract methods, and sets the button flags as its state changes. The three Raise methods are
 * public, so the code that moves between pages signals entering, leaving and going back, and the
 * page's subscribers react through its events.
 */
using System;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;

namespace CommonUIInterface.Wizard
{
    /// <summary>
    /// Base of the wizard pages: the headline is the text of headlineId in the module's
    /// dictionary, the content is created once on first read, and the button flags raise
    /// PropertyChanged so the wizard updates its buttons. Back and Cancel start active.
    /// </summary>
    public abstract class AbstractWizardPage : BindableBase, IWizardPage
    {
        /// <summary>
        /// Resolved once in the constructor, so the service locator must be set up before any page
        /// is created.
        /// </summary>
        protected Ii18nManager _i18nManager;

        private readonly string _moduleId;
        private readonly string _headlineId;
        private bool _hasNext;
        /// <summary>
        /// HasNext and NextIsActive start false, so a subclass must set them to offer Next.
        /// </summary>
        private bool _nextIsActive;
        private bool _backIsActive = true;
        private bool _cancelIsActive = true;
        private object _content;

        protected AbstractWizardPage(string moduleId, string headlineId)
        {
            _moduleId = moduleId;
            _headlineId = headlineId;
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        /// <summary>
        /// Looked up on each read, so it follows the dictionary's current texts; a missing or
        /// non-string entry shows the key itself.
        /// </summary>
        public string Headline => _i18nManager.GetResourceDictionary(_moduleId)[_headlineId] as string ?? _headlineId;

        public bool HasNext
        {
            get { return _hasNext; }
            protected set { SetProperty(ref _hasNext, value); }
        }

        public bool NextIsActive
        {
            get { return _nextIsActive; }
            protected set { SetProperty(ref _nextIsActive, value); }
        }

        public bool BackIsActive
        {
            get { return _backIsActive; }
            protected set { SetProperty(ref _backIsActive, value); }
        }

        public bool CancelIsActive
        {
            get { return _cancelIsActive; }
            protected set { SetProperty(ref _cancelIsActive, value); }
        }

        /// <summary>
        /// Because a null result is not cached, CreateContent runs again on the next read if it
        /// returned null.
        /// </summary>
        public object Content => _content ?? (_content = CreateContent());

        protected abstract object CreateContent();

        public abstract IWizardPage NextPage();

        public virtual void Canceled()
        {
        }

        public virtual IWizzard Context { get; set; }

        public event EventHandler OnPageEnter;

        public void RaiseOnPageEnter()
        {
            OnPageEnter?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnPageLeave;

        public void RaiseOnPageLeave()
        {
            OnPageLeave?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnPageBack;

        public void RaiseOnPageBack()
        {
            OnPageBack?.Invoke(this, EventArgs.Empty);
        }
    }
}
