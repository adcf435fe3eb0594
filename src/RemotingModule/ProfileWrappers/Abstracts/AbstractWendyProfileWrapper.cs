/*
 * Binds the six basic fields of a monitor view model to named string parameters, for wrappers
 * whose profile derives from AbstractWendyConfigProfile. Every getter and setter closes over the
 * passed view model and ignores the profile argument it receives.
 */
using System;
using CommonDeviceInterfaces.ComponentsDatabase;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;

namespace RemotingModule.ProfileWrappers.Abstracts {
    public abstract class AbstractWendyProfileWrapper<P, S>: AbstractProfileWrapper<P, S> where P : AbstractWendyConfigProfile where S : BaseComponent {
        public AbstractWendyProfileWrapper(P profile) : base(profile) { }

        protected virtual void InitBasic(WendyMonitorBasicViewModel bvm) {
            AddParam("Basic.Block",
                     (P p) => bvm.Block,
                     (P p, String v) => bvm.Block = v);
            AddParam("Basic.CardName",
                     (P p) => bvm.CardName,
                     (P p, String v) => bvm.CardName = v);
            AddParam("Basic.LastChange",
                     (P p) => bvm.LastChange,
                     (P p, String v) => bvm.LastChange = ConfigLastChanged = v);
            AddParam("Basic.Machine",
                     (P p) => bvm.Machine,
                     (P p, String v) => bvm.Machine = v);
            AddParam("Basic.Plant",
                     (P p) => bvm.Plant,
                     (P p, String v) => bvm.Plant = v);
            AddParam("Basic.User",
                     (P p) => bvm.User,
                     (P p, String v) => bvm.User = ConfigUser = v);
        }

        /// <summary>
        /// Overridden as empty, so these wrappers set no profile defaults.
        /// </summary>
        protected override void SetDefaults(P profile) { }
    }
}
