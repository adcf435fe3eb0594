using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

using System.Windows;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.UiTaskHandler;
using CommonDAVFramework.Attributes;
using log4net;
using CommonUIInterfaces.I18n;
using Prism.Events;
using CommonUIInterface.I18n;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Editor for a repeated-password field: the value is valid only when it equals the password
    /// read from the model through the rule named by ConfirmPasswordAttribute.
    /// </summary>
    public class ConfirmPasswordValueGetterSetter : AbstractConfirmPasswordGetterSetter
    {
        #region private Member

        private PropertyInfo pInfo = null;
        private object model;

        private Ii18nManager _i18nManager = null;
        private IEventAggregator _eventAggregator = null;

        private ResourceDictionary localizedResources = null;

        #endregion


        #region private Mamber

        private bool _valueIsValid = true;
        private Func<object, string> getPassword;

        #endregion

        public ConfirmPasswordValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            this.pInfo = pInfo;
            // Read-only comes from ReadOnlyAttribute (default false) and is forced on when the
            // property has no setter.
            IsReadOnly = this.pInfo.GetAttributeValue<ReadOnlyAttribute, bool>(x => x.IsReadOnly, false);
            if (!pInfo.CanWrite)
            {
                IsReadOnly = true;
            }

            // Any failure while wiring translations or the culture event is swallowed, so the
            // editor still works with untranslated keys and no culture updates.
            try
            {
                _i18nManager = i18nManager;
                I18NAttribute i18nAttribute = pInfo.DeclaringType.GetCustomAttribute<I18NAttribute>();
                if (i18nAttribute != null && _i18nManager != null)
                {
                    localizedResources = _i18nManager.GetResourceDictionary(i18nAttribute.ModuleId);
                }

                _eventAggregator = eventAggregator;
                // Each instance subscribes to culture changes, so translated texts refresh when
                // the user switches language.
                _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            }
            catch
            {
            }

            Type modelType = this.pInfo.DeclaringType;
            ConfirmPasswordAttribute confirmPasswordAttribute = this.pInfo.GetCustomAttribute<ConfirmPasswordAttribute>();
            if (confirmPasswordAttribute != null)
            {
                // The attribute text is passed as both arguments; the resulting function reads the
                // current password from a model instance.
                getPassword = MagicMark.HandleMagicMark(modelType, confirmPasswordAttribute.CurrentPassword, confirmPasswordAttribute.CurrentPassword);
            }
        }

        #region Event Handling

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the bound property refreshes Value; any other model change still
            // re-runs localization below.
            if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
            {
                RaisePropertyChanged("Value");
            }

            LocalizeMetadata();
        }
        #endregion

        #region protected methods

        protected virtual void UpdateModelDependingValue()
        {
        }

        protected virtual void LocalizeMetadata()
        {
        }

        /// <summary>
        /// Falls back to the key itself when no dictionary is loaded, the key is absent or its
        /// entry is not a string.
        /// </summary>
        protected string LocalizeString(string key)
        {
            string localizedString = null;
            if (localizedResources != null && localizedResources.Contains(key) && localizedResources[key] != null)
            {
                localizedString = localizedResources[key] as string;
            }

            return localizedString != null ? localizedString : key;
        }

        #endregion

        private void OnCurrentCultureChanged(string currentCulture)
        {
            LocalizeMetadata();
        }

        #region IValueGetterSetter

        public override object Model
        {
            get
            {
                return model;
            }
            set
            {
                // Detach from the old model first so a replaced model no longer raises Value
                // changes on this editor.
                if (model != null && model is INotifyPropertyChanged)
                {
                    // Weak event manager, so the model does not keep this editor alive;
                    // string.Empty listens to every property name.
                    PropertyChangedEventManager.RemoveHandler(model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }

                model = value;

                if (model is INotifyPropertyChanged)
                {
                    PropertyChangedEventManager.AddHandler(model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }

                // Dependent data is rebuilt before Model and Value are announced, so bindings read
                // the new state.
                UpdateModelDependingValue();

                RaisePropertyChanged("Model");

                RaisePropertyChanged("Value");
            }
        }


        public override string Value
        {
            get
            {
                if (model != null && pInfo != null)
                {
                    object value = pInfo.GetValue(model);
                    // Null stays null instead of becoming an empty string.
                    return value == null ? null : value.ToString();
                }

                return null;
            }

            set
            {
                if (model != null && pInfo != null)
                {
                    // Converts the entered text to the property type, so a non-string property
                    // needs text that Convert.ChangeType accepts.
                    pInfo.SetValue(model, Convert.ChangeType(value, pInfo.PropertyType));
                }
            }
        }


        public override bool ValueIsValid
        {
            get
            {
                return _valueIsValid;
            }

            protected set
            {
                SetProperty(ref _valueIsValid, value);
            }
        }

        private CheckResult CheckPasswordValidation()
        {
            // An empty field yields no result, so an unset confirmation never counts as a
            // mismatch.
            if (Value == null)
            {
                return null;
            }

            CheckResult result = null;

            string password = getPassword(model);
            // A null password from the model also yields no result; only two known, differing
            // texts are reported.
            if (password != null && password != Value)
            {
                result = new CheckResult()
                {
                    Message = _i18nManager.GetResourceDictionary(DAVFrameworkImplModule.ModuleKey)["lblPasswordsAreNotEqual"] as string, PropertyInfos = { pInfo }
                };
            }

            return result;
        }

        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
            // Validity is reset on every call, so a corrected entry clears the error flag.
            CheckResult result = CheckPasswordValidation();
            if (result != null)
            {
                checkResults.Add(result);
                ValueIsValid = false;
            }
            else
            {
                ValueIsValid = true;
            }
        }

        public override void ClearValidation()
        {
            ValueIsValid = true;
        }

        #endregion
    }
}
