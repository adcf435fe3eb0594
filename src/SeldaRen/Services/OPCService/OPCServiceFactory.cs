/*
 * Chooses the OPC service implementation for a parent system by matching its interface version
 * exactly, or returns null when no version matches.
 */
using System.ComponentModel.Composition;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using SeldaRen.Services.OPCService.Default;
using SeldaRen.Services.OPCService.Dixon6;

namespace SeldaRen.Services.OPCService
{
	/// <summary>
	/// Exported through MEF as one of the service factories.
	/// </summary>
	[Export(typeof(IWendyServiceFactory))]
	public class OPCServiceFactory : IWendyServiceFactory
	{
        public int Sorting => 30;

		public IWendyService CreateService(IWendySystem parent)
		{
			if (parent?.InterfaceVersion?.Major == 1 && parent?.InterfaceVersion?.Minor <= 4 && parent?.InterfaceVersion?.Build == 0 && parent?.InterfaceVersion?.Revision == 0)
			{
				return new OPCServiceImpl(parent);
			}
			// Matches exactly 1.5.0.0.
			if (parent?.InterfaceVersion?.Major == 1 && parent?.InterfaceVersion?.Minor == 5 && parent?.InterfaceVersion?.Revision == 0 && parent?.InterfaceVersion?.Build == 0)
			{
                return new Dixon6OPCServiceImpl(parent);
            }

			// Reached for every other version, and for a null parent or a null version.
			return null;
		}
	}
}
