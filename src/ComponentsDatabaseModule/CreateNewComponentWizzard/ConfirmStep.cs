/*
 * Final wizard page for creating a component: it shows the given component through a
 * service-located value-list view model and, on finish, gives it a new GUID and returns it. The
 * same component object feeds both the view model's Model and Finish. Finish is allowed only once
 * DataIsCorrect has been set true.
 */
using System;

using CommonDAVFramework.ViewModel;


using CommonDeviceInterfaces.ComponentsDatabase;

using CommonServiceLocator;

using CommonUIInterface.Wizard;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
  public class ConfirmStep : AbstractWizardPage, IWizardPageWithResult<BaseComponent>
  {
    private BaseComponent _component;

    public ConfirmStep(BaseComponent component) : base("ComponentsDatabaseModule", "lblConfirm")
    {
      // Together with NextPage returning null, this makes the page the last one in the wizard.
      HasNext = false;
      Component = component;

      ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
      ValueListViewModel.Model = component;
      // The filter is a regex-style alternation starting with the ComponentName group; it is
      // passed to the view model as given.
      ValueListViewModel.Groupfilter = "^ComponentName$|";
    }

    public IValueListViewModel ValueListViewModel { get; set; }

    public BaseComponent Component
    {
      get { return _component; }
      set { _component = value; }
    }

    private bool _dataIsCorrect;

    public bool DataIsCorrect
    {
      get { return _dataIsCorrect; }
      set
      {
        _dataIsCorrect = value;
        RaisePropertyChanged(nameof(DataIsCorrect));
        // FinishIsActice is computed from DataIsCorrect, so it must be raised here too, or
        // anything bound to it would keep the old value.
        RaisePropertyChanged(nameof(FinishIsActice));
      }
    }

    protected override object CreateContent()
    {
      return new ConfirmStepView { DataContext = this };
    }



    public override IWizardPage NextPage() => null;

    public bool FinishIsActice => DataIsCorrect;
    public BaseComponent Finish()
    {
      // Each call assigns a fresh ID to the same object, so calling Finish twice leaves the
      // component with the second ID.
      Component.ID = Guid.NewGuid();
      return Component;
    }
  }
}
