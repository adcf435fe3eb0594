/*
 * String status value that comes from a fixed constant, from a localized format string filled with
 * parameters, or from a text data source fed with status blocks. In the localized form, the i18n
 * manager is registered to set FormatString, and its setter reformats Value. In the data-source
 * form, HandleChange pulls text from the source. That source counts as needed while the element is
 * active, and while it is inactive too unless onlyIfActive was set.
 */
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace GenericUIModule.ViewModels
{
    public class TextStatusValueElement : AbstractStatusValueElement<string>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private object[] parameters = null;
        private string _formatString = null;
        private ITextDataSource dataSource = null;
        /// <summary>
        /// Resolved once, when the type is first used, and shared by all instances.
        /// </summary>
        private static Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        public string FormatString
        {
            get { return _formatString; }
            set { _formatString = value; Update(); }
        }

        public void Update()
        {
            try
            {
                if (FormatString != null && parameters != null)
                {
                    ResourceDictionary dict = i18nManager.GetResourceDictionary("GenericUIModule");
                    object[] res = new object[parameters.Length];
                    // The loop stops at the first null parameter and leaves every later slot null.
                    // For example, parameters {"a", null, "b"} give {lookup of "a", null, null}.
                    for (int i = 0; i < parameters.Length && parameters[i] != null; i++)
                    {
                        // Each parameter is used as a key into the module's dictionary. When the
                        // key is missing or its value is not a string, the raw parameter is used
                        // instead.
                        res[i] = dict[parameters[i]] as string ?? parameters[i];
                    }

                    // A format string that refers to more arguments than there are raises an
                    // exception, and so does a failed dictionary lookup. Both end in the catch,
                    // which shows "-".
                    Value = string.Format(FormatString, res);
                }
            }
            catch
            {
                Value = "-";
            }
        }
        public override void HandleChange(object block)
        {
            if (dataSource != null)
            {
                string data;
                DataStateEnum ret = dataSource.HandleStatusUpdata(out data, block);
                // Invalid data also takes whatever text the source put into data; any other state
                // leaves Value unchanged.
                if (ret == DataStateEnum.NewData || ret == DataStateEnum.InvalidData)
                {
                    Value = data;
                }
            }
        }
        public TextStatusValueElement(string name, ushort? uid, string constant) : base(name, uid, constant)
        {
        }

        public TextStatusValueElement(string name, ushort? uid, string moduleId, string stringId, object[] parameters)
            : base(name, uid, stringId)
        {
            this.parameters = parameters;
            // Registers FormatString to be filled from the string that moduleId and stringId
            // identify; each assignment then runs Update.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate<TextStatusValueElement>(this, moduleId, stringId, x => x.FormatString);
        }
        public TextStatusValueElement(string name,
            ushort? uid,
            ITextDataSource dataSource,
            bool onlyIfActive = false,
            double? trendingDuration = null,
            bool? importantValue = null)
            : base(name, uid, onlyIfActive, trendingDuration, importantValue)
        {
            this.dataSource = dataSource;
        }

        public override IEnumerable<IDataSource> NeededDataSourcesInactive
        {
            get { return (dataSource != null && !OnlyIfActive) ? new List<IDataSource>() { dataSource } : new List<IDataSource>(); }
        }

        public override IEnumerable<IDataSource> NeededDataSourcesActive
        {
            get { return (dataSource != null) ? new List<IDataSource>() { dataSource } : new List<IDataSource>(); }
        }

        public override bool IsConstandValue
        {
            get { return dataSource == null; }
        }
    }
}
