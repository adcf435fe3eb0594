/*
 * Declares an abstract factory that derives from AbstractSimpleConfigProfileFactory and adds no
 * members of its own; its only constructor passes the module id and display-name id straight to
 * the base constructor.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterface;
using Prism.Ioc;
using System.Windows.Controls;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;

#pragma warning disable 618
#pragma warning disable 1591

#pragma warning restore 1591
#pragma warning restore 618

namespace CommonProfileModule.Profile
{
    public abstract class AbstractCombinedConfigProfileFactory : AbstractSimpleConfigProfileFactory
    {
        #region Constructors

        /// <inheritdoc />
        public AbstractCombinedConfigProfileFactory(string moduleId, string displayNameId) : base(moduleId, displayNameId)
        {
        }

        #endregion Constructors
    }
}
