/*
 * Tags a fixed-value CJC scalar source, passing all three constructor arguments unchanged to
 * NumericScalarSource.
 */
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    public class FixValueCJCScalarSource : NumericScalarSource
    {
        public FixValueCJCScalarSource(string name, string moduleId, string displayNameStringId)
            : base(name, moduleId, displayNameStringId)
        {
        }
    }
}
