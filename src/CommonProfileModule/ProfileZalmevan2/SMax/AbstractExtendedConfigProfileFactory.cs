using CommonDeviceInterface.Profile;
using CommonDeviceInterface;
using CommonDAVFramework.Attributes;
using PelraVia.GeneratedCode;
using System.Reflection;
using BsonParser;
using log4net;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using CommonServiceLocator;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonProfileModule.ProfileZalmevan2.SMax
{
    /// <summary>
    /// This factory adds nothing to the simple factory beyond its own logger; the module and
    /// display name ids are passed straight to the base constructor.
    /// </summary>
    public abstract class AbstractExtendedConfigProfileFactory : AbstractSimpleConfigProfileFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractExtendedConfigProfileFactory(string moduleId, string displayNameId) : base(moduleId, displayNameId)
        {
        }
    }
}
