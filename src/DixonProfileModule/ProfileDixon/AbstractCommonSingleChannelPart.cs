/*
 * Shared base for single-channel profile parts. It holds the component database, the BasisInfo
 * block address and the analog output view model, and leaves the digital output, its impacting
 * sources and the sensor input for subclasses to supply. Subclasses can override the two virtual
 * init hooks to fill these fields.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Common;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using log4net;
using WendyProfileModule;
using WendyProfileModule.Output;

namespace DixonProfileModule.ProfileDixon {
    [CommonDAVFramework.Attributes.I18NAttribute("DixonProfileModule")]
    public abstract class AbstractCommonSingleChannelPart : AbstractSingleChannelPart, IProfilePart {
        protected IDatabase _componentDatabase;
        protected BlockAddress _ba_BasisInfo;
        /// <summary>
        /// No code in this class assigns this field, so AnalogOutput returns whatever a subclass
        /// stores here.
        /// </summary>
        protected global::DixonProfileModule.Output.AnalogOutputViewModel _analogOutputViewModel;

        public abstract DigitalOutputViewModel DigitalOutputViewModel { get; protected set; }
        public abstract IDigitalOutputImpactingSourcesSource DigOutImpactSource { get; protected set; }
        public abstract SensorInputViewModel SensorInput { get; protected set; }

        public AbstractCommonSingleChannelPart(byte channelNo) : base(channelNo) {
        }

        protected virtual void InitDependencies() {
            // A failed lookup is only logged, so _componentDatabase can stay null and its users
            // must allow for that.
            try {
                // This resolves through the global service locator; if no locator is set or the
                // lookup throws, the catch below swallows the error.
                _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();
            } catch (Exception ex) {
                if (Log.IsErrorEnabled) {
                    Log.Error("Unable to get dependencies", ex);
                }
            }
        }

        protected virtual void InitBlockAddress() {
            // Every part built on this class uses the same BasisInfo address unless a subclass
            // overrides this method.
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
        }

        public global::DixonProfileModule.Output.AnalogOutputViewModel AnalogOutput => _analogOutputViewModel;

        /// <summary>
        /// The logger is static and named from the declaring type, so every subclass instance logs
        /// under this class name.
        /// </summary>
        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
