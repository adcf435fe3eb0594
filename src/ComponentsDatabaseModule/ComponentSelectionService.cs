/*
 * Shows a modal dialog where the user picks one component of type T from the component database,
 * and returns that component, or null if the user cancels. The database is refreshed and queried,
 * the results are grouped in the dialog's view model, and an optional preselected component is
 * highlighted. The themed view is then passed to the message provider, whose result decides the
 * return value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using ComponentsDatabaseModule.View;
using ComponentsDatabaseModule.ViewModel;

namespace ComponentsDatabaseModule
{
  [Export(typeof(CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService))]
  public class ComponentSelectionService : CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService
  {

    [Import]
    IDatabase _database;


   
    [Import]
    CommonUIInterface.GlobalResources.IGlobalResourceManager grm;

    #region Resource Handling

    /// <summary>
    /// Resolved on first use from ServiceLocator.Current; if no locator is set, the value is null.
    /// </summary>
    private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() =>
    {
      var container = ServiceLocator.Current;
      return container?.TryResolve<IMsgProvider>();
    });

    private readonly Lazy<I18NResourceDictionary> _resources = new Lazy<I18NResourceDictionary>(() =>
    {
      return new I18NResourceDictionary()
             {
               ModuleId = "SharedDictionaries_Gobal"
             };
    });


    protected IMsgProvider MsgProvider => _msgProvider.Value;
    protected I18NResourceDictionary Resources => _resources.Value;

    #endregion

    public T ShowSelectionDialog<T>(T preSelectedItem = null, Func<T, bool> filter = null) where T:BaseComponent
    {
      var userSelection = new SelectSensor_View();
      var vm = userSelection.DataContext as SelectSensorViewModel;

      _database.Refresh();

      vm.SupportedSensors.AddRange(_database.GetComponent<T>(filter));
      // Sub-components are grouped under their ParentComponent and every other component forms its
      // own group, e.g. two sub-components of parent P plus a standalone S give the groups P and
      // S.
      vm.GroupComponent = vm.SupportedSensors.GroupBy(x => x is CommonDeviceInterface.ComponentsDatabase.SubComponent s ? s.ParentComponent : x).ToList();

      // Matching is by ID, but a preselection with an empty NameId is ignored; any exception while
      // selecting is swallowed, leaving the dialog without a selection.
      if (preSelectedItem != null && !string.IsNullOrEmpty(preSelectedItem.NameId))
      {
        try
        {
          vm.SelectedGroup = vm.GroupComponent.FirstOrDefault(g => g.Any(c => c.ID == preSelectedItem.ID));
          if (vm.SelectedGroup != null)
          {
            vm.SelectedItem = vm.SelectedGroup.First(c => c.ID == preSelectedItem.ID);
          }
        }
        catch
        {
        }

      }
      grm.SetTheme(userSelection);

      var res = MsgProvider.ShowModalMsg<T>(string.Format("{0}: {1}", Resources["titleSelectComponent"] as string, preSelectedItem?.ComponentTypeName??string.Empty) , userSelection, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info);
      // Any result other than Ok yields null; otherwise Item2 holds the chosen component.
      if (res.Item1 != ResultEnum.Ok)
        return null;

      return (T)res.Item2;
    }
  }

}
