/*
 * Numeric scalar source for the switched-off state. Both addresses are (0, 0, 0), the range and
 * scale are zero, and the unit id is set to an empty string.
 */
using DravaRia.AtgCommunication;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace WendyProfileModule.Interfaces
{
    public class OffScalarSource : NumericScalarSource
    {
        public OffScalarSource(string name, string moduleId, string displayNameStringId) : base(name, moduleId, displayNameStringId)
        {
            Source = new BlockAddress(0, 0, 0);
            TestSource = new BlockAddress(0, 0, 0);

            RangeMax = 0;
            RangeMin = 0;
            Scale = 0;
            UnitId = "";
        }
    }
}
