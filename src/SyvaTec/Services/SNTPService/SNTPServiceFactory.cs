/*
 * Exported through MEF as a service factory that creates the SNTP service only for systems
 * reporting interface version exactly 2.0.0.0. Sorting returns 51 as this factory's position among
 * the factories.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.SNTPService
{
    [Export(typeof(IWendyServiceFactory))]
    public class SNTPServiceFactory : IWendyServiceFactory
    {
        public int Sorting
            //OrderType is important - start with lower values to versions order
        {
            get { return 51; }
        }
        
        public IWendyService CreateService(IWendySystem parent)
        {
            if(parent?.InterfaceVersion?.Major == 2 &&
                parent.InterfaceVersion.Minor == 0 &&
                parent.InterfaceVersion.Build == 0 &&
                parent.InterfaceVersion.Revision == 0)
            {
                return new SNTPServiceImpl(parent);
            }
            
            return null;
        }
    }
}
