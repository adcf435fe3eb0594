/*
 * Provides the view-model base for one numbered digital output subpart. It holds the subpart's
 * display name, alert and danger source addresses, enabled and changed flags, check level and the
 * device being edited, and raises change notifications for most of them. Derived types supply the
 * group name, default limits and reading and writing of an AtgContainer. The generic subclass
 * binds the subpart to a feeder measurement of type T. When the feeder matches, it creates a value
 * list view model from the service locator, points that list at this object and mirrors the list's
 * CheckLevel into its own.
 */
using System;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using System.Windows.Input;
using WendyProfileModule.Interfaces;
using CommonServiceLocator;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.ComponentsDatabase;
using Prism.Mvvm;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    public abstract class AbstractDigitalOutputSubpartViewModel : BindableBase
   {
        public AbstractDigitalOutputSubpartViewModel(int number)
        {
            this.number = number;
        }

      private IValueListViewModel _valueListViewModel;
      /// <summary>
      /// One command object is exposed twice: as the concrete InnerActionCmd to derived types so
      /// they can add handlers, and as a plain ICommand for binding and for the value list.
      /// </summary>
      private InnerActionCmd _actionCmd = new InnerActionCmd();
      protected int number;
      
      public int Number
      {
         get { return number; }
      }
      private String _displayName;
      private BlockAddress _alertSource;
      private BlockAddress _dangerSource;
      private bool _functionEnabled;
      private bool _hasChanges;

      private CheckLevel _checkLevel;
      private IConfigurableDevice _editorDeviceContext;
      public IValueListViewModel ValueListViewModel
      {
         get { return _valueListViewModel; }
         protected set { _valueListViewModel = value; }
      }

      public String DisplayName
      {
         get { return _displayName; }
         protected set
         {
            _displayName = value;
            RaisePropertyChanged(nameof(DisplayName));
         }
      }
      public BlockAddress AlertSource
      {
         get { return _alertSource; }
         protected set { _alertSource = value; }
      }
      public BlockAddress DangerSource
      {
         get { return _dangerSource; }
         protected set { _dangerSource = value; }
      }

      public virtual bool FunctionEnabled
      {
         get { return _functionEnabled; }
         set
         {
            _functionEnabled = value;
            RaisePropertyChanged(nameof(FunctionEnabled));
         }
      }
      protected InnerActionCmd InnerActionCmd
      {
         get { return _actionCmd; }
      }
      public ICommand ActionCmd
      {
         get { return _actionCmd; }
      }

      public  virtual bool HasChanges
      {
         get { return _hasChanges; }
         protected set
         {
            _hasChanges = value;
            RaisePropertyChanged(nameof(HasChanges));
         }
      }

      public abstract bool FunctionAvailable
      {
         get;
      }

      public virtual CheckLevel CheckLevel
      {
         get { return _checkLevel; }
         protected set
         {
            // Only an actual change is stored and announced, so the value list re-reporting the
            // same level raises no notification.
            if (_checkLevel != value)
            {
               _checkLevel = value;
               RaisePropertyChanged(nameof(CheckLevel));
            }
         }
      }

      public abstract void WriteToContainer(AtgContainer container);
      public abstract void ReadFromContainer(AtgContainer container);
      public abstract String Group
      {
         get;
      }
      public abstract void SetDefaultLimits();

      public virtual IConfigurableDevice EditorDeviceContext
      {
         get
         {
            return _editorDeviceContext;
         }
         set
         {
            _editorDeviceContext = value;
            RaisePropertyChanged(nameof(EditorDeviceContext));
         }
      }
   }

   /// <summary>
   /// T narrows the feeder to the measurement interface a concrete subpart needs. Any feeder that
   /// is not a T is treated as absent.
   /// </summary>
   public abstract class AbstractDigitalOutputSubpartViewModel<T> : AbstractDigitalOutputSubpartViewModel where T : class, IMeasurement
   {
      protected T feeder;

      public AbstractDigitalOutputSubpartViewModel(IMeasurement feeder, int number)
         : base(number)
      {
         // `as` yields null when the feeder is null or does not implement T; then nothing is
         // registered, ValueListViewModel stays null and FunctionAvailable reports false.
         this.feeder = feeder as T;
         if (this.feeder != null)
         {
            // Both calls are virtual calls from the base constructor, so overrides run before the
            // derived constructor body has set its own fields.
            RegisterFunctionAvailableChanged(this.feeder);
            InitDavViewModel();
         }
      }

      protected virtual void InitDavViewModel()
      {
         ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
         // The weak-event manager subscribes only to "CheckLevel" changes and does not keep this
         // object alive through the value list.
         PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");
         // Group is read here during construction, so an override must not depend on state that
         // the derived constructor sets later.
         ValueListViewModel.Groupfilter = Group;
         ValueListViewModel.InnerActionCommand = ActionCmd;
         ValueListViewModel.Model = this;
         // Invoked once by hand to copy the list's current check level; the handler ignores both
         // arguments, so the nulls are harmless.
         ValueListViewModel_PropertyChanged(null, null);
      }

      private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         CheckLevel = ValueListViewModel.CheckLevel;
      }


      protected abstract void RegisterFunctionAvailableChanged(T feeder);

      protected abstract bool IsFunctionAvailable(T feeder);
      protected void RaiseIsFunctionAvailableChanged()
      {
         RaisePropertyChanged(nameof(FunctionAvailable));
      }
      public override bool FunctionAvailable
      {
         get
         {
            // For example, a feeder that failed the cast above gives false without calling
            // IsFunctionAvailable.
            return feeder != null && IsFunctionAvailable(feeder);
         }
      }
   }
}
