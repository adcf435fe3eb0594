/*
 * Loads and merges per-module string resources for the current culture, converts values and unit
 * names into the chosen system of measurement, and keeps registered properties translated. Each
 * module id owns one merged ResourceDictionary, which Update builds from its shared modules, its
 * default dictionary and its dictionary for CurrentCulture. Setting CurrentCulture rebuilds the
 * modules, then FireCurrentCultureChanged saves settings, rewrites properties registered through
 * RegisterPropertyUpdate and publishes the culture and unit events. Unit lookups and conversions
 * read Unit entries of the unit dictionary and pick the alternative whose SystemOfMeasurement
 * equals CurrentUnit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Prism.Events;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Markup;
using System.Reflection;
using System.Linq.Expressions;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.I18n;
using System.Globalization;
using System.Linq;

namespace I18NModule;

[Export(typeof(CommonUIInterfaces.I18n.Ii18nManager))]
public class I18nManagerImpl : CommonUIInterfaces.I18n.Ii18nManager
{
    /// <summary>
    /// Chosen system of measurement, compared with each alternative unit's SystemOfMeasurement in
    /// every conversion and name lookup; set to "si" in the constructor when the saved settings
    /// have none.
    /// </summary>
    private string _currentUnit;
    /// <summary>
    /// Culture name used as key into the per-module language dictionaries; while it is null, Update
    /// merges only shared and default dictionaries.
    /// </summary>
    private string _currentCulture;
    private System.Collections.ObjectModel.ObservableCollection<string> _availableCultures;
    private System.Collections.ObjectModel.ObservableCollection<string> _availableModules;

    /// <summary>
    /// Per module id, the dictionary handed out by GetResourceDictionary; Update clears and refills
    /// this same instance, so holders of it see each rebuild.
    /// </summary>
    private Dictionary<string, ResourceDictionary> _mergedResourceDictionaries;
    /// <summary>
    /// Per module id, the culture-neutral strings; UpdateAll walks only these keys.
    /// </summary>
    private Dictionary<string, ResourceDictionary> _defaultResourceDictionaries;
    /// <summary>
    /// Module id, then culture name, to that culture's strings.
    /// </summary>
    private Dictionary<string, Dictionary<string, ResourceDictionary>> _languageResourceDictionary;
    /// <summary>
    /// Module id to the module ids whose merged dictionaries it includes, in the order they were
    /// added.
    /// </summary>
    private Dictionary<string, List<string>> _sharedDictionaries;
    /// <summary>
    /// Holds no entries of its own; each unit file becomes one of its merged dictionaries.
    /// </summary>
    private ResourceDictionary _unitDictionary;
    private CommonUIInterface.I18n.UnitChangedEvent _unitChangedEvent;
    private CommonUIInterface.I18n.CurrentCultureChangedEvent _currentCultureChangedEvent;
    private IEventAggregator _eventAggregator;
    private CommonAdministrativeInterface.Settings.ISettingsManager settingsManager;
    private IBusyIndicator _busyIndicator;
    private CultureInfo _currentCultureInfo;

    /// <summary>
    /// Per module id, each RegisterPropertyUpdate call as string id, weak owner and property to
    /// set; the weak reference lets owners be collected, and dead entries are dropped in
    /// UpdateRegisterProperties.
    /// </summary>
    private Dictionary<string, List<Tuple<string, WeakReference, PropertyInfo>>> propertyDB = new Dictionary<string, List<Tuple<string, WeakReference, PropertyInfo>>>();
    private readonly object propertyDBMutex = new object();

    [ImportingConstructor]
    public I18nManagerImpl(CommonAdministrativeInterface.Settings.ISettingsManager _settingsManager, IEventAggregator eventAggregator, IBusyIndicator busyIndicator)
    {
        _eventAggregator = eventAggregator;
        _busyIndicator = busyIndicator;
        _unitChangedEvent = _eventAggregator.GetEvent<CommonUIInterface.I18n.UnitChangedEvent>();
        _currentCultureChangedEvent = this._eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>();
        _availableCultures = new System.Collections.ObjectModel.ObservableCollection<string>();
        _availableModules = new System.Collections.ObjectModel.ObservableCollection<string>();
        _defaultResourceDictionaries = new Dictionary<string, ResourceDictionary>();
        _mergedResourceDictionaries = new Dictionary<string, ResourceDictionary>();
        _languageResourceDictionary = new Dictionary<string, Dictionary<string, ResourceDictionary>>();
        _sharedDictionaries = new Dictionary<string, List<string>>();
        _unitDictionary = new ResourceDictionary();
        // The built-in unit table is registered before CurrentUnit is set, so unit lookups have
        // their base entries from the start.
        RegisterUnitResourceDictionary(new Uri("/DeviceUtility;component/src/I18NModule/Units.xaml", UriKind.RelativeOrAbsolute));
        settingsManager = _settingsManager;

        if (settingsManager != null)
        {
            // Without saved settings the unit falls back to "si" and the culture stays unset;
            // without a settings manager both stay null.
            I18nSettings i18SettingsParameters = settingsManager.GetSettings<I18nSettings>("I18NManager");
            // Assigning through the property, not the field, also saves the settings and publishes
            // the unit event.
            CurrentUnit = i18SettingsParameters == null || string.IsNullOrEmpty(i18SettingsParameters.SelectedUnit) ? "si" : i18SettingsParameters.SelectedUnit;
            if (i18SettingsParameters != null && !string.IsNullOrEmpty(i18SettingsParameters.SelectedCulture))
                CurrentCulture = i18SettingsParameters.SelectedCulture;
        }

        // the language names are shown only after all modules are loaded
        // and the culture has been totally initialized and no longer changed with new languages loaded by other modules
        _eventAggregator.GetEvent<CommonUIInterface.AppHandling.PostModuleInitEvent>().Subscribe(e =>
        {
            FireCurrentCultureChanged();
        });
    }

    /// <summary>
    /// Stores the unit and the culture together, so a change of either one writes the other's
    /// current value too.
    /// </summary>
    public void saveUserSettings()
    {
        if (settingsManager != null)
        {
            settingsManager.SaveSettings("I18NManager", new I18nSettings
            {
                SelectedUnit = CurrentUnit,
                SelectedCulture = CurrentCulture
            });
        }
    }

    /// <summary>
    /// A unit change only saves and publishes; nothing is rebuilt, because the conversions read
    /// CurrentUnit on each call.
    /// </summary>
    protected void FireUnitChanged()
    {
        saveUserSettings();
        _unitChangedEvent.Publish(CurrentUnit);
    }

    /// <summary>
    /// Settings are saved first, then registered properties are rewritten from the already rebuilt
    /// dictionaries, then subscribers hear of the culture and also of the unit, since GetUnitName
    /// reads translated names.
    /// </summary>
    protected void FireCurrentCultureChanged()
    {
        saveUserSettings();
        UpdateRegisterProperties();
        _currentCultureChangedEvent.Publish(CurrentCulture);
        _unitChangedEvent.Publish(CurrentUnit);
    }

    public System.Collections.ObjectModel.ObservableCollection<string> AvailableCultures
    {
        get { return _availableCultures; }
    }

    public System.Collections.ObjectModel.ObservableCollection<string> AvailableModules
    {
        get { return _availableModules; }
    }

    public string CurrentUnit
    {
        get
        {
            return _currentUnit;
        }
        set
        {
            _currentUnit = value;
            FireUnitChanged();
        }
    }

    public string CurrentCulture
    {
        get 
        { 
            return _currentCulture; 
        }
        set
        {
            // With the Remoting flag set, any requested culture is replaced by "en".
            if (!CommonUIInterface.Parameter.ParameterParser.FlagEnabled("Remoting"))
            {
                _currentCulture = value;
            }
            else
            {
                _currentCulture = "en";
            }
            // Two CultureInfo objects get the thin space U+2009 as digit group separator, one for
            // the thread and one exposed as CurrentCultureInfo; 1234567 formatted with "N0" then
            // shows as 1 234 567 with thin spaces.
            System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo(_currentCulture);
            CurrentCultureInfo = new System.Globalization.CultureInfo(_currentCulture);
            CurrentCultureInfo.NumberFormat.NumberGroupSeparator = "\u2009";
            newCulture.NumberFormat.NumberGroupSeparator = "\u2009";
            // Only the calling thread's culture is changed.
            System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;
            // Dictionaries are rebuilt before FireCurrentCultureChanged, so the property update
            // reads the new culture's strings.
            UpdateAll();
            FireCurrentCultureChanged();
        }
    }

    /// <summary>
    /// Callers on other threads can format with this, since only the setting thread's culture is
    /// changed.
    /// </summary>
    public System.Globalization.CultureInfo CurrentCultureInfo
    {
        get { return _currentCultureInfo; }
        private set
        {
            _currentCultureInfo = value;
        }
    }

    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()!.DeclaringType);

    /// <summary>
    /// Creates the module's dictionary empty on first request, so callers can hold it before the
    /// module registers anything; later calls return the same instance.
    /// </summary>
    public ResourceDictionary GetResourceDictionary(string moduleId)
    {
        if (!_mergedResourceDictionaries.ContainsKey(moduleId))
        {
            _mergedResourceDictionaries[moduleId] = new ResourceDictionary();
        }
        return _mergedResourceDictionaries[moduleId];
    }

    /// <summary>
    /// Replaces any earlier default dictionary of the module and rebuilds its merged dictionary,
    /// shared ones included; a failure is only logged and the module keeps its earlier state.
    /// </summary>
    public void RegisterDefaultResourceDictionary(string moduleId, ResourceDictionary dictionary)
    {
        try
        {
            // Reading each entry makes an entry that fails to load throw here, inside the try,
            // before the dictionary is registered.
            foreach (object key in dictionary.Keys)
            {
                var test = dictionary[key] as string;
            }

            // The module list gets each id once, even when defaults are registered again.
            if (!_availableModules.Any(x => moduleId == x))
                _availableModules.Add(moduleId);

            _defaultResourceDictionaries[moduleId] = dictionary;

            Update(moduleId, true);
        }
        catch (Exception ex)
        {
            if (Log.IsErrorEnabled)
                Log.Error(ex, ex);
        }
    }

    /// <summary>
    /// Registers strings for one culture; the merged dictionary is rebuilt only when that culture
    /// is current, otherwise it is picked up at the next culture change.
    /// </summary>
    public void RegisterLanguageResourceDictionary(string moduleId, string culture, ResourceDictionary dictionary)
    {
        try
        {
            foreach (object key in dictionary.Keys)
            {
                var test = dictionary[key] as string;
            }

            if (!_languageResourceDictionary.ContainsKey(moduleId))
            {
                _languageResourceDictionary[moduleId] = new Dictionary<string, ResourceDictionary>();
            }
            _languageResourceDictionary[moduleId][culture] = dictionary;

            // Every registered culture becomes selectable, whether or not it is current.
            if (!_availableCultures.Any(x => culture == x))
                _availableCultures.Add(culture);

            if (culture == CurrentCulture)
            {
                Update(moduleId, true);
            }
        }
        catch (Exception ex)
        {
            if (Log.IsErrorEnabled)
                Log.Error(ex, ex);
        }
    }

    /// <summary>
    /// Rebuilds every module that has a default dictionary, under the busy indicator; refreshShared
    /// is false, so a shared module is rebuilt here only if it has default strings of its own.
    /// </summary>
    private void UpdateAll()
    {
        _busyIndicator.DoBusyAction(() =>
        {
            foreach (var modId in _defaultResourceDictionaries.Keys)
            {
                Update(modId, false);
            }
        });
    }

    /// <summary>
    /// Merges shared modules first, then the defaults, then the current culture's strings. WPF
    /// searches merged dictionaries from the last added back, so a language entry wins over a
    /// default with the same key and both win over shared ones; a key missing from the language
    /// file falls back to the default text.
    /// </summary>
    private void Update(string moduleId, bool refreshShared = true)
    {
        var dict = GetResourceDictionary(moduleId);
        // Own entries and merged dictionaries are both cleared, so nothing of the previous culture
        // remains.
        dict.Clear();
        dict.MergedDictionaries.Clear();
        if (_sharedDictionaries.ContainsKey(moduleId))
        {
            foreach (var sharedDict in _sharedDictionaries[moduleId])
            {
                // With refreshShared the shared module is rebuilt first, recursing through its own
                // shared modules.
                if (refreshShared)
                    Update(sharedDict, true);
                dict.MergedDictionaries.Add(GetResourceDictionary(sharedDict));
            }
        }

        if (_defaultResourceDictionaries.ContainsKey(moduleId))
            dict.MergedDictionaries.Add(_defaultResourceDictionaries[moduleId]);
        if (CurrentCulture != null && _languageResourceDictionary.ContainsKey(moduleId) && _languageResourceDictionary[moduleId].ContainsKey(CurrentCulture))
            dict.MergedDictionaries.Add(_languageResourceDictionary[moduleId][CurrentCulture]);
    }

    /// <summary>
    /// Assigning Source loads the file at once, outside the overload's try, so a load error reaches
    /// the caller.
    /// </summary>
    public void RegisterDefaultResourceDictionary(string moduleId, Uri dictionary)
    {
        RegisterDefaultResourceDictionary(moduleId, new ResourceDictionary
        {
            Source = dictionary
        });

    }

    public void RegisterLanguageResourceDictionary(string moduleId, string culture, Uri dictionary)
    {
        RegisterLanguageResourceDictionary(moduleId, culture, new ResourceDictionary
        {
            Source = dictionary
        });
    }

    /// <summary>
    /// An unknown module gets a new empty dictionary that is not stored.
    /// </summary>
    public ResourceDictionary GetDefaultResourceDictionary(string moduleId)
    {
        if (_defaultResourceDictionaries.ContainsKey(moduleId))
        {
            return _defaultResourceDictionaries[moduleId];
        }
        return new ResourceDictionary();
    }

    /// <summary>
    /// An empty dictionary for a new culture is created and stored only when the module already has
    /// language dictionaries, and that culture becomes available; otherwise, or for a null culture,
    /// the returned dictionary is not kept and entries added to it are never merged.
    /// </summary>
    public ResourceDictionary GetLanguageResourceDictionary(string moduleId, string culture)
    {
        if (culture != null && _languageResourceDictionary.ContainsKey(moduleId))
        {
            if (!_languageResourceDictionary[moduleId].ContainsKey(culture))
            {
                _languageResourceDictionary[moduleId][culture] = new ResourceDictionary();
                if (!AvailableCultures.Contains(culture))
                    AvailableCultures.Add(culture);
            }
            return _languageResourceDictionary[moduleId][culture];
        }
        return new ResourceDictionary();
    }

    /// <summary>
    /// Registers each culture file of the module found in the directory; a missing directory does
    /// nothing. Example: module id "Status" and file "...\Status.de-DE.xaml" give culture "de-DE".
    /// The pattern is unanchored and tested against the full path, a file whose root is not a
    /// ResourceDictionary is skipped, and each file's error is logged before the loop goes on.
    /// </summary>
    public void LoadAddtionalLanguageResourceDictionary(string moduleId, string directoryPath)
    {
        Regex cultureRegex = new Regex(Regex.Escape(moduleId) + @"\.(.*)\.xaml");

        if (Directory.Exists(directoryPath))
        {
            foreach (string file in Directory.GetFiles(directoryPath, "*.xaml").Where(x => cultureRegex.IsMatch(x)))
            {
                string culture = null;
                Match m = cultureRegex.Match(file);
                if (m.Groups.Count >= 2)
                {
                    culture = m.Groups[1].Value;

                    try
                    {
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            object o = XamlReader.Load(fs);
                            if (o is ResourceDictionary dictionary)
                            {
                                RegisterLanguageResourceDictionary(moduleId, culture, dictionary);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (Log.IsErrorEnabled)
                            Log.Error(e, e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a unit key into display text: the unit's Name, or the Name of its alternative for the
    /// current system of measurement, replaced by its translation when the I18NManager module
    /// dictionary holds a non-empty string under that name. A null or unknown key, or an entry that
    /// is not a Unit, is returned as given.
    /// </summary>
    public string GetUnitName(string unit)
    {
        var returnValue = unit;
        if (unit != null && _unitDictionary.DeepContains(unit))
        {
            if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u)
            {
                returnValue = u.Name;
                if (u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
                {
                    var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                    returnValue = alterUnit.Name;
                    if (GetResourceDictionary("I18NManager")[alterUnit.Name] is string tmp && !string.IsNullOrEmpty(tmp))
                    {
                        returnValue = tmp;
                    }
                }
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Finds the key whose Unit has this Id and returns its display name; an unknown id gives an
    /// empty string.
    /// </summary>
    public string GetUnitName(ushort unitId)
    {
        string unitName = "";

        var unitKey = GetUnitKey(unitId);
        if (unitKey != null)
            return GetUnitName(unitKey);

        return unitName;
    }

    /// <summary>
    /// Converts a stored value into the current system of measurement as (value - Offset) / Factor;
    /// with Factor 2 and Offset 10, 30 becomes (30 - 10) / 2 = 10. Without an alternative for
    /// CurrentUnit the number passes through unchanged.
    /// </summary>
    public object ConvertValue(object value, object param)
    {
        if (value != null && value != DependencyProperty.UnsetValue)
        {
            string unit = param == DependencyProperty.UnsetValue || param == null ? "" : param.ToString();
            double returnValue = Convert.ToDouble(value);

            if (unit != null && _unitDictionary.Contains(unit))
            {
                if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
                {
                    var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                    returnValue = (returnValue - alterUnit.Offset) / alterUnit.Factor;
                }
            }
            // The result is changed back to the input's type, which rounds for integers: 25 with
            // Factor 2 and Offset 10 gives 7.5, returned as the int 8 because Convert rounds
            // halves to even.
            return Convert.ChangeType(returnValue, value.GetType());
        }
        return value;
    }

    /// <summary>
    /// Inverse of ConvertValue as value * Factor + Offset, so 10 with Factor 2 and Offset 10
    /// returns 30; the parameter is cast directly and must be a string or null.
    /// </summary>
    public object ConvertValueBack(object value, object param)
    {
        if (value != null)
        {
            string unit = (string)param;
            double returnValue = Convert.ToDouble(value);

            if (unit != null && _unitDictionary.Contains(unit))
            {
                if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
                {
                    var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                    returnValue = (returnValue * alterUnit.Factor) + alterUnit.Offset;
                }
            }
            return Convert.ChangeType(returnValue, value.GetType());
        }
        return value;
    }

    /// <summary>
    /// Array form of ConvertValue; converting returns a new array, otherwise the same array comes
    /// back.
    /// </summary>
    public double[] ConvertValues(double[] value, object param)
    {
        string unit = param == DependencyProperty.UnsetValue ? "" : (string)param;

        if (unit != null && _unitDictionary.Contains(unit))
        {
            if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
            {
                var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                return value.Select(x => (x - alterUnit.Offset) / alterUnit.Factor).ToArray();
            }
        }
        return value;
    }

    /// <summary>
    /// Array form of ConvertValueBack, with the same return rule.
    /// </summary>
    public double[] ConvertValueBacks(double[] value, object param)
    {
        string unit = (string)param;

        if (unit != null && _unitDictionary.Contains(unit))
        {
            if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
            {
                var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                return value.Select(x => (x * alterUnit.Factor) + alterUnit.Offset).ToArray();
            }
        }
        return value;
    }

    /// <summary>
    /// The relative forms leave out the offset, for differences and spans: with Factor 2 a
    /// difference of 30 becomes 15 whatever the Offset, since the offsets of two converted values
    /// cancel.
    /// </summary>
    public object ConvertValueRelativ(object value, object param)
    {
        if (value != null && value != DependencyProperty.UnsetValue)
        {
            string unit = param == DependencyProperty.UnsetValue ? "" : (string)param;
            double returnValue = Convert.ToDouble(value);

            if (unit != null && _unitDictionary.Contains(unit))
            {
                if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
                {
                    var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                    returnValue /= alterUnit.Factor;
                }
            }
            return Convert.ChangeType(returnValue, value.GetType());
        }
        return value;
    }

    public object ConvertValueBackRelativ(object value, object param)
    {
        if (value != null)
        {
            string unit = (string)param;
            double returnValue = Convert.ToDouble(value);

            if (unit != null && _unitDictionary.Contains(unit))
            {
                if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
                {
                    var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                    returnValue *= alterUnit.Factor;
                }
            }
            return Convert.ChangeType(returnValue, value.GetType());
        }
        return value;
    }

    public double[] ConvertValuesRelativ(double[] value, object param)
    {
        string unit = param == DependencyProperty.UnsetValue ? "" : (string)param;

        if (unit != null && _unitDictionary.Contains(unit))
        {
            if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
            {
                var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                return value.Select(x => (x / alterUnit.Factor)).ToArray();
            }
        }
        return value;
    }

    public double[] ConvertValueBacksRelativ(double[] value, object param)
    {
        string unit = (string)param;

        if (unit != null && _unitDictionary.Contains(unit))
        {
            if (_unitDictionary[unit] is CommonUIInterfaces.I18n.Unit u && u.AlternativeUnits.Any(x => x.SystemOfMeasurement == CurrentUnit))
            {
                var alterUnit = u.AlternativeUnits.First(x => x.SystemOfMeasurement == CurrentUnit);
                return value.Select(x => (x * alterUnit.Factor)).ToArray();
            }
        }
        return value;
    }

    /// <summary>
    /// ToUnit searches unit dictionaries in the order they were added, so for a Name or Id found in
    /// two of them the first registered wins, while the indexer takes the last one added.
    /// </summary>
    public void RegisterUnitResourceDictionary(ResourceDictionary dictionary)
    {
         _unitDictionary.MergedDictionaries.Add(dictionary);
    }

    public void RegisterUnitResourceDictionary(Uri dictionary)
    {
       RegisterUnitResourceDictionary(new ResourceDictionary { Source = dictionary });
    }

    public ResourceDictionary GetUnitResourceDictionary()
    {
        return _unitDictionary;
    }

    public string GetUnitKey(string from)
    {
        return ToUnit(from, _unitDictionary);
    }

    /// <summary>
    /// Depth-first search: nested merged dictionaries come before the dictionary's own keys, and
    /// the first Unit whose Name matches gives its key; null if none does. Every key is cast to
    /// string.
    /// </summary>
    private string ToUnit(string from, ResourceDictionary dict)
    {
        foreach (ResourceDictionary subdict in dict.MergedDictionaries)
        {
            var unit = ToUnit(from, subdict);
            if (unit != null)
                return unit;
        }
        foreach (string key in dict.Keys.Cast<string>())
        {
            if (dict[key] is CommonUIInterfaces.I18n.Unit u)
            {
                if (u.Name == from)
                    return key;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as the name form, matching on Id.
    /// </summary>
    private string ToUnit(ushort from, ResourceDictionary dict)
    {
        foreach (ResourceDictionary subdict in dict.MergedDictionaries)
        {
            var unit = ToUnit(from, subdict);
            if (unit != null)
                return unit;
        }
        foreach (string key in dict.Keys.Cast<string>())
        {
            if (dict[key] is CommonUIInterfaces.I18n.Unit u)
            {
                if (u.Id == from)
                    return key;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for a null or unknown key or an entry that is not a Unit.
    /// </summary>
    public ushort GetUnitId(string unitKey)
    {
        if (unitKey != null && _unitDictionary.DeepContains(unitKey))
        {
            if (_unitDictionary[unitKey] is CommonUIInterfaces.I18n.Unit u)
            {
                return u.Id;
            }
        }
        return 0;
    }

    public string GetUnitKey(ushort unitId)
    {
        return ToUnit(unitId, _unitDictionary);
    }

    /// <summary>
    /// Sets the owner's property now to the module's string for stringId, or to stringId itself
    /// when the key is missing, and records it so each culture change sets it again. The body is
    /// either a plain member access or, for a value-typed property boxed to object, a Convert
    /// around it; x =&gt; x.Count is read through the UnaryExpression.
    /// </summary>
    public void RegisterPropertyUpdate<T>(T owner, string moduleId, string stringId, Expression<Func<T, object>> exp)
    {
        var memberExpression = exp.Body as MemberExpression;
        if (memberExpression == null)
        {
            memberExpression = ((UnaryExpression)exp.Body).Operand as MemberExpression;
        }
        var property = memberExpression.Member as PropertyInfo;

        if (property != null)
        {
            lock (propertyDBMutex)
            {
                if (!this.propertyDB.ContainsKey(moduleId))
                {
                    this.propertyDB.Add(moduleId, new List<Tuple<string, WeakReference, PropertyInfo>>());
                }
                this.propertyDB[moduleId].Add(Tuple.Create(stringId, new WeakReference(owner), property));
            }

            ResourceDictionary dict = GetResourceDictionary(moduleId);

            if (dict.DeepContains(stringId))
            {
                property.SetValue(owner, dict[stringId]);
            }
            else
            {
                property.SetValue(owner, stringId);
            }
        }
    }

    /// <summary>
    /// Collects new values under the lock and sets them only after releasing it; the lock is
    /// reentrant on one thread, so a setter that registers another property would otherwise change
    /// collections while they are enumerated.
    /// </summary>
    private void UpdateRegisterProperties()
    {
        var foundProperties = new List<Tuple<PropertyInfo, object, object>>();
        lock (this.propertyDBMutex)
        {
            foreach (var moduleEntry in this.propertyDB)
            {
                // Collected owners are removed here, so the lists do not keep growing with dead
                // entries.
                moduleEntry.Value.RemoveAll(x => !x.Item2.IsAlive);
                ResourceDictionary dict = GetResourceDictionary(moduleEntry.Key);
                foreach (var property in moduleEntry.Value.ToList())
                {
                    // On a culture change a missing key leaves the property's current value,
                    // rather than writing stringId again.
                    if (dict.DeepContains(property.Item1))
                    {
                        object target = property.Item2.Target;
                        if (target != null)
                        {
                            foundProperties.Add(Tuple.Create(property.Item3, target, dict[property.Item1]));
                        }
                    }
                }
            }
        }

        foreach (var foundProperty in foundProperties)
        {
            foundProperty.Item1.SetValue(foundProperty.Item2, foundProperty.Item3);
        }
    }

    /// <summary>
    /// Adding the same shared module twice merges it twice; the module is rebuilt at once with its
    /// shared modules refreshed.
    /// </summary>
    public void AddSharedDictionary(string moduleId, string sharedModuleId)
    {
        if (!_sharedDictionaries.ContainsKey(moduleId))
        {
            _sharedDictionaries[moduleId] = new List<string>();
        }
        _sharedDictionaries[moduleId].Add(sharedModuleId);
        Update(moduleId, true);
    }

    /// <summary>
    /// Creates and stores an empty list on a miss; the returned list is the stored one, so adding
    /// to it changes what Update merges, though only at the next rebuild.
    /// </summary>
    public IEnumerable<string> GetSharedDictionaries(string moduleId)
    {
        if (!_sharedDictionaries.ContainsKey(moduleId))
        {
            _sharedDictionaries[moduleId] = new List<string>();
        }

        return _sharedDictionaries[moduleId];
    }

    /// <summary>
    /// Falls back to the "pq_unspecified" entry for an unknown id, a non-Unit entry or a unit
    /// without a physical quantity.
    /// </summary>
    public CommonUIInterfaces.I18n.PhysicalQuantity GetPhysicalQuantity(ushort unitId)
    {
        var unitKey = GetUnitKey(unitId);
        if (unitKey != null && _unitDictionary.DeepContains(unitKey))
        {
            if (_unitDictionary[unitKey] is CommonUIInterfaces.I18n.Unit u)
            {
                return u.PhysicalQuantity ?? _unitDictionary["pq_unspecified"] as CommonUIInterfaces.I18n.PhysicalQuantity;
            }
        }
        return _unitDictionary["pq_unspecified"] as CommonUIInterfaces.I18n.PhysicalQuantity;
    }

    /// <summary>
    /// Same fallback as the id form, keyed directly.
    /// </summary>
    public CommonUIInterfaces.I18n.PhysicalQuantity GetPhysicalQuantity(string unitKey)
    {
        if (unitKey != null && _unitDictionary.DeepContains(unitKey))
        {
            if (_unitDictionary[unitKey] is CommonUIInterfaces.I18n.Unit u)
            {
                return u.PhysicalQuantity ?? _unitDictionary["pq_unspecified"] as CommonUIInterfaces.I18n.PhysicalQuantity;
            }
        }
        return _unitDictionary["pq_unspecified"] as CommonUIInterfaces.I18n.PhysicalQuantity;
    }
}
