/*
 * Holds the same four stream fields as NetworkServiceCfg, but as a Prism BindableBase with no
 * block type, so every setter raises PropertyChanged for data binding. The constructor creates the
 * five-entry whitelist in InitVars and then runs the optional InitCustomCode hook.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using Prism.Mvvm;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    
    [I18N("PelraVia")]
    public class NetworkServiceConfig : BindableBase, ByteSerializable
    {
        [IncludeInStream]
        public byte _Enabled;


        [IncludeInStream]
        public byte _WhiteListActiv;


        [IncludeInStream]
        public ushort _Port;


        [IncludeInStream]
        public uint[] _WhiteList;

        public NetworkServiceConfig()
            : base()
        {
            InitVars();
            var customInitCode = this.GetType().GetMethod("InitCustomCode", new Type[0]);
            if (customInitCode != null)
            {
                customInitCode.Invoke(this, null);
            }
        }

        private void InitVars()
        {
            _WhiteList = ArrayHelper.InitArray<uint>((int)5);
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        public byte Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;

                // The property name is passed as a literal string, which must match the property.
                // If the property is renamed and the string is not, bound views wait for a name
                // that is never raised.
                RaisePropertyChanged("Enabled");
            }
        }

        public byte Whitelistactiv
        {
            get
            {
                return _WhiteListActiv;
            }
            set
            {
                _WhiteListActiv = value;

                RaisePropertyChanged("Whitelistactiv");
            }
        }

        public ushort Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;

                RaisePropertyChanged("Port");
            }
        }

        public uint[] Whitelist
        {
            get
            {
                return _WhiteList;
            }
            // The notification is raised only when the array reference is replaced. Writing an
            // element in place, such as Whitelist[0] = value, raises nothing.
            set
            {
                _WhiteList = value;

                RaisePropertyChanged("Whitelist");
            }
        }

    # endregion


    }

}
