/*
 * Refreshes every device in the current project, updating all IWendySystem instances in parallel
 * first and then all IWendyDevice instances, each given a UTC timestamp.
 */
using CommonDeviceInterfaces.DataAcquisition;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using WendyBaseInterface;
using WendyBaseInterface.WendySystem;

namespace MelbeNia
{
  [Export(typeof(IDataAcquisitionProvider))]
  internal class GalvetoDataAcquisitionProvider : IDataAcquisitionProvider
  {
    #region Private Fields

    [Import]
    private IProjectManager _projectManager = null;

    #endregion Private Fields

    #region Public Methods

    public void UpdateData()
    {
      var allDevices = _projectManager.CurrentProject.GetAllDevices<IDevice>(x => true).ToList();

      // Parallel.ForEach returns only after every item finishes, so systems finish before devices
      // start. UtcNow is read per item, so the timestamps can differ slightly.
      Parallel.ForEach(allDevices.OfType<IWendySystem>(), x => x.UpdateData(DateTime.UtcNow));
      Parallel.ForEach(allDevices.OfType<IWendyDevice>(), x => x.UpdateData(DateTime.UtcNow));
    }

    #endregion Public Methods
  }
}
