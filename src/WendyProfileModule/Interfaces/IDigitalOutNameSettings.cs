/*
 * Pairs an I18NKey with a read-only parameter list.
 */
using System.Collections.Generic;

namespace WendyProfileModule.Interfaces
{
    public interface IDigitalOutNameSettings
    {
        string I18NKey { get; }
        IEnumerable<object> ParamsList { get; }
    }
}
