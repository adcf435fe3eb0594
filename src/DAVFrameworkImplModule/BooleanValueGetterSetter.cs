using System;
using System.ComponentModel;
using System.Linq;

using System.Collections.ObjectModel;
using System.Reflection;

using System.Windows;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.UiTaskHandler;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.I18n;
using Prism.Events;
using CommonUIInterface.I18n;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Editor for a yes/no field bound directly to a bool property.
    /// </summary>
    public class BooleanValueGetterSetter : AbstractBooleanValueGetterSetter
    {
        #region private Member

        private PropertyInfo pInfo = null;
        private object model;

        private Ii18nManager _i18nManager = null;
        private IEventAggregator _eventAggregator = null;

        private ResourceDictionary localizedResources = null;

        #endregion


        public BooleanValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            this.pInfo = pInfo;
            // Read-only comes from ReadOnlyAttribute (default false) and is forced on when the
            // property has no setter.
            IsReadOnly = this.pInfo.GetAttributeValue<ReadOnlyAttribute, bool>(x => x.IsReadOnly, false);
            if (!pInfo.CanWrite)
            {
                IsReadOnly = true;
            }

            // Failures while wiring translations or the culture event are swallowed; the editor
            // then works without them.
            try
            {
                _i18nManager = i18nManager;
                I18NAttribute i18nAttribute = pInfo.DeclaringType.GetCustomAttribute<I18NAttribute>();
                if (i18nAttribute != null && _i18nManager != null)
                {
                    localizedResources = _i18nManager.GetResourceDictionary(i18nAttribute.ModuleId);
                }

                _eventAggregator = eventAggregator;
                _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            }
            catch
            {
            }
        }

        #region Event Handling

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the bound property raises Value; other changes only re-run
            // localization.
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
        /// Returns the key itself when no translated string exists for it.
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
                // Unhook the previous model through the weak event manager before switching, so
                // old models stop updating this editor.
                if (model != null && model is INotifyPropertyChanged)
                {
                    PropertyChangedEventManager.RemoveHandler(model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }

                model = value;

                if (model is INotifyPropertyChanged)
                {
                    PropertyChangedEventManager.AddHandler(model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }

                UpdateModelDependingValue();

                RaisePropertyChanged("Model");

                RaisePropertyChanged("Value");
            }
        }


        public override bool Value
        {
            get
            {
                if (model != null && pInfo != null)
                {
                    // Casts directly, so the property must hold a bool; a null value from a
                    // nullable property would throw here.
                    return (bool)pInfo.GetValue(model);
                }

                // Without a model the field shows false.
                return false;
            }

            set
            {
                if (model != null && pInfo != null)
                {
                    pInfo.SetValue(model, value);
                }
            }
        }

        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
        }

        public override void ClearValidation()
        {
        }

        #endregion
    }
}
