/*
 * Exposes a typed configuration profile through the remotable IProfile interface, so callers can
 * read and write named parameters, move whole configurations as container bytes and run
 * validation. Derived classes register parameters in InitParameter through AddParam,
 * AddSelectionParam or the Replace variants. Each registration stores getter and setter delegates
 * by name, plus an entry in a numbered sequence. SetParameter and GetParameter find those
 * delegates and call them through reflection, after checking that the delegate signature matches
 * the requested type exactly. Public entry points run on the WPF dispatcher thread when one exists
 * and clear errorDetected first. On failure they store a message through SetErrorText instead of
 * throwing, so callers poll ErrorDetected and GetErrorText after each call.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DAVFrameworkImplModule;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using WendyBaseInterface.WendyProfil;
using RemotingModule.RemoteConsole;
using CommonDAVFramework.Attributes;
using WendyBaseInterface.Config;
using DravaRia.AtgCommunication;
using CommonDAVFramework.ViewModel;
using System.Collections.ObjectModel;
using CommonDAVFramework.Helper;
using SeldaRen.Services.SystemLog;
using SeldaRen.Services.SystemLog.SystemLogExtension;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended;

namespace RemotingModule
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets remoting clients call this object by reference, so
    /// each call runs here against the one wrapped profile.
    /// </summary>
    public abstract class AbstractProfileWrapper<Tprofil, Tsensor> : MarshalByRefObject, IProfile
        where Tprofil : AbstractConfigProfile
        where Tsensor : BaseComponent
    {

        /// <summary>
        /// Next free sequence index for registered parameters. It only grows, so an index freed by
        /// RemoveParam is never reused, and a replaced parameter moves to the end of the sequence.
        /// </summary>
        ushort parSeqIdx = 0;

        /// <summary>
        /// Called from the constructor to register parameters; the derived constructor body and the
        /// service-located fields have not run yet at that point.
        /// </summary>
        protected abstract void InitParameter();
        protected abstract void SetDefaults(Tprofil profile);
        /// <summary>
        /// Last error message. Only SetErrorText, SetParameter and CheckProfile assign it, and the
        /// per-call reset clears only errorDetected, so the text can be stale when ErrorDetected
        /// returns false.
        /// </summary>
        protected string errTxt = "";

        /// <summary>
        /// Runs the function on the application's dispatcher thread when a WPF Application exists,
        /// with a 10-second timeout, and returns its result cast back to T; with no application it
        /// runs inline on the caller's thread.
        /// </summary>
        protected T DoInGUISync<T>(Func<T> action)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
                return (T)Application.Current.Dispatcher.Invoke(action, new TimeSpan(0, 0, 10));
            return action();
        }

        /// <summary>
        /// Action overload of the dispatcher helper: same thread selection and 10-second timeout,
        /// no result.
        /// </summary>
        protected void DoInGUISync(Action action)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
                Application.Current.Dispatcher.Invoke(action, new TimeSpan(0, 0, 10));
            else
                action();
        }

        /// <summary>
        /// Set by a failed public operation and cleared at the start of the next one, so it
        /// reflects only the most recent call.
        /// </summary>
        protected bool errorDetected = false;
        /// <summary>
        /// In editor mode SetParameter shows a message box for a failure instead of raising
        /// errorDetected.
        /// </summary>
        protected bool editorMode = false;

        /// <summary>
        /// Filled by the CheckData overloads while CheckProfile runs; each non-empty set of
        /// CheckResults is one entry.
        /// </summary>
        protected List<ObservableCollection<CheckResult>> checkResults = new List<ObservableCollection<CheckResult>>();

        /// <summary>
        /// Name-to-accessor map; it is the lookup used by SetParameter, GetParameter,
        /// GetParameterSelectionList and GetParameterList.
        /// </summary>
        Dictionary<string, Parameter> ParameterList = new Dictionary<string, Parameter>();
        /// <summary>
        /// Sequence index to parameter name; SetMultiParameter walks this, so values are applied in
        /// registration order rather than the order of the incoming dictionary.
        /// </summary>
        Dictionary<int, string> ParameterSequenceList = new Dictionary<int, string>();

        protected Ii18nManager _i18nManager;
        public string ConfigUser = "";
        public string ConfigLastChanged = "";
        protected Tprofil wrappedProfile;
        protected IDatabase _componentDatabase;


        /// <summary>
        /// InitParameter and SetDefaults run before _componentDatabase and _i18nManager are
        /// assigned, so they must not use those fields directly; accessor lambdas that use them are
        /// fine because they run later.
        /// </summary>
        public AbstractProfileWrapper(Tprofil wrappedProfile)
        {
            this.wrappedProfile = wrappedProfile;

            InitParameter();

            SetDefaults(wrappedProfile);
            _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        /// <summary>
        /// Connects once using the extracted connection part, then polls for the device up to 20
        /// times, sleeping one second after each attempt, so it blocks the caller for about 1 to 20
        /// seconds.
        /// </summary>
        protected bool devExists(String connectionString)
        {
            int i = 20;
            bool found = false;

            Funktions.Connect(Funktions.ExtractAtgConnectionString(connectionString));
            while (!found && i > 0)
            {
                try
                {
                    found = Funktions.DeviceExists(Funktions.ExtractDeviceConnectionString(connectionString));
                }
                catch { }
                Thread.Sleep(1000);
                i--;
            }
            return found;
        }

        /// <summary>
        /// Stores the accessors under the name and appends the name to the sequence. A name that is
        /// already in the sequence raises ArgumentException, so each name can be registered only
        /// once unless it is removed first.
        /// </summary>
        private void AddParameterListEntry<T>(string name, Func<Tprofil, T> getParameterFct, Action<Tprofil, T> setParameterFct, Type parameterType, Func<Tprofil, string[]> getSelectionFct)
        {
            ParameterList[name] = new Parameter { name = name, getParameterFct = getParameterFct, setParameterFct = setParameterFct, parameterType = parameterType, getSelectionFct = getSelectionFct };

            if (!ParameterSequenceList.ContainsKey(parSeqIdx))
            {
                if (!ParameterSequenceList.Any(x => x.Value == name))
                {
                    ParameterSequenceList[parSeqIdx] = name;

                    parSeqIdx++;
                }
                else
                    throw new ArgumentException(wrappedProfile.GetType().ToString() + ":\n" + $"Parameter name '{name}' already exists.");
            }
            else
                throw new ArgumentException(wrappedProfile.GetType().ToString() + ":\n" + $"Parameter index already exists: '{parSeqIdx}' used for '{ParameterSequenceList[parSeqIdx]}' and for '{name}'.");
        }

        /// <summary>
        /// Exposes an enum parameter as a string: the selection is the enum member names, the
        /// getter returns the current member's name and the setter parses the name. For an enum
        /// with members A and B, the selection is ["A","B"], and setting "B" stores B. A string
        /// that does not match a member makes Enum.Parse throw, which SetParameter then records.
        /// </summary>
        private void AddEnumParam<T>(string name, Func<Tprofil, T> getParameterFct, Action<Tprofil, T> setParameterFct)
        {
            Func<Tprofil, string[]> getSelectionFct = (p) => Enum.GetNames(typeof(T));
            Func<Tprofil, string> getProfileParameterFct = (p) => Enum.GetName(typeof(T), getParameterFct(p));
            Action<Tprofil, string> setProfileParameterFct = (p, v) => setParameterFct(p, (T)Enum.Parse(typeof(T), v));
            AddParameterListEntry<string>(name, getProfileParameterFct, setProfileParameterFct, typeof(string), getSelectionFct);
        }

        /// <summary>
        /// Accepts enums and the listed primitive types plus string. Any other type, such as
        /// decimal or DateTime, throws ArgumentException while parameters are being registered.
        /// </summary>
        protected void AddParam<T>(string name, Func<Tprofil, T> getParameterFct, Action<Tprofil, T> setParameterFct)
        {
            Type parameterType = typeof(T);
            if (parameterType.IsEnum)
            {
                AddEnumParam(name, getParameterFct, setParameterFct);
            }
            else if (new[] { typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(string) }.Contains(parameterType))
            {
                AddParameterListEntry<T>(name, getParameterFct, setParameterFct, parameterType, null);
            }
            else
                throw new ArgumentException("Unsupported Type: " + parameterType.Name);
        }

        /// <summary>
        /// Registers a string parameter with a caller-supplied list of allowed values;
        /// GetParameterList marks it with a "[]" suffix.
        /// </summary>
        protected void AddSelectionParam(string name, Func<Tprofil, string> getParameterFct, Action<Tprofil, string> setParameterFct, Func<Tprofil, string[]> getSelectionFct)
        {
            AddParameterListEntry<string>(name, getParameterFct, setParameterFct, typeof(string), getSelectionFct);
        }


        /// <summary>
        /// Removes the parameter from both maps. An unknown name makes First throw
        /// InvalidOperationException, which is rethrown as a plain Exception whose message is the
        /// name followed by the original message.
        /// </summary>
        protected void RemoveParam(string name)
        {
            try
            {
                ParameterList.Remove(name);
                ParameterSequenceList.Remove(ParameterSequenceList.First(v => v.Value == name).Key);
            }
            catch (Exception ex)
            {
                throw new Exception(name + ":\n" + ex.Message);
            }
        }
        /// <summary>
        /// Removes any existing registration with the same name and registers the new accessors,
        /// giving the parameter a new sequence index at the end of the order.
        /// </summary>
        protected void ReplaceParam<T>(string name, Func<Tprofil, T> getParameterFct, Action<Tprofil, T> setParameterFct)
        {
            if (ParameterList.ContainsKey(name))
                RemoveParam(name);
            AddParam<T>(name, getParameterFct, setParameterFct);
        }
        protected void ReplaceSelectionParam(string name, Func<Tprofil, string> getParameterFct, Action<Tprofil, string> setParameterFct, Func<Tprofil, string[]> getSelectionFct)
        {
            if (ParameterList.ContainsKey(name))
                RemoveParam(name);
            AddSelectionParam(name, getParameterFct, setParameterFct, getSelectionFct);
        }

        /// <summary>
        /// Applies several values in one dispatcher call. The runtime type of each value picks the
        /// generic SetParameter overload; for example, a boxed int 5 calls SetParameter&lt;int&gt;
        /// and succeeds only if the parameter was registered as int. Names not in the dictionary
        /// are skipped.
        /// </summary>
        public void SetMultiParameter(Dictionary<string, object> lst)
        {
            DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    foreach (var paraIdx in ParameterSequenceList)
                    {
                        if (lst.ContainsKey(paraIdx.Value))
                        {
                            string ParameterName = paraIdx.Value;
                            var Value = lst[ParameterName];
                            // Only bool, double, short, int, float, string, ushort and uint are
                            // mapped; a byte, long or other value reaches the default branch and
                            // aborts the whole batch. A null value throws on GetType and is also
                            // caught below.
                            switch (Type.GetTypeCode(Value.GetType()))
                            {
                                case TypeCode.Boolean:
                                    SetParameter<bool>(ParameterName, (bool)Value);
                                    break;
                                case TypeCode.Double:
                                    SetParameter<double>(ParameterName, (double)Value);
                                    break;
                                case TypeCode.Int16:
                                    SetParameter<Int16>(ParameterName, (Int16)Value);
                                    break;
                                case TypeCode.Int32:
                                    SetParameter<Int32>(ParameterName, (Int32)Value);
                                    break;
                                case TypeCode.Single:
                                    SetParameter<float>(ParameterName, (float)Value);
                                    break;
                                case TypeCode.String:
                                    SetParameter<string>(ParameterName, (string)Value);
                                    break;
                                case TypeCode.UInt16:
                                    SetParameter<UInt16>(ParameterName, (UInt16)Value);
                                    break;
                                case TypeCode.UInt32:
                                    SetParameter<UInt32>(ParameterName, (UInt32)Value);
                                    break;
                                default:
                                    throw new SystemException("Type '" + ParameterList[ParameterName].ToString() + "' unknown");
                            }
                            // SetParameter records a failure in errorDetected (outside editor
                            // mode), and this check stops the loop at the first failed parameter,
                            // so later parameters keep their old values.
                            if (errorDetected)
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the batch and is stored as error text with the profile
                    // name and the full inner-exception chain.
                    SetErrorText("SetMultiParameter for '" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                }
            });
        }

        /// <summary>
        /// Looks up the setter and checks, by reflection on the delegate's method, that it takes
        /// exactly the profile type and T. No conversion is done, so SetParameter&lt;int&gt; on a
        /// double parameter fails with a type-mismatch message. An unknown name is ignored without
        /// an error.
        /// </summary>
        public void SetParameter<T>(string ParameterName, T Value)
        {
            DoInGUISync(() =>
            {
                errorDetected = false;
                // Setting the UI culture on the thread that runs the call makes culture-dependent
                // resource lookups such as .NET exception messages use en-US.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    if (ParameterList.ContainsKey(ParameterName))
                    {
                        Delegate del = ParameterList[ParameterName].setParameterFct;
                        // The check uses the compiled method behind the delegate; for a closure
                        // lambda this is still the two-argument method, so wrapped enum setters
                        // pass as (Tprofil, string).
                        ParameterInfo[] pi = del.Method.GetParameters();

                        if (pi.Length != 2)
                            throw new Exception("Number of parameters mismatch: Defined parameters: " + pi.Length + ", expacted parameters: 2.");

                        if (pi[0].ParameterType == typeof(Tprofil))
                        {
                            if (pi[1].ParameterType == typeof(T))
                                del.DynamicInvoke(wrappedProfile, Value);
                            else
                                throw new Exception("Parameter type mismatch: Given parameter was '" + pi[1].ParameterType.ToString() + "' but it should be '" + typeof(T).ToString() + "'.");
                        }
                        else
                            throw new Exception("Profile type mismatch: Given profile was '" + pi[0].ParameterType.ToString() + "' but it should be '" + typeof(Tprofil).ToString() + "'.");
                    }
                }
                catch (Exception ex)
                {
                    // Value.ToString() is evaluated here, so the message includes the rejected
                    // value; in editor mode the text is shown at once and the error flag stays
                    // clear.
                    errTxt = "SetParameter for '" + ParameterName + "@" + GetProfileName() + "' failed. Value was '" + Value.ToString() + "'\n" + GetCompleteExceptionMsg(ex);
                    if (editorMode)
                        MessageBox.Show("Machine Studio:\nError in remoting interface (edit mode):\n\n" + errTxt);
                    else
                        errorDetected = true;
                }
            });
        }

        /// <summary>
        /// Mirror of SetParameter for reading: the getter must take exactly Tprofil and return
        /// exactly T, and an unknown name returns default(T) without an error. For enum parameters
        /// T must be string because they are registered through the string wrapper.
        /// </summary>
        public T GetParameter<T>(string ParameterName)
        {
            return DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    if (ParameterList.ContainsKey(ParameterName))
                    {
                        Delegate del = ParameterList[ParameterName].getParameterFct;
                        ParameterInfo[] pi = del.Method.GetParameters();

                        if (pi.Length != 1)
                            throw new Exception("Number of parameters mismatch: Defined parameters: " + pi.Length + ", expacted parameters: 1.");

                        if (pi[0].ParameterType == typeof(Tprofil))
                        {
                            // Comparing with == requires an exact match, so GetParameter<object>
                            // or GetParameter<long> on an int parameter fails instead of
                            // converting.
                            if (del.Method.ReturnType == typeof(T))
                                return (T)del.DynamicInvoke(wrappedProfile);
                            else
                                throw new Exception("Return type mismatch: Given return type was '" + del.Method.ReturnType.ToString() + "' but expected was '" + typeof(T).ToString() + "'.");
                        }
                        else
                            throw new Exception("Profile type mismatch: Given profile was '" + pi[0].ParameterType.ToString() + "' but it should be '" + typeof(Tprofil).ToString() + "'.");
                    }
                    else
                        return default;
                }
                catch (Exception ex)
                {
                    SetErrorText("GetParameter for '" + ParameterName + "@" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                }
                // Reached only after the catch, so a failure returns default(T) and the caller
                // must check ErrorDetected.
                return default;
            });
        }

        /// <summary>
        /// Returns the allowed values for a selection or enum parameter by calling its selection
        /// function; an unknown name gives an empty list.
        /// </summary>
        public List<string> GetParameterSelectionList(string ParameterName)
        {
            return DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    if (ParameterList.ContainsKey(ParameterName))
                    {
                        Delegate del = ParameterList[ParameterName].getSelectionFct;
                        ParameterInfo[] pi = del.Method.GetParameters();
                        if (pi.Length != 1)
                            throw new Exception("Number of parameters mismatch: Defined parameters: " + pi.Length + ", expacted parameters: 1.");

                        if (pi[0].ParameterType == typeof(Tprofil))
                        {
                            if (del.Method.ReturnType == typeof(string[]))
                                return ((string[])(del.DynamicInvoke(wrappedProfile))).ToList();
                            else
                                throw new Exception("Return type mismatch: Given return type was '" + del.Method.ReturnType.ToString() + "' but expected was 'string[]'.");
                        }
                        else
                            throw new Exception("Profile type mismatch: Given profile was '" + pi[0].ParameterType.ToString() + "' but it should be '" + typeof(Tprofil).ToString() + "'.");

                    }
                    else
                        return new List<string>();
                }
                catch (Exception ex)
                {
                    SetErrorText("GetParameterSelectionList for '" + ParameterName + "@" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                }
                return new List<string>();
            });
        }

        /// <summary>
        /// Reports each parameter's registered type. Names of selection and enum parameters get a
        /// "[]" suffix; for example, an enum parameter "Mode" is listed as "Mode[]" with type
        /// string.
        /// </summary>
        public Dictionary<string, Type> GetParameterList()
        {
            return ParameterList.ToDictionary(x => x.Key + ((x.Value.getSelectionFct == null) ? "" : "[]"), x => x.Value.parameterType);
        }

        /// <summary>
        /// Serializes the config's container. Only AbstractWendyConfig is understood here; derived
        /// classes can override this for other config types.
        /// </summary>
        public virtual byte[] GetConfigContainerBytes(IDeviceConfig conf)
        {
            if (conf is AbstractWendyConfig c)
                return c.ConfigContainer.GetBytes();

            throw new Exception("Unknown configuration type");
        }

        /// <summary>
        /// Builds a fresh default config, stamps the editor and change date, writes the profile
        /// into it and returns the container bytes. On failure it returns null and stores error
        /// text.
        /// </summary>
        public virtual byte[] GetConfig()
        {
            return DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    var conf = wrappedProfile.CreateNewDefaultConfig();
                    // SetConfigData runs before WriteToContainer, and an unparsable
                    // ConfigLastChanged throws here and ends in the catch.
                    SetConfigData(conf);
                    wrappedProfile.WriteToContainer(conf);
                    return GetConfigContainerBytes(conf);
                }
                catch (Exception ex)
                {
                    SetErrorText("GetConfig for '" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                    return null;
                }
            });
        }

        /// <summary>
        /// Throws in this class; a profile that supports the operation has to override it.
        /// </summary>
        public virtual void UpdateComCard(string connectionString)
        {
            throw new NotImplementedException("Only ComCard may call this function");
        }

        /// <summary>
        /// Creates a default config from the profile and replaces its container with one parsed
        /// from the bytes. If the default config is not an AbstractWendyConfig, it is returned
        /// without the bytes being applied.
        /// </summary>
        public virtual IDeviceConfig SetConfigContainer(byte[] config)
        {
            if (wrappedProfile is AbstractWendyConfigProfile cp)
            {
                var conf = cp.CreateNewDefaultConfig();
                if (conf is AbstractWendyConfig c)
                    c.ConfigContainer = AtgContainer.FromBytes(config);
                return conf;
            }
            throw new Exception("Unknown profile type");
        }

        /// <summary>
        /// Reverse of GetConfig: parses the bytes into a config and reads it into the wrapped
        /// profile. Failures are stored as error text rather than thrown.
        /// </summary>
        public void SetConfig(byte[] config)
        {
            DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                try
                {
                    var conf = SetConfigContainer(config);
                    wrappedProfile.ReadFromContainer(conf);
                }
                catch (Exception ex)
                {
                    SetErrorText("SetConfig for '" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                }
            });
        }

        /// <summary>
        /// Derived classes override this to validate the profile, usually by calling the CheckData
        /// overloads, which fill checkResults.
        /// </summary>
        protected virtual void CheckProfile(Tprofil wp)
        {
            throw new NotImplementedException("CheckProfile not implemented for '" + GetProfileName() + "'");
        }

        /// <summary>
        /// Clears earlier results, runs the profile check and, if any result set was collected,
        /// raises errorDetected and rebuilds errTxt. Unlike the other entry points it does not go
        /// through the dispatcher, and an exception from the check propagates to the caller.
        /// </summary>
        public virtual void CheckProfile()
        {
            checkResults.Clear();
            CheckProfile(wrappedProfile);
            if (checkResults.Count > 0)
            {
                errorDetected = true;
                errTxt = "";
                foreach (var cResults in checkResults)
                {
                    foreach (var cRes in cResults)
                    {
                        // Each result becomes one block; for example, group "Input" with
                        // properties A and B and message "too high" produces "\nCheckProfile for
                        // 'Input': A, B' failed: too high\n".
                        errTxt += "\nCheckProfile for '" + cRes.ParentGroup + "': ";
                        int cnt = 1;
                        foreach (var prop in cRes.PropertyInfos)
                        {
                            errTxt += ((cnt > 1) ? ", " : "") + prop.Name;
                            cnt++;
                        }
                        errTxt += "' failed: " + cRes.Message + "\n";
                    }
                }
            }
        }

        /// <summary>
        /// For a ValueListVM, calling its PropertyChanged handler with a null argument makes it
        /// recompute CheckResults; a non-empty collection is then added to checkResults as is.
        /// </summary>
        protected void CheckData(IValueListViewModel model)
        {
            if (model is ValueListVM vlvm)
                vlvm.ValueListVM_PropertyChanged(vlvm, null);

            if (model is ValueListVM vlm)
                if (vlm.CheckResults.Count > 0)
                    checkResults.Add(vlm.CheckResults);
        }

        /// <summary>
        /// Calls every public method of the model marked with CrossCheckMethodAttribute.
        /// CreateDelegate binds each one as a parameterless Func&lt;CheckResult&gt;, so a marked
        /// method with another signature makes it throw.
        /// </summary>
        protected void CheckData(BindableBase model, string groupName)
        {
            var methods = model.GetType().GetMethods().Where(x => x.GetCustomAttribute<CrossCheckMethodAttribute>() != null);
            var checkDels = methods?.Select(mi => (Func<CheckResult>)mi.CreateDelegate(typeof(Func<CheckResult>), model)).ToList();
            var crList = new ObservableCollection<CheckResult>();
            if (checkDels != null)
            {
                foreach (var del in checkDels)
                {
                    // A null result means the check passed; non-null results are tagged with the
                    // group name so CheckProfile can report where they came from.
                    var cr = del();
                    if (cr != null)
                    {
                        cr.ParentGroup = groupName;
                        crList.Add(cr);
                    }
                }
            }
            if (crList.Count > 0)
                checkResults.Add(crList);
        }

        /// <summary>
        /// Only clears the error flag and sets the culture; moduleType is not used.
        /// </summary>
        public void TransferProfile(string moduleType)
        {
            DoInGUISync(() =>
            {
                errorDetected = false;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            });
        }

        public bool ErrorDetected()
        {
            // Read on the dispatcher thread so it sees the value written by the last dispatched
            // operation.
            return DoInGUISync(() => errorDetected);
        }

        public void EditorMode(bool inEditor)
        {
            DoInGUISync(() => editorMode = inEditor);
        }

        public string GetErrorText()
        {
            return DoInGUISync(() => errTxt);
        }
        /// <summary>
        /// Stores the message and raises errorDetected together; the other failure paths in this
        /// class that record text call this.
        /// </summary>
        public void SetErrorText(string txt)
        {
            DoInGUISync(() =>
            {
                errTxt = txt;
                errorDetected = true;
            });
        }

        /// <summary>
        /// Appends the message of every nested inner exception, separated by blank lines, so the
        /// outer message comes first and the deepest cause last.
        /// </summary>
        protected string GetCompleteExceptionMsg(Exception ex)
        {
            string msg = ex.Message;
            Exception lex = ex;
            while (lex.InnerException != null)
            {
                msg += "\n\n" + lex.InnerException.Message;
                lex = lex.InnerException;
            }
            return msg;
        }

        /// <summary>
        /// Returns the profile's name, or an empty string after recording error text if reading it
        /// throws.
        /// </summary>
        public virtual string GetProfileName()
        {
            return DoInGUISync(() =>
            {
                try
                {
                    return wrappedProfile.ProfileName;
                }
                catch (Exception ex)
                {
                    SetErrorText("GetProfileName for '" + wrappedProfile.GetType().ToString() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                    return "";
                }
            });
        }

        /// <summary>
        /// Same pattern as GetProfileName for the profile version.
        /// </summary>
        public string GetProfileVersion()
        {
            return DoInGUISync(() =>
            {
                try
                {
                    return wrappedProfile.ProfileVersion;
                }
                catch (Exception ex)
                {
                    SetErrorText("GetProfileVersion for '" + wrappedProfile.GetType().ToString() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                    return "";
                }
            });
        }


        /// <summary>
        /// Returns the first component of type Tsensor that passes the filter and has the given
        /// name; First throws when none matches. A null filter throws.
        /// </summary>
        protected virtual Tsensor GetSensor(string name, Func<Tsensor, bool> filter)
        {
            if (filter != null)
                return _componentDatabase.GetComponent<Tsensor>(filter).First(x => x.Name == name);

            throw new Exception("Undefined sensor filter");
        }

        /// <summary>
        /// Names of the components that pass the filter, for use as a selection list; a null filter
        /// gives an empty array.
        /// </summary>
        protected virtual string[] SensorList(Func<Tsensor, bool> filter)
        {
            if (filter != null)
                return _componentDatabase.GetComponent<Tsensor>(filter).Select(x => x.Name).ToArray();
            else
                return new string[0];
        }

        /// <summary>
        /// First throws when no Ex protection component has this name.
        /// </summary>
        protected ExProtectionComponent GetExProtection(string name)
        {
            return _componentDatabase.GetComponent<ExProtectionComponent>(x => x.Name == name).First();
        }

        protected string[] ExProtectionList()
        {
            return _componentDatabase.GetComponent<ExProtectionComponent>(null).Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Looks up a converter component by exact name; First throws when none exists.
        /// </summary>
        protected CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent GetConverter(string name)
        {
            return _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent>(x => x.Name == name).First();
        }

        protected string[] ConverterList()
        {
            return _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent>(null).Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Looks up a load resistor by exact name; First throws when none exists.
        /// </summary>
        protected CommonDeviceInterface.ComponentsDatabase.LoadResistor GetLoadResistor(string name)
        {
            return _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.LoadResistor>(x => x.Name == name).First();
        }

        protected string[] LoadResistorList()
        {
            return _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.LoadResistor>(null).Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Stamps the config with ConfigUser and, when ConfigLastChanged is not blank, with the
        /// parsed change date. The string must match one of the listed formats exactly under en-US
        /// rules, where "tt" takes AM or PM; otherwise ParseExact throws FormatException to the
        /// caller.
        /// </summary>
        protected void SetConfigData(IDeviceConfig conf)
        {
            string[] formats = { "M/d/yy h:m:s tt", "M/d/yyyy h:m:s tt", "d.M.yy - H:m:s", "d.M.yyyy - H:m:s", "d.M.yy H:m:s", "d.M.yyyy H:m:s", "d/M/yy H:m:s", "d/M/yyyy H:m:s", "yyyy-M-d H:m:s", "yy-M-d H:m:s" };
            conf.LastChangeBy = ConfigUser;
            if (!string.IsNullOrWhiteSpace(ConfigLastChanged))
                conf.LastChangeDate = DateTime.ParseExact(ConfigLastChanged, formats, new CultureInfo("en-US"), DateTimeStyles.AdjustToUniversal).ToUniversalTime();
        }

        /// <summary>
        /// Builds the text of a system-log event for this profile type. A profile that is not
        /// AbstractWendyConfigProfile throws before any dispatching, so that case is not turned
        /// into error text.
        /// </summary>
        public string GetEventMessage(byte logLevel, ulong time, uint seqNr, string evtSpecStr, byte channel, byte rack, byte slot, ushort eventNr, uint extendedId, byte logSource, byte sysLogAccessLevel)
        {
            if (wrappedProfile is AbstractWendyConfigProfile)
            {
                return DoInGUISync(() =>
                {
                    errorDetected = false;
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                    try
                    {
                        // The profile is written into a fresh config before the log item is built,
                        // the same sequence GetConfig uses.
                        var conf = wrappedProfile.CreateNewDefaultConfig();
                        SetConfigData(conf);
                        wrappedProfile.WriteToContainer(conf);
                        // time counts milliseconds from the Unix epoch; for example, 1500 gives
                        // 1.5 seconds past it. The resulting DateTime has unspecified kind.
                        var start = new DateTime(1970, 1, 1);
                        start = start.AddMilliseconds(time);
                        SystemLogItemExtended systemLogItem = new SystemLogItemExtended((SysLogLevel)logLevel, start, seqNr, evtSpecStr, channel, rack, slot, eventNr, extendedId, (SeldaRen.Services.SystemLog.SystemLogExtensionExtended.LogSource)logSource, (SysLogAccessLevel)sysLogAccessLevel);
                        // The message is filled by UpdateMessageAndChannelName, so it has to be
                        // called before Message is read.
                        systemLogItem.UpdateMessageAndChannelName();
                        return systemLogItem.Message;
                    }
                    catch (Exception ex)
                    {
                        SetErrorText("GetEventMessage for '" + GetProfileName() + "' failed.\n" + GetCompleteExceptionMsg(ex));
                        return "";
                    }
                });
            }
            else
                throw new Exception("Unknown profile type '" + wrappedProfile.GetType().Name + "'");
        }

    }
}
