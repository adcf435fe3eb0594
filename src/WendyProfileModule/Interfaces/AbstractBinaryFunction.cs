/*
 * A function base type whose LimitA_Active, LimitB_Active and Hysteresis_Active are fixed to
 * false, so no limit or hysteresis settings apply to it. Latch_Active and Function_Not_Off are
 * left to derived classes.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace WendyProfileModule.Interfaces
{
    public abstract class AbstractBinaryFunction : AbstractFunction
    {
        /// <summary>
        /// Resolved from the service locator each time an instance is created.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        public AbstractBinaryFunction(
            string name,
            string moduleKey,
            string displayNameId,
            string descriptionId,
            ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        public override bool LimitA_Active
        {
            get
            { return false; }
        }
        public override bool LimitB_Active
        {
            get
            { return false; }
        }
        public override bool Hysteresis_Active
        {
            get
            { return false; }
        }
        
    }
}
