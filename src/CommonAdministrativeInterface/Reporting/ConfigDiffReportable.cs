/*
 * Builds a configuration difference report from two sources, taking the first as the installed
 * configuration and the second as the declared one. Each source may be an IReportable that yields
 * a ConfigReportSource, or a plain IEnumerable<ReportItem>. The item keys (Group, Description,
 * GroupKey) of both sides are combined, and each key is joined against both lists into a
 * ConfigDiffItem. The items are then filtered, made distinct with ReportItemComparer, and wrapped
 * in a ConfigDiffReportSource.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Implements IReportable by providing the difference of two config report sources
    /// (or report item lists): the installed and the declared configuration
    /// </summary>

    public class ConfigDiffReportable : IReportable
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Position matters: element 0 is the installed side and element 1 the declared side. An
        /// element of any other type leaves its side as an empty list.
        /// </summary>
        private IEnumerable<object> diffReportables;

        /// <summary>
        /// Only the reference is stored, and the sequence is read with ElementAt on each
        /// GetReportData call. A lazy sequence is therefore re-evaluated every time.
        /// </summary>
        public ConfigDiffReportable(IEnumerable<object> _diffReportables)
        {
            diffReportables = _diffReportables;
        }

        public bool IsSupportedReportType<T>() where T : IReportSource
        {
            // IsAssignableFrom also accepts any base type or interface of either class, so asking
            // with IReportSource itself returns true.
            return typeof(T).IsAssignableFrom(typeof(ConfigReportSource)) || typeof(T).IsAssignableFrom(typeof(ConfigDiffReportSource));
        }

        public T GetReportData<T>() where T : IReportSource
        {
            IEnumerable<ReportItem> _reportItemsInstalled;
            IEnumerable<ReportItem> _reportItemsDeclared;
            ConfigDiffReportSource rds;
            List<ConfigDiffItem> diffReportItems = new List<ConfigDiffItem>();

            // A request for ConfigDiffReportSource or one of its base types builds the diff. Every
            // other T falls through to default(T).
            if ( typeof(T).IsAssignableFrom(typeof(ConfigDiffReportSource)) )
            {
                // Empty lists are the defaults, so a side that is neither an IReportable nor an
                // item list, or whose source returns null, is diffed as having no items.
                _reportItemsInstalled = new List<ReportItem>();
                _reportItemsDeclared = new List<ReportItem>();
                
                ConfigReportSource _rsInstalled = null;
                ConfigReportSource _rsDeclared = null;

                // ElementAt throws when the sequence holds fewer than two elements, so the
                // constructor argument must contain at least two.
                if ( diffReportables.ElementAt(0) is IReportable ) 
                {
                    _rsInstalled = (diffReportables.ElementAt(0) as IReportable).GetReportData<ConfigReportSource>();
                    if (_rsInstalled != null)
                    {
                        _reportItemsInstalled = _rsInstalled.ReportData;
                    }
                }
                else if ( diffReportables.ElementAt(0) is IEnumerable<ReportItem> )
                {
                    _reportItemsInstalled = (IEnumerable<ReportItem>)diffReportables.ElementAt(0);
                }

                if (diffReportables.ElementAt(1) is IReportable )
                {
                    _rsDeclared = (diffReportables.ElementAt(1) as IReportable).GetReportData<ConfigReportSource>();
                    if (_rsDeclared != null)
                    {
                        _reportItemsDeclared = _rsDeclared.ReportData;
                    }
                }
                else if ( diffReportables.ElementAt(1) is IEnumerable<ReportItem> )
                {
                    _reportItemsDeclared = (IEnumerable<ReportItem>)diffReportables.ElementAt(1);
                }

                // Concat keeps duplicates: a key present on both sides yields two identical tuples
                // and so two join results. Collapsing them is left to the Distinct below.
                var reportItemDistinctKeys = _reportItemsInstalled.Concat(_reportItemsDeclared)
                    .Select(x => Tuple.Create<string,string,string>(x.Group,x.Description,x.GroupKey));

                if (Log.IsDebugEnabled)
                {
                    foreach (var r in reportItemDistinctKeys )
                    {
                        Log.DebugFormat("item: {0}, {1}, {2}", r.Item1, r.Item2, r.Item3);
                    }
                }

                // Both queries are lazy, so with debug logging on, JoinFunction runs once for the
                // log loop and again for AddRange. The filter removes the fallback item
                // JoinFunction builds after an exception, because its Group and GroupKey are
                // empty.
                var tempDiffReportItems = reportItemDistinctKeys.Select(r => JoinFunction(r, _reportItemsInstalled, _reportItemsDeclared)).Where(i => !string.IsNullOrEmpty(i.Group) && !string.IsNullOrEmpty(i.GroupKey)).Distinct(new ReportItemComparer());

                if (Log.IsDebugEnabled)
                {
                    foreach (var cdi in tempDiffReportItems)
                    {
                        Log.DebugFormat("cdi: GroupOrder: {9} -> PropsOrder: {10}; {0}, {1}, {2}: string: {3}<?>{4}, num: {5}<?>{6}, unit: {7}<?>{8}", 
                            cdi.Group, 
                            cdi.Description,
                            cdi.GroupKey,
                            cdi.StringValue1, 
                            cdi.StringValue2,
                            cdi.NumericValue1,
                            cdi.NumericValue2,
                            cdi.Unit1,
                            cdi.Unit2,
                            cdi.GroupOrder,
                            cdi.PropsOrder);
                    }
                }
 
                diffReportItems.AddRange(tempDiffReportItems);

                rds = new ConfigDiffReportSource(diffReportItems) { HeaderTitleKey = "lblHeaderConfigDiffReport" };
                // The cast goes through object because a concrete class cannot be cast directly to
                // an unconstrained generic T.
                return (T)(object)rds;
            }
            // For the reference types callers use here, this returns null.
            return default(T);
        }

        /// <summary>
        /// Each side is matched on the first item whose three key fields equal the tuple's. If both
        /// sides match, the installed item wins for the orders. The GroupKey is prefixed with the
        /// GroupOrder, so GroupOrder 3 and key "Net" give "3Net". A missing side gets "", NaN and
        /// "" for its string, number and unit.
        /// </summary>
        private ConfigDiffItem JoinFunction(Tuple<string, string, string> r, IEnumerable<ReportItem> a, IEnumerable<ReportItem> b)
        {
            ReportItem itemInstalled = a.FirstOrDefault(x =>
                    x.Group == r.Item1 && x.Description == r.Item2 && x.GroupKey == r.Item3);

            ReportItem itemDeclared =  b.FirstOrDefault(x =>
                    x.Group == r.Item1 && x.Description == r.Item2 && x.GroupKey == r.Item3);

            ConfigDiffItem diffItem = null;
            try
            {
                diffItem = new ConfigDiffItem
                {
                    Group = r.Item1,
                    Description = r.Item2,
                    GroupKey = ( itemInstalled == null ) 
                                ? itemDeclared.GroupOrder.ToString() + r.Item3
                                : itemInstalled.GroupOrder.ToString() + r.Item3,
                    GroupOrder = (itemInstalled == null)
                                ? itemDeclared.GroupOrder
                                : itemInstalled.GroupOrder,
                    PropsOrder = (itemInstalled == null)
                                ? itemDeclared.PropsOrder
                                : itemInstalled.PropsOrder,
                    StringValue1 = itemInstalled == null ? "" : itemInstalled.StringValue,
                    StringValue2 = itemDeclared == null ? "" : itemDeclared.StringValue,
                    NumericValue1 = itemInstalled == null ? double.NaN : itemInstalled.NumericValue ?? double.NaN,
                    NumericValue2 = itemDeclared == null ? double.NaN : itemDeclared.NumericValue ?? double.NaN,
                    Unit1 = itemInstalled == null ? "" : itemInstalled.Unit,
                    Unit2 = itemDeclared == null ? "" : itemDeclared.Unit,
                };
            }
            catch (Exception ex)
            {
                // If building the item throws, the error is logged and the item is replaced below
                // by a blank one rather than rethrown.
                Log.Error(ex, ex);
            }
            
            if ( diffItem == null )
            {
                diffItem = new ConfigDiffItem { 
                    GroupOrder = 0, 
                    PropsOrder = 0, 
                    Description = "", 
                    Group = "", 
                    GroupKey = "", 
                    StringValue1 = "", 
                    StringValue2 = ""
                };
            }
            // Double.Equals treats NaN as equal to NaN, unlike ==. So a null string with no
            // numeric value becomes "", while a null string next to a real number stays null.
            if ( string.IsNullOrEmpty(diffItem.StringValue1) )
            {
                if ( diffItem.NumericValue1.Equals(double.NaN))
                {
                    diffItem.StringValue1 = "";
                } 
            }
            if ( string.IsNullOrEmpty(diffItem.StringValue2) )
            {
                if (diffItem.NumericValue2.Equals(double.NaN))
                {
                    diffItem.StringValue2 ="";
                }
            }
            return diffItem;
        }

        public event EventHandler SupportedReportTypeChanged;

        private void RaiseSupportedReportTypeChangedEvent()
        {
            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation. Handlers receive null instead of
            // EventArgs.
            EventHandler handler = this.SupportedReportTypeChanged;

            if ( handler != null)
            {
                handler(this, null);
            }
        }
    }
}
