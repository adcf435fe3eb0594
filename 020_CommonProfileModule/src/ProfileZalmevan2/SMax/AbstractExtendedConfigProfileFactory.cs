using WendyBaseInterface.WendyConfig;
using WendyBaseInterface.WendyDialog;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.CommandControl;
using CommonDeviceInterface;
using CommonDeviceInterface.ApplicationState;
using CommonDAVFramework.Attributes;
using PelraVia.GeneratedCode;
using System.Reflection;
using BsonParser;
using BsonParser.CodingTypes;
using log4net;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using CommonServiceLocator;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Exceptions;
using CommonDeviceInterface.Services;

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
