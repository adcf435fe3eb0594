/*
 * Builds the description of one panel by writing dotted-path keys into the given BsonDocument, all
 * under the caller's widgetPathPrefix. It writes a header first, then nine fields with ids "1" to
 * "9". Each field gets a text-key label, and most get a data-source link read from a ServiceGlobal
 * member, with optional scale, offset, decimal places and unit keys stored beside the value path.
 * The only shared state is two static readonly values reused for every field, so the method can be
 * called repeatedly with different documents or prefixes.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using GenericUIModule;
using WidgetDescription = GenericUIModule.WidgetDescription;
using System;
using System.Linq.Expressions;

namespace IxveRa.Profile.WidgetData
{
    /// <summary>
    /// Writes the BSON description of the service status panel: operating times, counters and
    /// temperatures, all bound to the same block address.
    /// </summary>
    internal static class ServiceDataWidget
    {
        /// <summary>
        /// Passed as the second BlockAddress component for every field below, so all values come
        /// from the same block.
        /// </summary>
        private static readonly byte serBitCount = 2;
        /// <summary>
        /// Suffix added to a field's FIELD_VALUE path for the data-source link; the scale, offset
        /// and decimal settings go to sibling suffixes ".S", ".O" and ".DP" under that same value
        /// path.
        /// </summary>
        private static readonly string DS = ".DS";

        /// <summary>
        /// Returns nothing and only adds keys to bson; every key starts with widgetPathPrefix, and
        /// OrderId is written unchanged as the panel's UIOrder.
        /// </summary>
        public static void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int OrderId)
        {
            // Widget header: a "Fields" layout, version 1, with priority and order.
            bson.SetElement(widgetPathPrefix + ".UIType.Name.C", "Fields");
            bson.SetElement(widgetPathPrefix + ".UIType.Version.C", 1);
            bson.SetElement(widgetPathPrefix + ".UIPriority.C", 2);
            bson.SetElement(widgetPathPrefix + ".UIOrder.C", OrderId);
            // Localisable text keys such as "lblService" are stored under ".TT", while literal
            // values such as "Fields", the version, the unit names and the empty spacer names use
            // ".C".
            bson.SetElement(widgetPathPrefix + ".Name.TT", "lblService");

            const string UpTimeId = "1";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(UpTimeId) + ".TT", "lblInOperation");
            // The selector lambda picks the ServiceGlobal member to read, and the second type
            // argument names its type; it changes from field to field (uint here, int, ushort and
            // short below). The two trailing arguments are null for every field in this method.
            var upTimeLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, uint>(
                new BlockAddress(15, serBitCount, 0),
                s => s._UpTime, null, null);

            // The link object itself is stored as the element value, not a copied number.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(UpTimeId) + DS, upTimeLink);
            // The raw uptime is scaled by 1/86400 into days, for example 172800 becomes 2.0 days,
            // shown with one decimal.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(UpTimeId) + ".S", 1.0f / (24 * 60 * 60));
            // One decimal place: 90000 raw becomes 90000 / 86400 ≈ 1.04 days, displayed as 1.0.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(UpTimeId) + ".DP", 1);
            // Unit names sit under the separate FIELD_UNIT path, not under the value path.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(UpTimeId) + ".C", "unit_day");

            const string WorkHoursId = "2";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(WorkHoursId) + ".TT", "lblInOperationTotal");
            // Same address as the uptime field; only the selected member differs.
            var workHoursLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, uint>(
                new BlockAddress(15, serBitCount, 0),
                s => s._WorkHours, null, null);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(WorkHoursId) + DS, workHoursLink);
            // The work-hours value is scaled by 1/24 into days, for example 48 becomes 2.0 days.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(WorkHoursId) + ".S", 1.0f / 24);
            // With one decimal place, 36 raw becomes 36 / 24 = 1.5 days.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(WorkHoursId) + ".DP", 1);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(WorkHoursId) + ".C", "unit_day");

            // Field 3 has an empty name and acts as a spacer between the time fields and the
            // counters; field 6 does the same before the temperatures.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".C", "");

            const string ColdStartsId = "4";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(ColdStartsId) + ".TT", "lblColdStarts");
            // Read as int, unlike the uint time fields and the ushort counter below.
            var coldStartsLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, int>(
                new BlockAddress(15, serBitCount, 0),
                s => s._NofPowerOn, null, null);

            // The counters have no scale or unit set, so they are shown as raw integers.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(ColdStartsId) + DS, coldStartsLink);



            const string ConfiguredAmountId = "5";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(ConfiguredAmountId) + ".TT", "lblConfiguredAmount");
            // Read as ushort; like field 4, it gets only a label and a data source.
            var configuredAmountLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, ushort>(
                new BlockAddress(15, serBitCount, 0),
                s => s._NofConfigUpdates, null, null);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(ConfiguredAmountId) + DS, configuredAmountLink);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".C", "");

            const string CurrentTempId = "7";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(CurrentTempId) + ".TT", "lblCurrTemp");
            // Read as short, so negative values keep their sign before the 0.1 scale is applied.
            var currtempLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, short>(
                new BlockAddress(15, serBitCount, 0),
                s => s._CurrTemperature, null, null);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(CurrentTempId) + DS, currtempLink);
            // Temperatures are read as signed shorts and scaled by 0.1 with offset 0, for example
            // 235 becomes 23.5 °C and -50 becomes -5.0 °C.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(CurrentTempId) + ".S", 0.1f);
            // Only the temperature fields write an explicit ".O" offset; the two time fields set
            // scale and decimals but no offset.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(CurrentTempId) + ".O", 0.0f);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(CurrentTempId) + ".DP", 1);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(CurrentTempId) + ".C", "unit_degree_celsius");

            const string MinTempId = "8";
            // This field is the minimum temperature and the next one is the maximum.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(MinTempId) + ".TT", "lblMinTemp");
            // Same short type, address, scale, offset, decimals and unit as the current
            // temperature; only the member and label differ.
            var minTempLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, short>(
                new BlockAddress(15, serBitCount, 0),
                s => s._MinTemperature, null, null);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MinTempId) + DS, minTempLink);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MinTempId) + ".S", 0.1f);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MinTempId) + ".O", 0.0f);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MinTempId) + ".DP", 1);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(MinTempId) + ".C", "unit_degree_celsius");


            const string MaxTempId = "9";
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(MaxTempId) + ".TT", "lblMaxTemp");
            // The maximum follows the minimum with identical settings, so -123 raw is shown as
            // -12.3 °C, just as it would be in field 8.
            var maxTempLink = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.ServiceGlobal, short>(
                new BlockAddress(15, serBitCount, 0),
                s => s._MaxTemperature, null, null);

            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MaxTempId) + DS, maxTempLink);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MaxTempId) + ".S", 0.1f);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MaxTempId) + ".O", 0.0f);
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_VALUE(MaxTempId) + ".DP", 1);
            // This is the last key written. The ids used run from "1" to "9", including the
            // spacers "3" and "6", so a new field needs an unused id; reusing one passes the same
            // string to the path helpers as an existing field.
            bson.SetElement(widgetPathPrefix + WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_UNIT(MaxTempId) + ".C", "unit_degree_celsius");
        }
    }
}
