/*
 * Writes the description of a "Fields" widget into a BsonDocument, with every key placed under a
 * caller-supplied path prefix. Nine numbered fields are written. Each field gets a name entry and,
 * for most, a block data source that reads one member of the ServiceGlobal or ComCardProStatus
 * block, plus extra value and unit entries. The FIELD_NAME, FIELD_VALUE and FIELD_UNIT helpers
 * from the static import build each field's path segment from its index string.
 */
using System;
using PelraVia.GeneratedCode;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using static GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths;

namespace RalveZo.Profile.WidgetData
{
    internal static class ServiceDataWidget
    {
        /// <summary>
        /// orderId is stored unchanged as the widget's UIOrder. widgetPathPrefix is concatenated
        /// directly in front of every key, so the same prefix and document must not be shared with
        /// another widget.
        /// </summary>
        public static void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int orderId)
        {
            string prefix = widgetPathPrefix;
            bson.SetElement(prefix + ".UIType.Name.C", "Fields");
            bson.SetElement(prefix + ".UIType.Version.C", 1);
            bson.SetElement(prefix + ".UIPriority.C", 2);
            bson.SetElement(prefix + ".UIOrder.C", orderId);
            bson.SetElement(prefix + ".Name.TT", "lblService");
            // The single index string is reassigned before each field. Every key for that field is
            // built from it, so each block must set index first.
            string index;

            index = "1";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblInOperation");
            BlockDataSource upTimeDataSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(TelterenComCardAddress.ServiceGlobal, s => s._UpTime);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", upTimeDataSource);
            // The .S factor evaluates as 1.0f/60/60/24 = 1/86400 ≈ 1.157e-5 in float arithmetic.
            // For example, 172800 times this factor is 2.0, matching the unit_day unit.
            bson.SetElement(prefix + FIELD_VALUE(index) + ".S", 1.0f / 60 / 60 / 24);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
            bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_day");

            index = "2";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblInOperationTotal");
            BlockDataSource workHourDataSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(TelterenComCardAddress.ServiceGlobal, s => s._WorkHours);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", workHourDataSource);
            // This field also uses unit_day but a factor of 1/24. For example, 48 times this
            // factor is 2.0, so the factor differs from field 1's even though both show days.
            bson.SetElement(prefix + FIELD_VALUE(index) + ".S", 1.0f / 24);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
            bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_day");

            index = "3";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblSupplyVoltage");
            // Unlike the other fields, this source reads a float from the ComCardProStatus block
            // at the Lan1Status address rather than from ServiceGlobal. It sets an offset entry of
            // 0 but no .S entry.
            BlockDataSource supplyDataSource = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, float>(TelterenComCardAddress.Lan1Status, s => s._SupplyVoltage);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", supplyDataSource);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".O", 0.0f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
            bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_volt");

            index = "4";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblColdStarts");
            // Fields 4 and 5 write only a name and a data source, with no .S, .DP or unit entries.
            BlockDataSource noOfPowerOnDataSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, int>(TelterenComCardAddress.ServiceGlobal, s => s._NofPowerOn);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", noOfPowerOnDataSource);

            index = "5";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblConfiguredAmount");
            BlockDataSource noOfConfigUpdatesDataSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(TelterenComCardAddress.ServiceGlobal, s => s._NofConfigUpdates);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", noOfConfigUpdatesDataSource);

            index = "6";
            // Field 6 gets only a name entry under .C rather than .TT, and no value or unit keys.
            bson.SetElement(prefix + FIELD_NAME(index) + ".C", "");

            index = "7";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblCurrTemp");
            BlockDataSource currTempDs = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, Int16>(TelterenComCardAddress.ServiceGlobal, s => s._CurrTemperature);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", currTempDs);
            // The three temperature fields read Int16 members and share the same settings: a 0.1
            // factor, a 0 offset, one decimal place and unit_degree_celsius. For example, a raw
            // 235 times 0.1 gives 23.5.
            bson.SetElement(prefix + FIELD_VALUE(index) + ".S", 0.1f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".O", 0.0f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
             bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_degree_celsius");

            index = "8";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblMinTemp");
            BlockDataSource minTempDs = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, Int16>(TelterenComCardAddress.ServiceGlobal, s => s._MinTemperature);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", minTempDs);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".S", 0.1f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".O", 0.0f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
            bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_degree_celsius");

            index = "9";
            bson.SetElement(prefix + FIELD_NAME(index) + ".TT", "lblMaxTemp");
            BlockDataSource maxTempDs = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, Int16>(TelterenComCardAddress.ServiceGlobal, s => s._MaxTemperature);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DS", maxTempDs);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".S", 0.1f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".O", 0.0f);
            bson.SetElement(prefix + FIELD_VALUE(index) + ".DP", 1);
            bson.SetElement(prefix + FIELD_UNIT(index) + ".C", "unit_degree_celsius");
        }
    }
}
