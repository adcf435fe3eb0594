/*
 * Turns a model into report rows. An IElementListCreator from the service locator builds the
 * model's elements for groupFilter, and only visible, active elements are kept. Each kept element
 * becomes a ReportItem whose value fields depend on the kind of value getter/setter it holds. All
 * rows share the group fields and get consecutive PropsOrder numbers.
 */
using CommonAdministrativeInterface.Reporting;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonDAVFramework.Helper
{
    public class ReportItemCreator
    {

        public static List<ReportItem> GetReportItemList(Object model, string groupName, string groupFilter, string groupNameId, int groupOrder, int propsOrder = 100)
        {
            var i18n = new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "SharedDictionaries_Gobal" };
            var test = ServiceLocator.Current.GetInstance<IElementListCreator>();
            //Reporting
            var elemlist = test.CreateElementList(model, groupFilter);

            var lstreport = new List<ReportItem>();

            // Hidden and Collapsed elements are dropped, as are inactive ones.
            var relElements = elemlist.Where(s => s.Visible == Visibility.Visible)
                                           .Where(s => s.Active);


            // Only kept elements are counted: with the default of 100, three rows get 100, 101 and
            // 102.
            var propCnt = propsOrder;

            foreach (var element in relElements)
            {
                var repItem = new ReportItem();
                repItem.Description = element.DisplayName;
                repItem.Unit = element.Unit;
                repItem.Group = groupName;
                // An empty groupNameId falls back to groupName, "lblBasic" is replaced by the
                // fixed key "aaaFirstGroup", and any other id is used as is.
                repItem.GroupKey = string.IsNullOrEmpty(groupNameId) ? groupName : groupNameId.Equals("lblBasic") ? "aaaFirstGroup" : groupNameId;
                repItem.GroupOrder = groupOrder;
                repItem.PropsOrder = propCnt++;

                if (element.Value == null)
                {
                    repItem.StringValue = "-";
                }
                else if (element.Value is AbstractBooleanValueGetterSetter)
                {
                    // The yes/no text comes from the shared dictionary; a non-string entry leaves
                    // StringValue null.
                    repItem.StringValue = (((AbstractBooleanValueGetterSetter)element.Value).Value ? i18n["lblYes"] : i18n["lblNo"]) as string;
                }
                else if (element.Value is AbstractEnumValueGetterSetter)
                {
                    var enumItem = ((AbstractEnumValueGetterSetter)element.Value).Value;

                    if (enumItem != null)
                    {
                        repItem.StringValue = enumItem.EnumDisplayName;
                        repItem.NumericValue = Convert.ToDouble(enumItem.EnumValue);
                        repItem.EnumValue = (Enum)enumItem.EnumValue;
                        repItem.LedColor = repItem.EnumValue.GetAttribute<LedColorAttribute>() != null ? repItem.EnumValue.GetAttribute<LedColorAttribute>().Color.ToString() : LedColorEnum.GRAY.ToString();
                    }
                    else
                        repItem.LedColor = LedColorEnum.GRAY.ToString();

                }
                else if (element.Value is AbstractSelectionValueGetterSetter)
                {
                    repItem.StringValue = ((AbstractSelectionValueGetterSetter)element.Value).Value.SelectionDisplayName;
                }
                else if (element.Value is AbstractNumericValueGetterSetter)
                {
                    var numitem = (AbstractNumericValueGetterSetter)element.Value;
                    // Numbers go only into NumericValue, taken from HiddenValue and rounded to
                    // three places with ties to even, so 2.34567 becomes 2.346.
                    repItem.NumericValue = Math.Round(numitem.HiddenValue, 3);
                }
                else if (element.Value is AbstractStringValueGetterSetter)
                {
                    repItem.StringValue = ((AbstractStringValueGetterSetter)element.Value).Value;
                    // Null or empty text is shown as "-", the same as a missing value.
                    repItem.StringValue = string.IsNullOrEmpty(repItem.StringValue) ? "-" : repItem.StringValue;
                }
                // Elements of any other value kind are still added, carrying only the descriptive
                // and ordering fields.
                lstreport.Add(repItem);
            }
            return lstreport;
        }
    }
}
