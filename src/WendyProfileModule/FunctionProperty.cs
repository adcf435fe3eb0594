/*
 * Base class for one bindable function entry, identified by a FunctionId and a BlockAddress, with
 * a localised display name and two flags. The constructor sets the fixed identity and hands
 * DisplayName to the i18n manager from the service locator. Concrete subclasses implement
 * SetOriginals and control HasChanged.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using CommonServiceLocator;
using WendyProfileModule.Interfaces;
using Prism.Commands;

namespace WendyProfileModule
{
    public abstract class FunctionProperty : BindableBase, IFunctionProperty
    {

        private string _displayName;

        private FunctionId _functionId;

        private BlockAddress _blockAddress;

        /// <summary>
        /// The key is used only for the translation registration. ServiceLocator.Current must
        /// already be configured when any subclass is constructed, because the lookup happens here.
        /// </summary>
        protected FunctionProperty(FunctionId funcId, BlockAddress address, string _moduleKey, string displayNameId)
        {
            // The private setters raise PropertyChanged here as well, but nothing can be
            // subscribed yet during construction.
            FunctionId = funcId;
            BlockAddress = address;
            DisplayNameId = displayNameId;
            var  i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The expression names DisplayName as the property tied to displayNameId under the
            // module key; DisplayName stays null until a value is assigned through its protected
            // setter.
            i18nManager.RegisterPropertyUpdate(this,
                _moduleKey,
                displayNameId,
                x => DisplayName);
        }

        /// <summary>
        /// Abstract, so each concrete subclass supplies it; this base class never calls it.
        /// </summary>
        public abstract void SetOriginals();

        private bool _hasChanges;

        public string DisplayNameId { get; }

        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                // Each setter in this class compares first, so assigning the current value raises
                // no PropertyChanged.
                if (!((_displayName == value)))
                {
                    SetProperty(ref _displayName, value);
                }
            }
        }

        public FunctionId FunctionId
        {
            get { return _functionId; }
            private set
            {
                if (!((_functionId == value)))
                {
                    SetProperty(ref _functionId, value);
                }
            }
        }

        public BlockAddress BlockAddress
        {
            get { return _blockAddress; }
            private set
            {
                if (!((_blockAddress == value)))
                {
                    SetProperty(ref _blockAddress, value);
                }
            }
        }

        /// <summary>
        /// gets or sets the has changes flag
        /// </summary>
        public bool HasChanged
        {
            get { return _hasChanges; }
            // Only subclasses can write this flag; nothing here sets it, so it stays false until a
            // subclass does.
            protected set
            {
                if (!((_hasChanges == value)))
                {
                    SetProperty(ref _hasChanges, value);
                }
            }
        }

        /// <summary>
        /// Starts as true, so every new instance counts as added to the digital inputs until it is
        /// set to false.
        /// </summary>
        private bool _addToDigitalIn = true;

        /// <summary>
        /// flag indicates if this pin is added to digital inputs (used for veh sim)
        /// </summary>
        public bool AddToDigitalIn
        {
            get { return _addToDigitalIn; }
            set
            {
                if (!((_addToDigitalIn == value)))
                {
                    SetProperty(ref _addToDigitalIn, value);
                }
            }
        }

        /// <summary>
        /// The base class answers false; subclasses override it to return true.
        /// </summary>
        public virtual bool ShowAsCheckbox => false;
    }
}
