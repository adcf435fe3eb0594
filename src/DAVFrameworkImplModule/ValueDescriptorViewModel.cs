/*
 * Wraps one reflected property in a bindable view model whose label, description, unit, range
 * text, active and visible flags, icon and optional action are read from attributes on that
 * property. The constructor picks an editor object for the property's type and turns each
 * attribute text into a function of the model. LocalizeMetadata then calls those functions on the
 * current model and publishes the results. It runs whenever the model is assigned, one of the
 * model's properties changes, the culture or unit events fire, or ExternalCommand is set. Until
 * one of these happens, the defaults in the fields stay visible.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CommonUIInterfaces.I18n;
using CommonUIInterface.I18n;
using CommonUIInterface.GlobalResources;
using log4net;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// One instance serves one PropertyInfo. Model can be swapped later, and every swap
    /// re-evaluates all attribute-driven metadata against the new object.
    /// </summary>
    public class ValueDescriptorViewModel : AbstractValueDescriptorViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The object that owns the property. It is passed to every getter function, so it may be
        /// null before Model is assigned.
        /// </summary>
        private object _model;
        private PropertyInfo _pInfo;
        /// <summary>
        /// Stays null unless the declaring type carries I18NAttribute and an i18n manager is given;
        /// LocalizeString then returns keys unchanged.
        /// </summary>
        private ResourceDictionary localizedResources;
        private GlobalResourceDictionary grd;

        protected Ii18nManager _i18nManager;
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// Each function maps the current model to a string. The constructor builds them from
        /// attribute text, and LocalizeMetadata calls them; a null function makes LocalizeMetadata
        /// skip that piece of metadata.
        /// </summary>
        private Func<object, string> getDisplayName;
        private Func<object, string> getDescription;
        private Func<object, string> getUnit;
        private Func<object, string> getActive;
        private Func<object, string> getActionName;
        private Func<object, string> getActionTooltip;
        private Func<object, string> getRangeMin;
        private Func<object, string> getRangeMax;
        private Func<object, string> getIcon;
        private Func<object, string> getVisible;

        /// <summary>
        /// These placeholders are what the UI shows until LocalizeMetadata first runs, since the
        /// constructor never calls it.
        /// </summary>
        private string _description = "Description";
        private string _displayName = "DisplayName";
        private string _unit = "Unit";
        private string _validationInfo = "";
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, until getVisible is evaluated.
        /// </summary>
        private Visibility _visible;
        private bool _actionAvailable = false;
        private string _actionKey;
        private string _actionName = "";
        private string _actionTooltip = "";
        private bool _active = true;
        private Brush _icon;

        private ICommand _actionCommand;
        private ICommand _externalCommand;

        /// <summary>
        /// The type-specific editor. It is null for arrays and for types outside the constructor's
        /// list, such as long or decimal, so every use checks for null.
        /// </summary>
        private AbstractValueGetterSetter _value;
        /// <summary>
        /// Starts as an empty collection, but Validate may later replace it with null.
        /// </summary>
        private ObservableCollection<CheckResult> _checkResults = new ObservableCollection<CheckResult>();
        private string _groupName;

        /// <summary>
        /// Only sets up the editor, the resource lookup, the event subscriptions and the getter
        /// functions; no metadata is evaluated here.
        /// </summary>
        public ValueDescriptorViewModel(PropertyInfo pInfo, GlobalResourceDictionary grd, 
            Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            this.grd = grd;

            _pInfo = pInfo;
            _i18nManager = i18nManager;
            _eventAggregator = eventAggregator;

            Type type = _pInfo.PropertyType;

            // Array properties get no editor at all, whatever attributes they carry.
            if (!(type.IsArray))
            {
                // Attribute-based editors take priority over type-based ones. For example, an int
                // property marked with SelectionAttribute gets a SelectionValueGetterSetter, not a
                // numeric editor.
                if (_pInfo.GetCustomAttribute<SelectionAttribute>() != null)
                {
                    this.Value = new SelectionValueGetterSetter(pInfo, i18nManager, eventAggregator);
                }
                else if (_pInfo.GetCustomAttribute<IsPasswordAttribute>() != null)
                {
                    this.Value = new PasswordValueGetterSetter(pInfo, i18nManager, eventAggregator);
                }
                else if (_pInfo.GetCustomAttribute<ConfirmPasswordAttribute>() != null)
                {
                    this.Value = new ConfirmPasswordValueGetterSetter(pInfo, i18nManager,eventAggregator);
                }
                else
                {
                    // Only these seven primitive types get the numeric editor. Types such as long
                    // or decimal fall through every branch and leave Value null.
                    if (type == typeof(float) ||
                        type == typeof(double) ||
                        type == typeof(int) ||
                        type == typeof(uint) ||
                        type == typeof(short) ||
                        type == typeof(ushort) ||
                        type == typeof(byte))
                    {
                        this.Value = new NumericValueGetterSetter(pInfo, i18nManager,eventAggregator);
                    }
                    else if (type == typeof(string) || type == typeof(DateTime))
                    {
                        this.Value = new StringValueGetterSetter(pInfo, i18nManager,eventAggregator);
                    }
                    else if (type == typeof(bool))
                    {
                        this.Value = new BooleanValueGetterSetter(pInfo, i18nManager,eventAggregator);
                    }
                    else if (type.IsEnum)
                    {
                        this.Value = new EnumValueGetterSetter(pInfo, i18nManager, eventAggregator);
                    }
                }
            }
            // Any exception from the attribute lookup, the resource request or either subscription
            // is swallowed. Construction then continues, possibly with localizedResources still
            // null or without culture and unit updates.
            try
            {
                I18NAttribute i18nAttr = pInfo.DeclaringType.GetCustomAttribute<I18NAttribute>();

                // 如果该属性本身定义了I18NAttribute（多国化资源文件的存放地址，具体使用需要参考其描述）
                // 且存在一个有效的_i18nManager，则获得相应的 ResourceDictionary ,这样可以支持对属性单位的多国化。
                if (i18nAttr != null && _i18nManager != null)
                {
                    // The resource dictionary is fetched once, per module id. Later lookups in
                    // LocalizeString read this same dictionary.
                    localizedResources = _i18nManager.GetResourceDictionary(i18nAttr.ModuleId);
                }

                // 订阅全局的消息，用来在系统的语言进行切换时更新在本属性的DisplayName及Description等与语言相关的元素。
                _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
                // 订阅Unit更改的Event
                _eventAggregator.GetEvent<UnitChangedEvent>().Subscribe(OnUnitChanged);
            }
            catch (Exception)
            {
            }


            string attrValueString = "";
            var moduleType = _pInfo.DeclaringType;

            // Both DisplayName and Description fall back to the property name when their attribute
            // is absent. The same text is passed as both arguments to HandleMagicMark.
            attrValueString = _pInfo.GetAttributeValue<DisplayNameAttribute, string>((x) => x.DisplayName, _pInfo.Name);
            getDisplayName = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            attrValueString = _pInfo.GetAttributeValue<DescriptionAttribute, string>((x) => x.Description, _pInfo.Name);
            getDescription = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            // An absent UnitAttribute yields an empty unit key, so getUnit is never null after
            // construction.
            attrValueString = _pInfo.GetAttributeValue<UnitAttribute, string>((x) => x.Unit, "");
            getUnit = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            // Active and Visible default to the text "true" when their attributes are absent. A
            // property without them is active, visible and validated.
            attrValueString = _pInfo.GetAttributeValue<ActiveAttribute, string>((x) => x.Active, "true");
            getActive = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            // The action's name and tooltip become functions here. The command itself is created
            // later in LocalizeMetadata, because it depends on the model and on ExternalCommand.
            ActionHookAttribute actionHookAttribute = _pInfo.GetCustomAttribute<ActionHookAttribute>();
            if (actionHookAttribute != null)
            {
                this.ActionAvailable = true;
                this.getActionName = MagicMark.HandleMagicMark<string>(moduleType,
                                                    actionHookAttribute.ActionName, actionHookAttribute.ActionName);
                this.getActionTooltip = MagicMark.HandleMagicMark<string>(moduleType,
                                                    actionHookAttribute.ActionTooltip, actionHookAttribute.ActionTooltip);

                // _actionKey being non-null is the marker LocalizeMetadata uses to decide whether
                // to build an ActionCommand.
                _actionKey = actionHookAttribute.ActionKey;
            }
            else
            {
                this.ActionAvailable = false;
                _actionKey = null;
                getActionName = null;
                getActionTooltip = null;
            }

            // Without a RangeValidatorAttribute both range functions stay null, and ValidationInfo
            // keeps its empty initial value.
            RangeValidatorAttribute rangeValidatorAttribute = _pInfo.GetCustomAttribute<RangeValidatorAttribute>();
            if (rangeValidatorAttribute != null)
            {
                this.getRangeMax = MagicMark.HandleMagicMark<string>(moduleType, rangeValidatorAttribute.Max, rangeValidatorAttribute.Max);
                this.getRangeMin = MagicMark.HandleMagicMark<string>(moduleType, rangeValidatorAttribute.Min, rangeValidatorAttribute.Min);
            }

            attrValueString = _pInfo.GetAttributeValue<IconAttribute, string>((x) => x.Icon, "");
            getIcon = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            // Visibility is stored as text and compared case-insensitively with "true" later. Any
            // other text, such as "false" or "no", collapses the property.
            attrValueString = _pInfo.GetAttributeValue<VisibleAttribute, string>((x) => x.Visible, "true");
            getVisible = MagicMark.HandleMagicMark<string>(moduleType, attrValueString, attrValueString);

            // 解析GroupAttribute
            attrValueString = _pInfo.GetAttributeValue<GroupAttribute, string>((x) => x.Group, "");
            // The group is read once as plain attribute text. Unlike the other metadata, it does
            // not go through HandleMagicMark and is not re-evaluated when the model changes.
            this.GroupName = attrValueString;

        }

        /// <summary>
        /// The culture string is ignored. The new language is picked up through the resource
        /// dictionary and the i18n manager during the re-evaluation.
        /// </summary>
        private void OnCurrentCultureChanged(string culture)
        {
            LocalizeMetadata();
        }

        private void OnUnitChanged(string unit)
        {
            LocalizeMetadata();
        }

        /// <summary>
        /// Recomputes every derived property from the current _model. Setters that compare with the
        /// old value keep unchanged items from raising PropertyChanged on each pass.
        /// </summary>
        private void LocalizeMetadata()
        {
            if (getDisplayName != null)
                this.DisplayName = LocalizeString(getDisplayName(_model));
            if (getDescription != null)
                this.Description = LocalizeString(getDescription(_model));
            if (getUnit != null)
            {
                // The unit goes both to the editor and to this view model. With an i18n manager,
                // the key is first turned into a unit name; without one, the raw key is used.
                string srcUnitKey = getUnit(_model);
                // A property whose type matched no editor (arrays, or types outside the list) has
                // a null Value, so only this view model's Unit is set for it.
                if (_i18nManager != null)
                {
                    if (Value != null)
                        Value.Unit = _i18nManager.GetUnitName(srcUnitKey);
                    this.Unit = _i18nManager.GetUnitName(srcUnitKey);
                }
                else
                {
                    if (Value != null)
                        Value.Unit = srcUnitKey;
                    this.Unit = srcUnitKey;
                }
            }

            // Range bounds are attribute text parsed with the invariant culture, so "0.5" is read
            // correctly even under a comma-decimal culture. Each bound is then converted for the
            // current unit key.
            if (getRangeMin != null && getRangeMax != null)
            {
                var min = (double)_i18nManager.ConvertValue( Convert.ToDouble(getRangeMin(_model), CultureInfo.InvariantCulture) ,getUnit(_model));
                var max = (double)_i18nManager.ConvertValue(Convert.ToDouble(getRangeMax(_model), CultureInfo.InvariantCulture), getUnit(_model));
                // Bounds are shown with at most three decimals. For example, converted bounds
                // 1.23456 and 10 with unit "mm" give "1.235 ... 10 mm".
                ValidationInfo = String.Format("{0:0.###} ... {1:0.###} {2}", min, max, Unit);
            }

            // Convert.ToBoolean accepts only "true" or "false", in any case. Other text from
            // getActive throws a FormatException here.
            if (getActive != null)
                this.Active = Convert.ToBoolean(getActive(_model));

            // Visibility is re-evaluated on every model change, so an attribute text that depends
            // on the model can hide or show the property at run time.
            if (getVisible != null)
                this.Visible = getVisible(_model).Equals("true", StringComparison.InvariantCultureIgnoreCase) ? Visibility.Visible : Visibility.Collapsed;


            // The action command is rebuilt on every re-evaluation. Its bindings receive a new
            // DelegateCommand each time a model property changes.
            if (_actionKey != null)
            {
                this.ActionName = LocalizeString(getActionName(_model));
                this.ActionTooltip =
                    getActionTooltip == null ? "" :
                    LocalizeString(getActionTooltip(_model));
                // Both lambdas read ExternalCommand at call time and wrap the action key with the
                // model current at that moment in a new ActionHookEvent.
                if (this.ExternalCommand != null)
                {
                    this.ActionCommand = new DelegateCommand(() => ExternalCommand.Execute(new ActionHookEvent(_actionKey, _model)),
                        () => ExternalCommand.CanExecute(new ActionHookEvent(_actionKey, _model)));
                }
                else
                {
                    // With no external command, the action is shown but disabled, because
                    // CanExecute always returns false.
                    this.ActionCommand = new DelegateCommand(() => { }, () => { return false; });
                }
            }

            // A missing or empty icon key, a key not found in the global dictionary, or a resource
            // that is not a Brush all end with Icon set to null.
            if (getIcon != null)
            {
                string iconKey = getIcon(_model);
                if (!string.IsNullOrEmpty(iconKey))
                {
                    if (grd.DeepContains(iconKey))
                    {
                        this.Icon = grd[iconKey] as Brush;
                    }
                    else
                    {
                        this.Icon = null;
                    }

                }
                else
                {
                    this.Icon = null;
                }
            }
        }

        /// <summary>
        /// Looks the key up in the module's dictionary and falls back to the key itself. For
        /// example, an absent key "Speed" or a non-string resource returns "Speed".
        /// </summary>
        protected string LocalizeString(string key)
        {
            String value = null;
            if (localizedResources != null && localizedResources.Contains(key) && localizedResources[key] != null)
            {
                value = localizedResources[key] as String;
            }

            return value != null ? value : key;
        }

        #region Overrides


        /// <summary>
        /// Like most setters here, this one is protected, so only LocalizeMetadata updates the
        /// value from outside subclasses.
        /// </summary>
        public override string Description
        {
            get { return _description; }
            protected set
            {
                if (_description != value)
                    SetProperty<string>(ref _description, value, "Description");
            }
        }

        public override string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                if (_displayName != value)
                    SetProperty<string>(ref _displayName, value, "DisplayName");
            }
        }

        public override bool Active
        {
            get { return _active; }
            protected set
            {
                if (_active != value)
                {
                    SetProperty<bool>(ref _active, value, "Active");
                    // Keeps the editor's Active state in step. It runs only on an actual change,
                    // so the editor is never told about the initial true value.
                    if (Value != null)
                        this.Value.Active = value;
                }
            }
        }

        public override string Unit
        {
            get { return _unit; }
            protected set
            {
                if (_unit != value)
                    SetProperty<string>(ref _unit, value, "Unit");
            }
        }

        public override string ValidationInfo
        {
            get { return _validationInfo; }
            protected set
            {
                if (_validationInfo != value)
                    SetProperty<string>(ref _validationInfo, value, "ValidationInfo");
            }
        }


        /// <summary>
        /// The only public metadata setter besides Model and ExternalCommand, so callers may
        /// regroup a property after construction.
        /// </summary>
        public override string GroupName
        {
            get { return _groupName; }
            set
            {
                if (_groupName != value)
                    SetProperty<string>(ref _groupName, value, "GroupName");
            }

        }

        /// <summary>
        /// 描述该属性的对象
        /// 如果该对象实现了 INotifyPropertyChanged 接口， 而且本类中使用参数记录下描述条件
        /// （如UnitAttribute的参数Unit，Group），则能够根据应用对象的某些属性的变化来动态调整。
        /// 这样在UI中通过绑定的方式能够提供丰富的界面。由于实际使用对象是运行时确定，所以在此无法完全实现。
        /// </summary>
        public override object Model
        {
            get { return _model; }
            set
            {
                // The old model's handler is removed before the field changes; otherwise the old
                // object would keep triggering re-evaluation of the new one.
                // PropertyChangedEventManager holds handlers weakly, so this view model does not
                // keep the model alive.
                if (_model != null && _model is INotifyPropertyChanged )
                {
                    PropertyChangedEventManager.RemoveHandler(_model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }

                _model = value;

                // 对于要求是动态语言的，可以使用更通用的接口 INotifyPropertyChanged, 而不使用IIPStorable
                if (_model is INotifyPropertyChanged)
                {
                    // An empty property name subscribes to changes of every property, so any model
                    // change re-runs LocalizeMetadata.
                    PropertyChangedEventManager.AddHandler(_model as INotifyPropertyChanged, ModelPropertyChanged, string.Empty);
                }
                // The editor gets the new model before metadata is re-evaluated. LocalizeMetadata
                // can then set the editor's Unit and Active against the same object.
                if (Value != null)
                {
                    Value.Model = Model;
                }

                // Virtual hook. Subclasses that override it without calling the base method stop
                // metadata from refreshing on model assignment.
                UpdateModelDependingValue();
            }
        }

        protected virtual void UpdateModelDependingValue()
        {
            LocalizeMetadata();
        }

        private void ModelPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            LocalizeMetadata();
        }

        /// <summary>
        /// Set only by the constructor's editor selection; it raises no PropertyChanged.
        /// </summary>
        public override AbstractValueGetterSetter Value
        {
            get { return _value; }
            protected set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Reflects only whether ActionHookAttribute was present. Whether the action can actually
        /// run is decided by ActionCommand.
        /// </summary>
        public override bool ActionAvailable
        {
            get
            {
                return _actionAvailable;
            }
            protected set
            {
                // Prism's SetProperty itself skips equal values, so these setters need no explicit
                // comparison.
                SetProperty<bool>(ref _actionAvailable, value, "ActionAvailable");
            }
        }

        public override string ActionName
        {
            get
            {
                return _actionName;
            }

            protected set
            {
                SetProperty<string>(ref _actionName, value, "ActionName");
            }
        }

        public override ICommand ActionCommand
        {
            get
            {
                return _actionCommand;
            }

            protected set
            {
                SetProperty<ICommand>(ref _actionCommand, value, "ActionCommand");
            }
        }

        public override string ActionTooltip
        {
            get
            {
                return _actionTooltip;
            }

            protected set
            {
                SetProperty<string>(ref _actionTooltip, value, "ActionTooltip");
            }
        }

        public override Brush Icon
        {
            get
            {
                return _icon;
            }

            protected set
            {
                SetProperty<Brush>(ref _icon, value, "Icon");
            }
        }

        /// <summary>
        /// 基于可见性条件来说决定属性在UI中的可见性
        /// </summary>
        public override Visibility Visible
        {
            get { return _visible; }
            protected set
            {
                if (_visible != value)
                    SetProperty<Visibility>(ref _visible, value, "Visible");
            }
        }

        /// <summary>
        /// Setting this rebuilds ActionCommand through a full LocalizeMetadata pass. A command
        /// assigned before Model is set runs with a null model until a model arrives.
        /// </summary>
        public ICommand ExternalCommand
        {
            get { return _externalCommand; }
            set
            {
                _externalCommand = value;
                LocalizeMetadata();
                // Raised again explicitly, although the ActionCommand setter inside
                // LocalizeMetadata already notifies whenever a new command is created.
                base.RaisePropertyChanged("ActionCommand");
            }
        }

        /// <summary>
        /// The shared checkResults collection is filled by the editor. This view model then keeps
        /// only the results whose PropertyInfos contain a property with the same name.
        /// </summary>
        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
            ObservableCollection<CheckResult> myResult = null;
            bool toCheck = false;

            // Validation runs only when both the active and the visible texts equal "true",
            // case-insensitively. An inactive or hidden property has its editor's validation
            // cleared instead.
            if (getActive != null)
                toCheck = getActive(_model).Equals("true", StringComparison.InvariantCultureIgnoreCase);

            // check visibility
            if (toCheck && getVisible != null)
                toCheck = getVisible(_model).Equals("true", StringComparison.InvariantCultureIgnoreCase);

            if (toCheck)
            {
                if (Value != null)
                    Value.Validate(checkResults);
                try
                {
                    // Matching is by property name only, so results for a same-named property of
                    // another type also match. Distinct drops repeated entries according to
                    // CheckResult's equality.
                    foreach (var item in checkResults.Where((x) => x.PropertyInfos.Any((y) => y.Name == _pInfo.Name)).Distinct())
                    {
                        if (myResult == null)
                            myResult = new ObservableCollection<CheckResult>();
                        myResult.Add(item);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    Log.Error(ex);
                }
            }
            else
            {
                if (Value != null)
                    Value.ClearValidation();
            }
            // CheckResults becomes null, not empty, when nothing matched or the property was
            // skipped. Bindings and callers must handle null.
            CheckResults = myResult;
        }


        /// <summary>
        /// Holds only this property's results from the last Validate call, while the collection
        /// passed to Validate holds results for all properties.
        /// </summary>
        public override ObservableCollection<CheckResult> CheckResults
        {
            get { return _checkResults; }
            protected set
            {
                SetProperty<ObservableCollection<CheckResult>>(ref _checkResults, value, "CheckResults");
            }
        }

        #endregion
    }

}
