/*
 * Settings page that hosts the components editor: it builds the view lazily, exposes a localized
 * Name, and forwards accept or reject to the view's ComponentsViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media.Imaging;
using CommonUIInterfaces.I18n;
using ComponentsDatabaseModule.View;
using ComponentsDatabaseModule.ViewModel;
using CommonAdministrativeInterface.Settings;
using Prism.Mvvm;

namespace ComponentsDatabaseModule
{
  [Export(typeof(ISettingsPage))]
  public class ComponentsSettingsPage : BindableBase, ISettingsPage
  {
    private Ii18nManager i18nManager;

    #region Ctor

    [ImportingConstructor]
    public ComponentsSettingsPage(Ii18nManager i18nManager)
    {
      this.i18nManager = i18nManager;
      // Registers this page with the i18n manager for the lblComponentsDatabase key of this
      // module, selecting Name as the target property.
      this.i18nManager.RegisterPropertyUpdate<ComponentsSettingsPage>(this, "ComponentsDatabaseModule", "lblComponentsDatabase", x => x.Name);

    }

    #endregion

    #region ISettingsPage

    private ComponentsUserControl _view;
    /// <summary>
    /// Created on first access and reused until RejectChanges discards it.
    /// </summary>
    public FrameworkElement View => this._view ?? (this._view = new ComponentsUserControl());
    public  string Name
    {
      get => _name;
      private set
      {
        _name = value;
        this.RaisePropertyChanged(nameof(this.Name));
      }

    }

    private string _name;

    public void AcceptChanges()
    {
      // Does nothing when the view was never opened.
      if (_view?.DataContext is ComponentsViewModel vm)
      {
        vm.CommitAllChanges();
      }
    }

    public void RejectChanges()
    {
      if (_view?.DataContext is ComponentsViewModel vm)
      {
        vm.RollBackAllChanges();
      }
      // Dropping the view makes the next View access build a fresh control and view model instead
      // of reusing the rolled-back one.
      _view = null;
    }

    #endregion

    #region Order

    public int Order => 300;

    #endregion

    #region Icon

    public BitmapImage Icon => null;
    #endregion

    /// <inheritdoc />
    public string ConfigPageID => "ComponentsSettingsPage";
  }
}
