/*
 * Scalar source whose value comes from a single BlockDataSource. It adds only that bindable
 * property to the base and is built only through the i18n-registering constructor.
 */
using CommonUIInterfaces.I18n;
using BsonParser;

namespace WendyProfileModule.Interfaces
{
    public class BinaryScalarSource : AbstractScalarSource
    {
        private BlockDataSource _valueSource;

        public BinaryScalarSource(string name, string moduleId, string displayNameStringId) : base(name, moduleId, displayNameStringId)
        {
        }

        public BlockDataSource ValueSource
        {
            get
            {
                return _valueSource;
            }
            set
            {
                _valueSource = value;
                RaisePropertyChanged();
            }
        }
    }
}
