using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace GalveTo.Profile
{
    /// <summary>
    /// One selectable mode: a numeric value paired with its localized display text.
    /// </summary>
    public class CompositeMode : BindableBase
    {
        private string _displayName;
        private int _mode;

        /// <summary>
        /// The display text is resolved once here from displayNameId and module; a later language
        /// change does not update it.
        /// </summary>
        public CompositeMode(string displayNameId, string module, int mode)
        {
            this.Mode = mode;
            this.DisplayName = PropertyHelper.GetLocalizedString(displayNameId, module);
        }

        public string DisplayName
        {
            get => this._displayName;
            protected set
            {
                if (this._displayName != value)
                {
                    SetProperty(ref this._displayName, value);
                }
            }
        }

        public int Mode
        {
            get => this._mode;
            protected set
            {
                if (this._mode != value)
                {
                    SetProperty(ref this._mode, value);
                }
            }
        }
    }
}
