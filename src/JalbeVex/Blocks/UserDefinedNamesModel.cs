using System;
using System.Collections.Generic;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface.Config;
using BsonParser;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using WendyProfileModule;
using JalbeVex.View;
using CommonServiceLocator;

namespace JalbeVex.Blocks
{
    /// <summary>
    /// Holds user-chosen marker names keyed by numeric ID and tracks whether they differ from the
    /// last loaded or saved snapshot.
    /// </summary>
    public class UserDefinedNamesModel : BindableBase
    {
        #region fields

        /// <summary>
        /// The ID fills the placeholder, so marker 100 maps to "UserDefinedNames.100.C".
        /// </summary>
        private const string pathToUserDefinedNames = "UserDefinedNames.{0}.C";

        private IMsgProvider _msgProvider;
        private I18NResourceDictionary i18nString = new I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };

        private ICommand _setUserDefinedNameCmd;

        // binding variables
        private Dictionary<UInt16, string> _userDefinedNames = new Dictionary<ushort, string>();
        private Dictionary<UInt16, string> _userDefinedNamesOrg = new Dictionary<ushort, string>();
        private bool _hasChanges;

        #endregion fields

        #region constructors

        public UserDefinedNamesModel()
        {
            _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            _setUserDefinedNameCmd = new DelegateCommand<object>(SetUserDefinedName);

            // Both dictionaries are still empty here, so the snapshot starts empty until
            // ReadFromContainer runs.
            SetOrg();
        }

        #endregion constructors

        #region properties

        public ICommand SetUserDefinedNameCmd
        {
            get
            {
                return _setUserDefinedNameCmd;
            }
        }

        public Dictionary<UInt16, string> UserDefinedNames
        {
            get
            {
                return _userDefinedNames;
            }
        }

        #endregion properties

        #region private methods

        private void SetUserDefinedName(object arg)
        {
            // Ignores any argument that is not a boxed UInt16, such as an int or enum; change
            // detection still runs.
            if (arg != null && (arg is UInt16))
            {
                UInt16 marker = (UInt16)arg;

                string dialogInputName = "";

                if (UserDefinedNames.ContainsKey(marker))
                {
                    dialogInputName = UserDefinedNames[marker];
                }

                var ret = _msgProvider.ShowModalMsg<string>(i18nString["lblName"] as string,
                                                   new EnterNameDialog(dialogInputName),
                                                   ButtonSetEnum.OkCancel,
                                                   ErrorLevelEnum.None);

                if (ret.Item1 == ResultEnum.OK)
                {
                    // Whitespace-only names count as empty and remove the entry, so the default
                    // display name is used again.
                    if (!string.IsNullOrEmpty(ret.Item2) && !String.IsNullOrWhiteSpace(ret.Item2))
                    {
                        //set the new name
                        UserDefinedNames[marker] = ret.Item2;
                    }
                    else
                    {
                        //if no Text is displayed, then we take the marker
                        //remove the entry from the list
                        UserDefinedNames.Remove(marker);
                    }

                    RaisePropertyChanged("UserDefinedNames");
                }
            }

            HasChanges = CheckForChanges();
        }

        /// <summary>
        /// Equal counts plus every original key present with an equal value means the same key set,
        /// so a single pass suffices.
        /// </summary>
        private bool CheckForChanges()
        {
            //when a user defines new marker the size of the lists get misaligned
            if (_userDefinedNamesOrg.Keys.Count != _userDefinedNames.Keys.Count)
            {
                return true;
            }
            
            //size is already the same
            foreach (var marker in _userDefinedNamesOrg.Keys)
            {
                //if this marker is not in the current marker list
                //we have a change
                if (!_userDefinedNames.ContainsKey(marker))
                {
                    return true;
                }
                
                //if the value is different we have a change
                if (_userDefinedNamesOrg[marker] != _userDefinedNames[marker])
                {
                    return true;
                }
            }

            //no differences in the lists
            return false;
        }

        // Copies the values of the current dictionary
        // to the dictionary of the org values
        private void SetOrg()
        {
            _userDefinedNamesOrg.Clear();

            foreach (var markerEntry in _userDefinedNames)
            {
                _userDefinedNamesOrg.Add(markerEntry.Key, markerEntry.Value);
            }
        }

        #endregion private methods

        #region public methods

        /// <summary>
        /// The names in the metadata document are replaced by those in the dictionary, so a name
        /// removed by the user is removed from the document too.
        /// </summary>
        public void WriteToContainer(IDeviceConfig config)
        {
            // Throws if config is not a WendyRelayConfig, because the as-cast yields null and
            // the property access follows.
            var container = (config as WendyRelayConfig).MetaContainer;

            var document = ProfileHelper.GetStatusMetaData(container);
            document.RemoveElement("UserDefinedNames");

            foreach (UInt16 id in UserDefinedNames.Keys)
            {
                document.SetElement(string.Format(pathToUserDefinedNames, id), UserDefinedNames[id]);
            }

            ProfileHelper.SetStatusMetaData16k(container, document);
        }

        /// <summary>
        /// Reads names for the ID ranges of markers (100-163), 1-66, and outputs (200-215); timer
        /// IDs from 300 are not read.
        /// </summary>
        public void ReadFromContainer(IDeviceConfig config)
        {
            var document = ProfileHelper.GetStatusMetaData((config as WendyRelayConfig).MetaContainer);

            // Entries missing from the document return null and are skipped, so existing
            // dictionary entries for them stay.
            for (ushort i = IdRanges.MARKER_RANGE_MIN; i <= IdRanges.MARKER_RANGE_MAX; i++)
            {
                string name = document.GetElementValueOrFallback<string>(string.Format(pathToUserDefinedNames, i), null);

                if (name != null)
                {
                    UserDefinedNames[i] = name;
                }
            }

            for (ushort i = IdRanges.DI_RANGE_MIN; i <= IdRanges.DI_RANGE_MAX; i++)
            {
                string name = document.GetElementValueOrFallback<string>(string.Format(pathToUserDefinedNames, i), null);

                if (name != null)
                {
                    UserDefinedNames[i] = name;
                }
            }

            for (ushort i = IdRanges.DO_RANGE_MIN; i <= IdRanges.DO_RANGE_MAX; i++)
            {
                string name = document.GetElementValueOrFallback<string>(string.Format(pathToUserDefinedNames, i), null);

                if (name != null)
                {
                    UserDefinedNames[i] = name;
                }
            }

            // The loaded state becomes the baseline, but HasChanges is not reset here.
            SetOrg();
        }
        #endregion public methods

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                _hasChanges = value;
                this.RaisePropertyChanged();
            }
        }
    }

}
