/*
 * Defines a monitor function property whose base constructor gets true as its last argument. It
 * turns on UseOff and always asks to be shown as a checkbox.
 */
using WendyProfileModule;
namespace DixonProfileModule.ProfileDixon
{
    public class OperationModeFunctionProperty : DixonMonitorFunctionProperty
    {
        public OperationModeFunctionProperty(PelraVia.GeneratedCode.FunctionId funcId, DravaRia.AtgCommunication.BlockAddress address, string moduleKey, string displayNameId, uint uiOrder)
            : base(funcId, address, moduleKey, displayNameId, uiOrder, true)
        {
            UseOff = true;
        }

        public override bool ShowAsCheckbox
        {
            get
            {
                return true;
            }
        }
    }
}
