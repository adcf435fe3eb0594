/*
 * Contract for localization and units. It holds the available and current cultures, modules and
 * unit, and maps unit ids to keys, names and physical quantities. It converts single values and
 * double arrays between units, and every conversion has a Back counterpart. It stores resource
 * dictionaries per module at default, per-culture and unit level, supplied either as objects or as
 * URIs. RegisterPropertyUpdate ties an owner's property, chosen by an expression, to a string id
 * of a module, and AddSharedDictionary lets one module use another module's strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;

namespace CommonUIInterfaces.I18n
{
    public delegate void CurrentCultureChangedHandler(String currentCulture);
    public delegate void UnitChangedHandler(String unit);

    public interface Ii18nManager
    {
        ObservableCollection<String> AvailableCultures { get; }
        ObservableCollection<String> AvailableModules { get; }

        String CurrentCulture { get; set; }
        String CurrentUnit { get; set; }
        String GetUnitName(String unit);
        String GetUnitName(ushort unitId);
        ushort GetUnitId(string unitKey);
        string GetUnitKey(ushort unitId);
        PhysicalQuantity GetPhysicalQuantity(ushort unitId);
        PhysicalQuantity GetPhysicalQuantity(string unitKey);
        CultureInfo CurrentCultureInfo { get; }
        /// <summary>
        /// Each conversion takes a value and a converter param; the Back variants undo it, and the
        /// plural forms work on double arrays.
        /// </summary>
        object ConvertValue(object value, object param);
        object ConvertValueBack(object value, object param);
        double[] ConvertValues(double[] value, object param);
        double[] ConvertValueBacks(double[] value, object param);

        /// <summary>
        /// The Relativ methods are a separate set of conversions with the same shape: single value,
        /// Back and array forms.
        /// </summary>
        object ConvertValueRelativ(object value, object param);
        object ConvertValueBackRelativ(object value, object param);
        double[] ConvertValuesRelativ(double[] value, object param);
        double[] ConvertValueBacksRelativ(double[] value, object param);

        /// <summary>
        /// The expression picks the owner's member, for example x =&gt; x.Label, and pairs it with
        /// stringId in moduleId.
        /// </summary>
        void RegisterPropertyUpdate<T>(T owner, String moduleId, String stringId, Expression<Func<T, object>> exp);
        ResourceDictionary GetResourceDictionary(String moduleId);
        ResourceDictionary GetUnitResourceDictionary();
        void RegisterUnitResourceDictionary(ResourceDictionary dictionary);
        void RegisterDefaultResourceDictionary(String moduleId, ResourceDictionary dictionary);
        void RegisterLanguageResourceDictionary(String moduleId, String culture, ResourceDictionary dictionary);
        void RegisterUnitResourceDictionary(Uri dictionary);
        void RegisterDefaultResourceDictionary(String moduleId, Uri dictionary);
        void RegisterLanguageResourceDictionary(String moduleId, String culture, Uri dictionary);
        /// <summary>
        /// Setzt die Ressourcen im ResourceDictonary des angegebenen Modules als SharedDictionary eines anderen Modules (addiert diese also)
        /// Mehrfaches Aufrufen dieser Methode ist möglich, Dictionaries werden hinzugefügt.
        /// </summary>
        /// <param name="moduleId">Die ID des Modules, für welches die Shared Dictionaries gesetzt werden sollen</param>
        /// <param name="sharedModuleId">Die ID des Modules dessen Dictionary anderen Modulen bereit gestellt werden soll</param>
        void AddSharedDictionary(String moduleId, String sharedModuleId);
        /// <summary>
        /// Returns, as strings, the module ids whose dictionaries are shared with the given module.
        /// </summary>
        IEnumerable<string> GetSharedDictionaries(String moduleId);
        ResourceDictionary GetDefaultResourceDictionary(String moduleId);
        ResourceDictionary GetLanguageResourceDictionary(String moduleId, String culture);
        /// <summary>
        /// Loads more language dictionaries for a module from a directory path.
        /// </summary>
        void LoadAddtionalLanguageResourceDictionary(string moduleId, string directoryPath);
    }

}
