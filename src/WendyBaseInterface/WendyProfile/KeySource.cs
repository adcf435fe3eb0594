/*
 * Pairs a BlockAddress with a display name registered under the "SharedDictionaries_Gobal" module
 * of the i18n manager.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DravaRia.AtgCommunication;

namespace WendyBaseInterface.WendyProfile
{
    public class KeySource
    {
        #region fields
        private BlockAddress _value;
        private string _displayName;
        #endregion
        #region constructor
        public KeySource(string displayNameId, BlockAddress value)
        {
            // Unlike Evaluation, this class raises no change notifications, and its setters are
            // protected, so both values are set only here or by subclasses.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().RegisterPropertyUpdate<KeySource>(this, "SharedDictionaries_Gobal", displayNameId, x=>x.DisplayName);
            Value = value;
        }
        #endregion
        #region properties
        public BlockAddress Value
        {
            get
            {
                return _value;
            }
            protected set
            {
                _value = value;
            }
        }
      
        /// <summary>
        /// The display name is never assigned in this class; only the registration above refers to
        /// it.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
            }
        }
        #endregion
    }
}
