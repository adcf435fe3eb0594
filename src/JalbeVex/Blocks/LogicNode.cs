/*
 * Base class for everything that can sit in a network tree, both leaves and gates. It holds the
 * ID, the selection state and a dictionary of user-defined names, and subclasses react to a new
 * dictionary through OnUserDefinedNamesChanged. Strings lazily creates one resource dictionary
 * that is shared by all nodes.
 */
using System.Collections.Generic;
using System.Windows;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Knoten für die Darstellung von Bäumen für Logik-Baeumen im Netzwerkgatter
    /// </summary>
    public abstract class LogicNode : BindableBase
    {
        /// <summary>
        /// Protected so that subclasses which override ID can read and set the field directly.
        /// </summary>
        protected ushort _id;
        private bool _isSelected;
        private static readonly object _stringsMutex = new object();
        private static ResourceDictionary _strings;
        /// <summary>
        /// Holds whatever dictionary the caller assigns; setting it does not copy the dictionary.
        /// </summary>
        private Dictionary<ushort, string> _userDefinedNames;

        [Visible(false)]
        public abstract bool HasError { get; }

        public abstract string ToJson();

        [Visible(false)]
        public virtual ushort ID
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged("ID"); }
        }

        [Visible(false)]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public Dictionary<ushort, string> UserDefinedNames
        {
            get { return _userDefinedNames; }
            set
            {
                _userDefinedNames = value;
                // The hook runs on every assignment, including null or the same dictionary again.
                OnUserDefinedNamesChanged();
            }
        }

        // This is an XmlSerializer naming convention
        public virtual bool ShouldSerializeUserDefinedNames()
        {
            // Returning false keeps the names out of serialized output unless a subclass overrides
            // this.
            return false;
        }

        protected virtual void OnUserDefinedNamesChanged()
        {
            // NOP
        }

        protected ResourceDictionary Strings
        {
            get
            {
                // Double-checked locking: the outer check avoids taking the lock once the
                // dictionary exists, and the inner check stops two threads from both creating it.
                if (_strings == null)
                {
                    lock (_stringsMutex)
                    {
                        if (_strings == null)
                        {
                            _strings = new I18NResourceDictionary { ModuleId = "JalbeVex" };
                        }
                    }
                }
                return _strings;
            }
        }

        public static LogicNode FromJson(object json) {
            return null;
        }
    }
}
