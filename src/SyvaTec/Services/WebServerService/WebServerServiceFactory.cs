using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.WebServerService
{

    [Export(typeof(IWendyServiceFactory))]
    public class WebServerServiceFactory : IWendyServiceFactory
    {
        public int Sorting => 41;

        /// <inheritdoc />
        public IWendyService CreateService(IWendySystem parent)
        {
            if (parent?.InterfaceVersion?.Major == 2 && parent.InterfaceVersion.Minor == 0 && parent.InterfaceVersion.Build == 0 && parent.InterfaceVersion.Revision == 0)
            {
                return new WebServerServiceImpl(parent);
            }
            return null;
        }
    }
}
