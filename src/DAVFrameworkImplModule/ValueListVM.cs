/*
 * Turns a model object's public properties into a list of ValueDescriptorViewModel entries and
 * keeps the validation results for them. Setting Model moves the weak property-change subscription
 * to the new object, binds its methods marked with CrossCheckMethodAttribute as delegates, updates
 * the element list and revalidates. Every model property change, culture change or unit change
 * reruns ValueListVM_PropertyChanged, which rebuilds CheckResults from the cross checks and each
 * descriptor and sets CheckLevel to the worst level. Changing Groupfilter or InnerActionCommand
 * also calls UpdateElementList, which rebuilds the list only when the model type or group filter
 * changed and otherwise points the existing descriptors at the current model and command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using System.Windows;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonDAVFramework.Helper;
using Prism.Events;
using System.Text.RegularExpressions;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.CustomPanels;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// The NonShared policy makes MEF create a separate instance for each import, so each list
    /// keeps its own model, filter and results.
    /// </summary>
    [Export(typeof(IValueListViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [I18N("DAVFrameworkImplModule")]
    public class ValueListVM : BindableBase, IValueListViewModel
    {
        /// <summary>
        /// One collection instance is kept for the object's lifetime and only cleared and refilled,
        /// so bindings to Properties see changes rather than a new collection.
        /// </summary>
        private readonly ObservableCollection<AbstractValueDescriptorViewModel> _properties = new ObservableCollection<AbstractValueDescriptorViewModel>();
        
        /// <summary>
        /// Delegates bound to the current model instance; null until a model is first set.
        /// </summary>
        private List<Func<CheckResult>> crossCheckMethods;
        
        private readonly ObservableCollection<CheckResult> checkResults = new ObservableCollection<CheckResult>();
        ResourceDictionary _resourceDictionary = new ResourceDictionary();
        public ValueListVM()
        {
            _resourceDictionary.Source = new Uri("/DeviceUtility;component/src/DAVFrameworkImplModule/DN_V_U_R.xaml", UriKind.RelativeOrAbsolute);
            // Both services come from ServiceLocator.Current, so the locator has to be configured
            // before an instance is built.
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // subscribe to events..
            _eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            _eventAggregator.GetEvent<CommonUIInterface.I18n.UnitChangedEvent>().Subscribe(OnUnitChanged);
        }

        /// <summary>
        /// A unit or culture change reruns every check with no sender or event data, rebuilding
        /// CheckResults and CheckLevel.
        /// </summary>
        private void OnUnitChanged(string unit)
        {
            ValueListVM_PropertyChanged(this, null);
        }
        private void OnCurrentCultureChanged(string currentCulture)
        {
            ValueListVM_PropertyChanged(this, null);
        }

        /// <summary>
        /// The group filter that the last rebuild used; UpdateElementList compares against it to
        /// decide whether to rebuild.
        /// </summary>
        private string _oldGroupFilter = null;

        public ObservableCollection<AbstractValueDescriptorViewModel> Properties
        {
            get { return _properties; }
        }

        public ObservableCollection<CheckResult> CheckResults {get{return checkResults;}}

        private object _model;

        public object Model
        {
            get { return _model; }
            set
            {
                // The previous model's handler is removed first so its later changes stop
                // triggering checks for this list.
                if (_model != null && _model is INotifyPropertyChanged)
                {
                    PropertyChangedEventManager.RemoveHandler(_model as INotifyPropertyChanged, ValueListVM_PropertyChanged, string.Empty);
                }
                _model = value;
                if (_model != null)
                {
                    // Every public method carrying CrossCheckMethodAttribute is bound to the model
                    // as a Func<CheckResult>; CreateDelegate throws when a marked method's
                    // signature does not fit, so such methods must take no parameters and return a
                    // CheckResult.
                    crossCheckMethods = _model.GetType().GetMethods().Where(x => x.GetCustomAttribute<CrossCheckMethodAttribute>() != null).Select(mi => (Func<CheckResult>)mi.CreateDelegate(typeof(Func<CheckResult>), _model)).ToList();
                    if (_model is INotifyPropertyChanged)
                    {
                        // An empty property name makes PropertyChangedEventManager report changes
                        // to every property of the model.
                        PropertyChangedEventManager.AddHandler(_model as INotifyPropertyChanged, ValueListVM_PropertyChanged, string.Empty);
                    }
                    // neues Model
                    UpdateElementList(_model, _groupFilter, _innerActionCommand);
                    // Validation runs after the list is rebuilt or re-targeted, so each descriptor
                    // checks against the new model.
                    ValueListVM_PropertyChanged(this, null);
                }
                else
                {
                    // A null model empties the list, since CreateElementList returns no entries
                    // for null; CheckResults keeps its previous contents.
                    UpdateElementList(_model, _groupFilter, _innerActionCommand);
                }
            }
        }

        /// <summary>
        /// Clears the results, adds each non-null cross-check result first, then lets every
        /// descriptor validate against that same collection, and finally sets CheckLevel to the
        /// worst level found; sender and event data are not read.
        /// </summary>
        public void ValueListVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            checkResults.Clear();
            if (crossCheckMethods != null)
            {
                foreach (var cm in crossCheckMethods)
                {
                    var cr = cm();
                    if (cr != null)
                    {
                        checkResults.Add(cr);
                    }
                }
            }
            foreach (var dp in Properties)
            {
                dp.Validate(checkResults);
            }
            CheckLevel = CheckResult.GetWorst(checkResults.Select(x => x.Level));
        }

        string _groupFilter;

        /// <summary>
        /// Holds a regular-expression pattern matched against each property's group name; setting
        /// it updates the list right away.
        /// </summary>
        public string Groupfilter
        {
            get { return _groupFilter; }
            set
            {
                _groupFilter = value;
                UpdateElementList(_model, _groupFilter, _innerActionCommand);
            }
        }

        /// <summary>
        /// Rebuilds the descriptors when there is no previous model type, the model is null, its
        /// type changed or the group filter changed; assigning another model of the same type with
        /// the same filter keeps the descriptors and only swaps their model and command.
        /// </summary>
        private void UpdateElementList(object newModel, string groupfilter, ICommand _innerActionCommand)
        {
            // does we have to update the properytlist??
            if (_modelType == null || newModel == null || _modelType != newModel.GetType() || _oldGroupFilter != groupfilter)
            {
                _oldGroupFilter = groupfilter;
                if (newModel != null)
                {
                    _modelType = newModel.GetType();
                }
                else
                {
                    _modelType = null;
                }
                _properties.Clear();
                foreach (var r in ValueListVM.CreateElementList(newModel, _groupFilter, _innerActionCommand))
                {
                    _properties.Add(r);
                }
            }
            else
            {
                // Reusing descriptors keeps the list order and any bindings to the entries
                // themselves.
                foreach (var dp in _properties)
                {
                    dp.Model = newModel;
                    if (dp is ValueDescriptorViewModel)
                    {
                        (dp as ValueDescriptorViewModel).ExternalCommand = _innerActionCommand;
                    }
                }
            }
        }


        public static ObservableCollection<AbstractValueDescriptorViewModel> CreateElementList(object model, string groupFilter, ICommand _innerActionCommand, Func<PropertyInfo, bool> filter=null)
        {
            GlobalResourceDictionary tmpDictionary = new GlobalResourceDictionary();
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            IEventAggregator _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
 
            ObservableCollection<AbstractValueDescriptorViewModel> ret = new ObservableCollection<AbstractValueDescriptorViewModel>();
            Regex gfRegex;
            // A null or empty filter becomes ^$, which matches only the empty group name, so only
            // properties without a GroupAttribute are listed.
            if (string.IsNullOrEmpty(groupFilter))
            {
                gfRegex = new Regex("^$");
            }
            else
            {
                // The pattern is not anchored, so a filter of Motor matches groups Motor and
                // MotorLimits but not ungrouped properties; an invalid pattern makes the Regex
                // constructor throw.
                gfRegex = new Regex(groupFilter);
            }

            if (model != null)
            {
                // Properties pass the optional predicate and are sorted by the OrderAttribute
                // value with 0 as the fallback; OrderBy is stable, so ties keep the order
                // GetProperties returns.
                var properties = model.GetType().GetProperties().Where(ele => filter==null || filter(ele)).OrderBy(ele => ele.GetAttributeValue((OrderAttribute y) => y.Order, 0));

                foreach (PropertyInfo propInfo in properties)
                {
                    GroupAttribute ga = propInfo.GetCustomAttribute<GroupAttribute>();
                    string groupName = ga != null ? ga.Group : "";
                    if (gfRegex.IsMatch(groupName))
                    {
                        // Only these exact types, enums and properties marked with
                        // SelectionAttribute get an entry; nullable forms such as int? match none
                        // of the type tests and are skipped unless marked.
                        if (propInfo.PropertyType == typeof(float) || propInfo.PropertyType == typeof(double) || propInfo.PropertyType == typeof(int) || propInfo.PropertyType == typeof(uint) || propInfo.PropertyType == typeof(short) || propInfo.PropertyType == typeof(ushort) || propInfo.PropertyType == typeof(byte) || propInfo.PropertyType == typeof(string) || propInfo.PropertyType == typeof(System.DateTime) || propInfo.PropertyType == typeof(bool) || propInfo.PropertyType.IsEnum || propInfo.GetCustomAttribute<SelectionAttribute>() != null)
                        {
                            // Every entry in one list shares the same new GlobalResourceDictionary
                            // and receives the model, command and group name.
                            ret.Add(new ValueDescriptorViewModel(propInfo, tmpDictionary, i18nManager, _eventAggregator) { Model = model, ExternalCommand = _innerActionCommand, GroupName = groupName });
                        }
                    }
                }
            }
            return ret;
        }

        public ICommand InnerActionCommand
        {
            get { return _innerActionCommand; }
            set
            {
                _innerActionCommand = value;
                // Descriptors receive the new command either through a rebuild or by re-targeting
                // the existing ones.
                UpdateElementList(_model, _groupFilter, _innerActionCommand);
                RaisePropertyChanged("InnerActionCmd");
            }
        }


        private CheckLevel _checkLevel = CheckLevel.Unknown;

        /// <summary>
        /// Type of the model used for the last rebuild; null forces the next update to rebuild.
        /// </summary>
        private Type _modelType = null;

        public CheckLevel CheckLevel
        {
            get { return _checkLevel; }
            private set
            {
                // PropertyChanged is raised only when the worst level actually changes; the level
                // starts as Unknown.
                if (_checkLevel != value)
                {
                    SetProperty(ref _checkLevel, value);
                }
            }
        }

        private Ii18nManager i18nManager;
        private IEventAggregator _eventAggregator;
        private ICommand _innerActionCommand;
    }
}
