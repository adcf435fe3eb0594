/*
 * User control that hands its Model, Groupfilter and InnerActionCommand dependency properties to
 * an IValueListViewModel. It exposes the view model's property and check-result collections for
 * binding. The view model is resolved from the service locator on every Loaded and released on
 * Unloaded, which first clears its inputs. While the view model exists, coerce and change
 * callbacks push each new property value straight into it. CheckFailed reports whether any check
 * result concerns a property whose group matches Groupfilter as a regular expression.
 */
using CommonDAVFramework.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonDAVFramework.Helper;
using System.ComponentModel;

namespace CommonDAVFramework.View
{
    /// <summary>
    /// Interaction logic for ValueList.xaml
    /// </summary>
    public partial class ValueList : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Null before the first Loaded and after Unloaded; every callback checks for that.
        /// </summary>
        private IValueListViewModel viewModel;

        #region Constructor

        /// <summary>
        /// Loaded and Unloaded run on each attach to and detach from the visual tree, so the view
        /// model can be created and dropped many times over the control's life.
        /// </summary>
        public ValueList()
        {
            this.InitializeComponent();
            this.Unloaded += ValueList_Unloaded;
            this.Loaded += ValueList_Loaded;
        }

        #endregion Constructor

        #region Properties

        public object Model
        {
            get { return GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public string Groupfilter
        {
            get { return (string)GetValue(GroupfilterProperty); }
            set { SetValue(GroupfilterProperty, value); }
        }

        public ICommand InnerActionCommand
        {
            get { return (ICommand)GetValue(InnerActionCommandProperty); }
            set { SetValue(InnerActionCommandProperty, value); }
        }

        /// <summary>
        /// Computed from the view model rather than stored, so changes are only announced by hand,
        /// in ValueList_Loaded.
        /// </summary>
        public ObservableCollection<AbstractValueDescriptorViewModel> ElementList
        {
            get
            {
                if (viewModel == null) return null;
                return viewModel.Properties;
            }
        }

        /// <summary>
        /// Written only by CheckResults_CollectionChanged; starts as false.
        /// </summary>
        public bool CheckFailed
        {
            get { return (bool)GetValue(CheckFailedProperty); }
            set { SetValue(CheckFailedProperty, value); }
        }

        public ObservableCollection<CheckResult> CheckResultList
        {
            get
            {
                if (viewModel == null) return null;
                return viewModel.CheckResults;
            }
        }

        #endregion Properties

        #region Eventhandler

        /// <summary>
        /// Copies the three inputs into a newly resolved view model, announces both collections to
        /// bindings and subscribes to check results. It then evaluates the results once, so
        /// CheckFailed is correct before any collection change. Any exception, including a failed
        /// resolution, is swallowed, and the control can be left with no view model or with a
        /// partly set one.
        /// </summary>
        private void ValueList_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                viewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();

                viewModel.Groupfilter = this.Groupfilter;
                viewModel.InnerActionCommand = this.InnerActionCommand;
                viewModel.Model = this.Model;


                RaisePropertyChanged("ElementList");
                RaisePropertyChanged("CheckResultList");


                this.CheckResultList.CollectionChanged += CheckResults_CollectionChanged;
                // Passing null event arguments works because the handler never reads them.
                CheckResults_CollectionChanged(this, null);
            }
            catch { }
        }

        /// <summary>
        /// Clears the inputs before dropping the reference, so the view model no longer holds the
        /// model or command.
        /// </summary>
        private void ValueList_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.viewModel != null)
            {
                this.viewModel.Model = null;
                this.viewModel.InnerActionCommand = null;
                this.viewModel.Groupfilter = null;
                this.viewModel = null;
            }
        }

        #endregion Eventhandler

        #region Dependency Properties

        /// <summary>
        /// Each of the three input properties binds two-way by default and has both a coerce
        /// callback and a change callback that forward to the view model. A new value therefore
        /// reaches the view model twice: once during coercion and once after the change.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(object), typeof(ValueList), 
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, CoerceValueCallback = new CoerceValueCallback(CoerceModelProperty),PropertyChangedCallback = new PropertyChangedCallback(OnModelPropertyChanged)});

        public static readonly DependencyProperty GroupfilterProperty = DependencyProperty.Register("Groupfilter", typeof(string), typeof(ValueList), 
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, CoerceValueCallback = new CoerceValueCallback(CoerceGroupfilterProperty), PropertyChangedCallback = new PropertyChangedCallback(OnGroupfilterPropertyChanged) });

        public static readonly DependencyProperty InnerActionCommandProperty = DependencyProperty.Register("InnerActionCommand", typeof(ICommand), typeof(ValueList), 
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, CoerceValueCallback = new CoerceValueCallback(CoerceInnerActionCommandProperty), PropertyChangedCallback = new PropertyChangedCallback(OnInnerActionCommandPropertyChanged) });

        /// <summary>
        /// Output only, with no callbacks; the control itself writes it from the check results.
        /// </summary>
        public static readonly DependencyProperty CheckFailedProperty = DependencyProperty.Register("CheckFailed", typeof(bool), typeof(ValueList), 
            new FrameworkPropertyMetadata { DefaultValue = false });

        #endregion Dependency Properties

        #region ICLasses

        /// <summary>
        /// Coercion serves as a hook here: it forwards the value and returns it unchanged, as do
        /// the two coerce methods below.
        /// </summary>
        private static object CoerceInnerActionCommandProperty(DependencyObject d, object value)
        {
            ValueList vlv = (ValueList)d;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.InnerActionCommand = (ICommand)value;
            }
            return value;
        }

        private static object CoerceGroupfilterProperty(DependencyObject d, object value)
        {
            ValueList vlv = (ValueList)d;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.Groupfilter = (string)value;
            }
            return value;
        }

        private static object CoerceModelProperty(DependencyObject d, object value)
        {
            ValueList vlv = (ValueList)d;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.Model = value;
            }
            return value;
        }

        /// <summary>
        /// WPF calls change callbacks only when the effective value differs, while coercion also
        /// runs on explicit CoerceValue calls.
        /// </summary>
        public static void OnInnerActionCommandPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            ValueList vlv = (ValueList)sender;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.InnerActionCommand = (ICommand)e.NewValue;
            }
        }

        public static void OnModelPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            ValueList vlv = (ValueList)sender;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.Model = e.NewValue;
            }
        }

        public static void OnGroupfilterPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            ValueList vlv = (ValueList)sender;
            if (vlv != null && vlv.viewModel != null)
            {
                vlv.viewModel.Groupfilter = (string)e.NewValue;
            }
        }

        /// <summary>
        /// Treats Groupfilter as a regular expression, rebuilt on each call, and matches it against
        /// each property's GroupAttribute Group, passing "" as the fallback. For example, filter
        /// "^Net" with one result on a property grouped "Network" sets CheckFailed to true. Nothing
        /// happens while Groupfilter or the view model is null, so the previous CheckFailed stays.
        /// </summary>
        private void CheckResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (this.Groupfilter != null && this.viewModel != null)
            {
                Regex myRegex = new Regex(this.Groupfilter);
                // The collection is built only to be counted; the result is true when at least one
                // check result matches.
                var checkFailed = new ObservableCollection<CheckResult>(from cr in this.viewModel.CheckResults where cr.PropertyInfos.Any(
                    pi => myRegex.IsMatch(pi.GetAttributeValue<Attributes.GroupAttribute, string>(ga => ga.Group, ""))) select cr).Count() > 0;
                // Writes only on a real change, so the dependency property is not set needlessly.
                if (checkFailed != this.CheckFailed)
                {
                    this.CheckFailed = checkFailed;
                }
            }
        }

        #endregion ICLasses

        /// <summary>
        /// Plain notifications for ElementList and CheckResultList, which are computed and are not
        /// dependency properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
