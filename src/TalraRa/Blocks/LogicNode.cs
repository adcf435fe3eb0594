/*
 * Abstract base for every node in a logic network, gate or leaf, carrying the 16-bit id, a
 * selection flag, the error and JSON contract, and a reference to the user-defined name
 * dictionary. Subclasses react to a new dictionary by overriding OnUserDefinedNamesChanged, and
 * all instances share one lazily created string resource dictionary.
 */
using CommonDAVFramework.Attributes;
using Prism.Mvvm;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TalraRa.Blocks
{
    public abstract class LogicNode : BindableBase
    {
        protected UInt16 _id;
        private bool _isSelected;

        [Visible(false)]
        public abstract bool HasError { get; }

        public abstract string ToJson();

        [Visible(false)]
        public virtual UInt16 ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        [Visible(false)]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        private Dictionary<UInt16, string> _userDefinedNames;
        public Dictionary<UInt16, string> UserDefinedNames
        {
            get
            {
                return _userDefinedNames;
            }
            set
            {
                _userDefinedNames = value;
                // Runs on every assignment, even of the same dictionary, and is the only
                // notification; the setter raises no PropertyChanged itself.
                OnUserDefinedNamesChanged();
            }
        }
        /// <summary>
        /// Json.NET calls ShouldSerializeUserDefinedNames by convention; returning false keeps the
        /// dictionary out of serialized output.
        /// </summary>
        public virtual bool ShouldSerializeUserDefinedNames()
        {
            return false;
        }

        protected virtual void OnUserDefinedNamesChanged()
        {
        }

        protected ResourceDictionary Strings
        {
            get
            {
                // Double-checked locking: the second null test inside the lock stops two threads
                // from both creating the dictionary.
                if (_strings == null)
                {
                    lock (_stringsMutex)
                    {
                        if (_strings == null)
                        {
                            _strings = new I18NResourceDictionary()
                            {
                                ModuleId = "TalraRa"
                            };
                        }
                    }
                }
                return _strings;
            }
        }
        private static readonly object _stringsMutex = new object();
        private static ResourceDictionary _strings = null;


        public static LogicNode FromJson(object json)
        {
            return null;
        }
    }
}
