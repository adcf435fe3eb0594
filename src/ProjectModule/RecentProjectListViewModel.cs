/*
 * Exposes commands that open or remove a recent project through the project manager taken from the
 * service locator, for use as ribbon application-menu content; opening also runs CloseMenu.
 */
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows.Input;

namespace ProjectModule
{
  public class RecentProjectListViewModel : BindableBase, IRibbonApplicationMenuItemContent
  {
    public ICommand OpenProject
    {
      get { return _openProject; }
    }

    public ICommand RemoveProject
    {
      get { return _removeProject; }
    }

    public IProjectManager ProjectManager
    {
      get { return _projectMgr; }
    }

    public RecentProjectListViewModel()
    {
      // If resolving the manager or building the commands throws, the exception is swallowed and
      // the remaining fields stay null.
      try
      {
        this._projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();

        // CloseMenu runs only after Load returns, and only when it is set.
        this._openProject = new DelegateCommand<string>(delegate (string x) { this._projectMgr.Load(x); if (this.CloseMenu != null) { this.CloseMenu.Invoke(); } });
        this._removeProject = new DelegateCommand<string>((x) => { this._projectMgr.RemoveRecentProject(x); });
      }
      catch { }
    }

    /// <summary>
    /// Callback run after a project is opened; leaving it null skips that step.
    /// </summary>
    public System.Action CloseMenu { get; set; }

    private IProjectManager _projectMgr;
    private ICommand _openProject;
    private ICommand _removeProject;
  }
}
