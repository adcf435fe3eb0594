/*
 * Extends ProfileConfigGroup with a localized display name. Each of the three constructors
 * forwards its arguments unchanged to the matching base overload and then calls Init. Init records
 * the string id and asks the i18n manager to keep DisplayName updated for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;


namespace CommonDeviceInterface.Profile
{
    public class I18nProfileConfigGroup : ProfileConfigGroup
    {
        private string _displayNameId;


        public I18nProfileConfigGroup(string moduleId, string displayNameStringId, FrameworkElement ui, GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null) :
            base(ui, groupSummary, getReportItemList, getSubGroups)
        {
            Init(moduleId, displayNameStringId);
        }


        public I18nProfileConfigGroup(string moduleId, string displayNameStringId, GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null) :
            base(groupSummary, getReportItemList, getSubGroups)
        {
            Init(moduleId, displayNameStringId);
        }


        public I18nProfileConfigGroup(string moduleId, string displayNameStringId, Func<object, FrameworkElement> createUIFunc, object createUIFuncParameter, GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null) :
            base(createUIFunc, createUIFuncParameter, groupSummary, getReportItemList, getSubGroups)
        {
            Init(moduleId, displayNameStringId);
        }


        /// <summary>
        /// Stores the id before registering, so DisplayNameId is set even if registration fails.
        /// </summary>
        private void Init(string moduleId, string displayNameStringId)
        {
            _displayNameId = displayNameStringId;

            // register on string id because type name is not supported by remoting
            try
            {
                // Any exception from locating the manager or registering is caught and ignored.
                // Construction therefore always gets past this point, but DisplayName then gets no
                // localized value from this call.
                ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().RegisterPropertyUpdate(this, moduleId, displayNameStringId, x => x.DisplayName);
            }
            catch { }
        }


        /// <summary>
        /// Returns the raw string id passed at construction, not the localized text.
        /// </summary>
        public string DisplayNameId
        {
            get { return _displayNameId; }
        }
    }
}
