using System.ComponentModel.Composition;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services
{
    [Export(typeof(IWendySystemExtensionFactory))]
    public class ServiceListViewModelFactory : IWendySystemExtensionFactory
    {
        public int UiOrder => 10;

        public IWendySystemExtension CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion != null && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0 &&
                parent.InterfaceVersion.Major == 2 && parent.InterfaceVersion.Minor == 0)
            {
                return new ServiceListViewModel(parent);
            }

            return null;
        }
    }
}
