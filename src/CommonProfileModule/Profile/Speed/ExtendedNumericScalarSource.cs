/*
 * A NumericScalarSource that also carries a list of AbstractFunction objects, created once per
 * instance and returned directly, so callers change it in place.
 */
using System.Collections.Generic;

using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public class ExtendedNumericScalarSource : NumericScalarSource
    {
        private List<AbstractFunction> _extraFunctions = new List<AbstractFunction>();

        public ExtendedNumericScalarSource(string name, string moduleId, string displayNameStringId)
            : base(name, moduleId, displayNameStringId)
        { }
        public ExtendedNumericScalarSource(string name)
            : base(name)
        { }

        /// <summary>
        /// Virtual, so a wrapping source can hand out another source's list instead.
        /// </summary>
        public virtual List<AbstractFunction> ExtraFunctions
        {
            get { return _extraFunctions; }
        }
    }
}
