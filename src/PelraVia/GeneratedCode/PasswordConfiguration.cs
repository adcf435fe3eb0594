/*
 * Holds two password strings, _SuperuserPassword and _ViewPassword, as a bindable object whose
 * stream fields declare a string length of 20. InitVars sets nothing, so both strings are null
 * until they are assigned. The constructor still runs the optional InitCustomCode hook after
 * InitVars.
 */
namespace PelraVia.GeneratedCode
{
    // Common namespaces used by the generated code
    using System;
    using System.ComponentModel;

    using DravaRia.AtgCommunication;
    using ByteSerializer;
    using DryIoc;
    using Prism.Mvvm;
    using FluentValidation;
    using CommonDAVFramework.Attributes;
    using CommonDAVFramework.Helper;

    [I18N("PelraVia")]
    public class PasswordConfiguration : BindableBase, ByteSerializable
    {
        /// <summary>
        /// The length of 20 is declared only on the stream field. The property setters neither
        /// truncate the string nor check its length.
        /// </summary>
        [IncludeInStream(StringLength = 20)]
        public string _SuperuserPassword;


        [IncludeInStream(StringLength = 20)]
        public string _ViewPassword;

        public PasswordConfiguration()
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
        }

        protected void CheckMarks()
        {
        }


    # region block accessors (generated)

        [Description("lblAdministratoruser")]
        public string Superuserpassword
        {
            get
            {
                return _SuperuserPassword;
            }
            set
            {
                _SuperuserPassword = value;

                // The parameterless RaisePropertyChanged takes this property's name, and it fires
                // on every assignment, including one with the same value.
                RaisePropertyChanged();
            }
        }

        [Description("lblViewonlyuser")]
        public string Viewpassword
        {
            get
            {
                return _ViewPassword;
            }
            set
            {
                _ViewPassword = value;

                RaisePropertyChanged();
            }
        }

    # endregion


    }

}
