/*
 * Function property extended with an unsigned UiOrder value.
 */
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.Interfaces
{
    public interface IDixonFunctionProperty : IFunctionProperty
    {
        uint UiOrder { get; }
    }
}
