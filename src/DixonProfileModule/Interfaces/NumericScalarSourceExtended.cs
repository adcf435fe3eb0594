using CommonDeviceInterface.Profile;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;

namespace DixonProfileModule.Interfaces
{
    /// <summary>
    /// Creates a new instance of the <see cref="NumericScalarSource"/> class.
    /// </summary>
    public class NumericScalarSourceExtended : NumericScalarSource
    {
        private bool _selectableForDigitalOutputs;
        private string _metaDataGuiPath;
        /// <summary>
        /// Creates a new instance of the <see cref="NumericScalarSource"/> class.
        /// </summary>
        /// <param name="name">The name of the <see cref="NumericScalarSource"/>.</param>
        /// <param name="moduleId">The moduleId for the translation string.</param>
        /// <param name="displayNameStringId">The stringId for the translation string.</param>
        public NumericScalarSourceExtended(string name, string moduleId, string displayNameStringId)
            : base(name, moduleId, displayNameStringId)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="NumericScalarSource"/> class.
        /// </summary>
        /// <param name="name">The name of the <see cref="NumericScalarSource"/>.</param>
        public NumericScalarSourceExtended(string name)
            : base(name)
        {
        }

        /// <summary>
        /// A change notification is raised on every set, even when the value is unchanged.
        /// </summary>
        public virtual bool SelectableForDigitalOutputs
        {
            get { return _selectableForDigitalOutputs; }
            set 
            {
                _selectableForDigitalOutputs = value;
                RaisePropertyChanged("SelectableForDigitalOutputs");
            }
        }

        public virtual string MetaDataGuiPath
        {
            get { return _metaDataGuiPath; }
            set
            {
                _metaDataGuiPath = value;
                RaisePropertyChanged("MetaDataGuiPath");
            }
        }
    }
}
