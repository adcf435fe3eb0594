using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;


namespace SeldaRen.Services.SNTPService
{
  /// <summary>
  /// Factory for a <see cref="SNTPServiceImpl">SNTPServiceImpl</see>.
  /// </summary>
  [Export(typeof(IWendyServiceFactory))]
  public class SNTPServiceFactory : IWendyServiceFactory
  {
    /// <summary>
    /// Will be called once to get an instance of the service for the given system.
    /// Should return null, if the Service is not supported by the System.
    /// </summary>
    public IWendyService CreateService(IWendySystem parent)
    {
      if (parent != null && parent.InterfaceVersion != null && parent.InterfaceVersion.Major == 1 && 
        parent.InterfaceVersion.Minor >= 1 && parent.InterfaceVersion.Minor <= 5 && 
        parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0
        )
        return new SNTPServiceImpl(parent);
      return null;
    }

    /// <summary>
    /// Sort the list of services in the ui, lowest number on top.
    /// </summary>
    public int Sorting
    {
      get { return 10; }
    }

  }


}
