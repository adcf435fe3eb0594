using log4net;

using System;
using System.Reflection;

using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface;
using Prism.Ioc;
using WendyMonitorModule;
using WendyProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Abstract implementation of a single module channel holding the component database,
    /// the BasisInfo block address and the associated analog output.
    /// Inherit from this class to implement your module channel.
    /// </summary>
    public abstract class AbstractCommonSingleChannelPart : WendyBaseInterface.WendyProfil.AbstractSingleChannelPart, IProfilePart
    {
        #region Private Fields

        /// <summary>
        /// The logger is named after the declaring type, so all subclasses log under this type's
        /// name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Private Fields

        #region Protected Fields

        protected CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;
        protected DravaRia.AtgCommunication.BlockAddress _ba_BasisInfo;

        /// <summary>
        /// Reference to associated analog output ViewModel
        /// </summary>
        protected WendyProfileModule.Output.AnalogOutputViewModel _analogOutputViewModel;

        #endregion Protected Fields

        #region Constructors

        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="channelNo">The channel number</param>
        public AbstractCommonSingleChannelPart(byte channelNo)
            : base(channelNo)
        {
        }

        /// <summary>
        /// A lookup failure is only logged; _componentDatabase then stays null or keeps its
        /// previous value, and callers must allow for that.
        /// </summary>
        protected virtual void InitDependencies()
        {
            try
            {
                _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception ex)
            {
                // Logs only when error level is enabled; the exception is swallowed, so callers
                // are not notified of the failure.
                if (Log.IsErrorEnabled) Log.Error("Unable to get dependencies", ex);
            }
        }

        /// <summary>
        /// Virtual so that a subclass can point the BasisInfo block to another address than the
        /// fixed (10, 1, 0).
        /// </summary>
        protected virtual void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Associated analog output ViewModel
        /// </summary>
        public WendyProfileModule.Output.AnalogOutputViewModel AnalogOutput => _analogOutputViewModel;

        #endregion Public Properties


    }

}
