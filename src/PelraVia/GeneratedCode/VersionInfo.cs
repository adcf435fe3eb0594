/*
 * Version record with a signed major number and unsigned minor, build and revision numbers, stored
 * in that order. It has no BlockType and derives from BindableBase, so it is not addressed as a
 * block itself. Each setter raises PropertyChanged so that bound views refresh. Construction sets
 * defaults, then runs an optional public parameterless InitCustomCode method found by reflection.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using System.ComponentModel;
    using Prism.Mvvm;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using System.Reflection;
    using CommonDAVFramework.Helper;

    [I18NAttribute("PelraVia")]
    public class VersionInfo : BindableBase, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public System.Int16 _Major;
        [IncludeInStream]
        public System.UInt16 _Minor;
        [IncludeInStream]
        public System.UInt16 _Build;
        [IncludeInStream]
        public System.UInt16 _Revision;
        // End members definition
        public VersionInfo()
        {
            // Defaults are set before the optional hook, so the hook can override them.
            initVars();

        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            if (mi != null)
            {
                 mi.Invoke(this, null);
            }
        }

        void initVars()
        {
            // Zero is also the field's default value, so only Major gets an explicit start value
            // and the other three fields start at zero too.
            _Major = 0;
        }

        protected void CheckMarks()
        {
        }
        
        // Start properties
        [Description("lblMajorversion")]
        public short Major
        {
            get => _Major;
            set
            {
                _Major = value;
                // Notifies under the property name Major, not the field name _Major, which is the
                // name bindings listen for.
                RaisePropertyChanged(nameof(Major));
            }
        }

        [Description("lblMinorversion")]
        public ushort Minor
        {
            get => _Minor;
            set
            {
                _Minor = value;
                RaisePropertyChanged(nameof(Minor));
            }
        }

        [Description("lblBuildnumber")]
        public ushort Build
        {
            get => _Build;
            set
            {
                _Build = value;
                RaisePropertyChanged(nameof(Build));
            }
        }

        [Description("lblRevision")]
        public ushort Revision
        {
            get => _Revision;
            set
            {
                _Revision = value;
                RaisePropertyChanged(nameof(Revision));
            }
        }
        // End properties
    }
}
