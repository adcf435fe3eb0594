using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Adds nothing to the simple factory; it only passes on the module id and display name id.
    /// </summary>
    public abstract class AbstractCombinedConfigProfileFactory : AbstractSimpleConfigProfileFactory
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="AbstractCombinedConfigProfileFactory"/> class.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="displayNameId">The display name identifier.</param>
        public AbstractCombinedConfigProfileFactory(string moduleId, string displayNameId) : base(moduleId, displayNameId)
        {
        }
    }
}
