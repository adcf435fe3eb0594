using CommonAdministrativeInterface.UserAuthorisation;
using CommonServiceLocator;
using log4net;
using System;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Abstract base class which adds the two required identifiers (title keys) for the 
    /// report datasource. One key defines title (which should be visible via menu item),
    /// the other defines the sub title or description about the intention of the report.
    /// This class also provides the invoking user name
    /// </summary>
    public abstract class AbstractReportSource : IReportSource
    {
        /// <summary>
        /// The logger is named after the declaring type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private ICurrentUser _currentUser;

        public AbstractReportSource()
        {
            try
            {
                // Any failure to resolve ICurrentUser is swallowed, so construction still
                // succeeds; _currentUser then stays null.
                _currentUser = ServiceLocator.Current.GetInstance<ICurrentUser>();
            }
            catch (Exception)
            {
            }
        }

        public string InvokingUser
        {
            get
            {
                return _currentUser.NamesOnly;
            }
            // Assigned values are discarded; the name always comes from the resolved current user.
            set
            {
            }
        }

        /// <summary>
        /// Derived sources may override or reassign this key.
        /// </summary>
        private string _subHeaderTitleKey = "lblHeaderConfigReport";
        public virtual string SubHeaderTitleKey
        {
            get
            {
                return _subHeaderTitleKey;
            }
            set
            {
                _subHeaderTitleKey = value;
            }
        }

        private string _headerTitleKey = "";
        public virtual string HeaderTitleKey
        {
            get
            {
                return _headerTitleKey;
            }
            set
            {
                _headerTitleKey = value;
            }
        }
    }
}
