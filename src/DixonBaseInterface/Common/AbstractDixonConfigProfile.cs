/*
 * Abstract profile base joining AbstractWendyConfigProfile and ITunableParametersProfile, adding
 * no members of its own.
 */
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfil;

namespace DixonBaseInterface.Common
{
    public abstract class AbstractDixonConfigProfile : AbstractWendyConfigProfile, ITunableParametersProfile
    {
        protected AbstractDixonConfigProfile() : base()
        {
        }

    }
}
