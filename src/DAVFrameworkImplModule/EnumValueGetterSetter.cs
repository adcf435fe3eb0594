using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.I18n;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Choice-list editor for an enum property: values are filtered by a rule, sorted and shown
    /// with translated display names.
    /// </summary>
    public class EnumValueGetterSetter : AbstractEnumValueGetterSetter
    {

        #region private Mamber

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ObservableCollection<EnumItem> _possibleValues = null;
        private Type _currentEnumType = null;

        #endregion

        private List<EnumItem> _enumItemList = new List<EnumItem>();

        #region private Mamber
        private PropertyInfo pInfo = null;
        private object model;

        private Ii18nManager _i18nManager = null;
        private IEventAggregator _eventAggregator = null;

        private ResourceDictionary localizedResources = null;

        private Func<object, string> getValidValueRegex = null;
        #endregion


        public EnumValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            _possibleValues = new ObservableCollection<EnumItem>();
            this.pInfo = pInfo;
            IsReadOnly = this.pInfo.GetAttributeValue<ReadOnlyAttribute, bool>(x => x.IsReadOnly, false);
            if (!pInfo.CanWrite)
            {
                IsReadOnly = true;
            }
            _currentEnumType = this.pInfo.PropertyType;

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

            Type modelType = this.pInfo.DeclaringType;
            // Display names declared on the enum type are fixed text for every model.
            List<EnumItem> enumItemsOfEnumType = _currentEnumType.GetAttributeValues<EnumItemDisplayNameAttribute, EnumItem>(x => new EnumItem()
            {
                GetEnumDisplayName = obj => x.DisplayName,
                EnumValue = x.EnumValue,
                Order = x.Order
            });
            // Display names declared on the property may depend on the model, and take priority
            // over those on the enum type.
            List<EnumItem> enumItemsOfPropInfo = pInfo.GetAttributeValues<EnumItemDisplayNameAttribute, EnumItem>(x => new EnumItem()
            {
                GetEnumDisplayName = MagicMark.HandleMagicMark(modelType, x.DisplayName, x.DisplayName),
                EnumValue = x.EnumValue,
                Order = x.Order
            });

            _enumItemList.Clear();
            // Every enum value gets exactly one entry: property name first, then enum-type name,
            // else the enum member name itself.
            foreach (object enumValue in Enum.GetValues(_currentEnumType))
            {
                if (enumItemsOfPropInfo.Any(x => x.EnumValue.Equals(enumValue)))
                {
                    _enumItemList.Add(enumItemsOfPropInfo.First(x => x.EnumValue.Equals(enumValue)));
                }
                else if (enumItemsOfEnumType.Any(x => x.EnumValue.Equals(enumValue)))
                {
                    _enumItemList.Add(enumItemsOfEnumType.First(x => x.EnumValue.Equals(enumValue)));
                }
                else
                {
                    _enumItemList.Add(new EnumItem()
                    {
                        GetEnumDisplayName = x => Enum.GetName(_currentEnumType, enumValue),
                        EnumValue = enumValue
                    });
                }
            }

            // Without a ValidValueValidatorAttribute the rule is ".*", which the refresh treats as
            // "accept all".
            string regexStr = pInfo.GetAttributeValue<ValidValueValidatorAttribute, string>(x => x.TheRegex, ".*");
            getValidValueRegex = MagicMark.HandleMagicMark(modelType, regexStr, regexStr);
        }

        #region Event Handling

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
            {
                RaisePropertyChanged("Value");
            }

            // Any model change rebuilds the list, since the filter rule may depend on other model
            // properties.
            UpdateModelDependingValue();
        }
        #endregion

        #region protected methods

        protected virtual void UpdateModelDependingValue()
        {
            try
            {
                // The list is bound to the UI, so it is rebuilt on the GUI thread.
                UiTaskHandler.DoInGUISync(delegate ()
                {
                    _possibleValues.Clear();

                    string regexStr = getValidValueRegex(model);
                    // Compared as a literal text; a rule that merely matches everything in another
                    // form still goes through the regex path.
                    if (regexStr != ".*")
                    {
                        Regex validValueRegex = new Regex(regexStr);
                        // Items are sorted by Order, then by enum value, so items without an Order
                        // keep declaration-value order.
                        foreach (EnumItem enumItem in _enumItemList.OrderBy(x => x.Order).ThenBy(x => (x.EnumValue)))
                        {
                            Type underlyingType = Enum.GetUnderlyingType(enumItem.EnumValue.GetType());
                            // The rule is matched against the numeric value, not the name: for a
                            // member with value 3 the text tested is "3".
                            string valueString = Convert.ChangeType(enumItem.EnumValue, underlyingType).ToString();
                            if (validValueRegex.IsMatch(valueString))
                            {
                                _possibleValues.Add(enumItem);
                            }
                        }
                    }
                    else
                    {
                        foreach (EnumItem enumItem in _enumItemList.OrderBy(x => x.Order).ThenBy(x => (x.EnumValue)))
                        {
                            _possibleValues.Add(enumItem);
                        }
                    }
                });
            }
            catch (Exception exp)
            {
                // A bad rule or failing refresh is logged and leaves the list as far as it got.
                Log.Error(exp, exp);
            }

            LocalizeMetadata();

            RaisePropertyChanged("Value");
        }

        protected virtual void LocalizeMetadata()
        {
            foreach(EnumItem item in _possibleValues)
            {
                // Display names are resolved against the current model, then translated.
                item.EnumDisplayName = LocalizeString(item.GetEnumDisplayName(model));
            }
        }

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
            }
        }


        public override EnumItem Value
        {
            get
            {
                // Null when the model's current value is filtered out or not in the list, which
                // Validate reports as needing a new choice.
                if (PossibleValues.Any(x => x.EnumValue.Equals(pInfo.GetValue(model))))
                {
                    return PossibleValues.First(x => x.EnumValue.Equals(pInfo.GetValue(model)));
                }

                return null;
            }

            set
            {
                // A null selection, as when the list is cleared, never writes back to the model.
                if (value != null)
                {
                    pInfo.SetValue(model, Convert.ChangeType(value.EnumValue, pInfo.PropertyType));
                    RaisePropertyChanged("Value");
                }
            }
        }

        public override ObservableCollection<EnumItem> PossibleValues
        {
            get
            {
                return _possibleValues;
            }
            protected set
            {
                _possibleValues = value;
            }
        }


        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
            if (Value == null)
            {
                CheckResult result = new CheckResult();
                result.Message = _i18nManager.GetResourceDictionary(DAVFrameworkImplModule.ModuleKey)["lblSelectNewValue"] as string;
                result.PropertyInfos.Add(pInfo);
                checkResults.Add(result);
            }
        }

        public override void ClearValidation()
        {
        }

        #endregion
    }
}
