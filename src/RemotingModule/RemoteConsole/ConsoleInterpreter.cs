/*
 * Parses text commands of the form "!Name:p1,...;" and runs a registered delegate for them,
 * returning its result. Every AddFunktion overload passes through one check that allows only types
 * from allowedTypes, then appends a (name, timeout, delegate) entry to functionList. ExecCmd reads
 * the name with the shared regex and takes the first entry with that name. GetParameter converts
 * the text values to the delegate's parameter types, and the delegate then runs on a worker task
 * while a wait cursor shows. Failures during that run are rethrown as a plain Exception whose
 * message starts with "Message: ".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonUIInterface.Parameter;
using CommonUIInterface.Remote;
using CommonUIInterface.UiTaskHandler;


namespace RemotingModule.RemoteConsole
{
    /// <summary>
    /// Exported for MEF under IConsoleInterpreter; each instance starts with the five built-in
    /// commands registered in the constructor.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IConsoleInterpreter))]
    public class ConsoleInterpreter : IConsoleInterpreter
    {
        /// <summary>
        /// Timeout in seconds, used by every registration overload except the Action&lt;T1,T2&gt;
        /// one that takes its own.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30;
        /// <summary>
        /// typeof(void) lets Action delegates pass the return-type check; types such as bool or
        /// decimal are rejected at registration.
        /// </summary>
        private readonly Type[] allowedTypes = {typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(uint), typeof(int), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(void), typeof(string), typeof(object)};
        /// <summary>
        /// Expects "!Name;" or "!Name:p1,...,p10;". For example "!Echo:hello;" gives CmdName "Echo"
        /// and P1 "hello". Parameters cannot contain commas, and an eleventh parameter makes the
        /// pattern fail to match up to its ';'.
        /// </summary>
        private readonly Regex regEx =new Regex("!(?<CmdName>[^:]*)(:(?<P1>[^,]*)(,(?<P2>[^,]*))?(,(?<P3>[^,]*))?(,(?<P4>[^,]*))?(,(?<P5>[^,]*))?(,(?<P6>[^,]*))?(,(?<P7>[^,]*))?(,(?<P8>[^,]*))?(,(?<P9>[^,]*))?(,(?<P10>[^,]*))?)?;", RegexOptions.Compiled);
        /// <summary>
        /// Entries are name, timeout in seconds and delegate. Duplicate names are not rejected, but
        /// lookups take the first case-sensitive match, so a later duplicate never runs.
        /// </summary>
        private readonly List<Tuple<string, int, Delegate>> functionList = new List<Tuple<string, int, Delegate>>();

        public ConsoleInterpreter()
        {
            AddFunktion<string>("ListAllCmds", ListAllCmdsMethod);
            AddFunktion<string,string>("Echo", EchoMethod);
            AddFunktion<string,string>("Help", Help);
            AddFunktion<object>("Quit", Quit);
            AddFunktion<object>("CloseMachineStudio", CloseMachineStudio);
        }

        /// <summary>
        /// Returns null when the text does not match the command pattern, which is also what
        /// CloseMachineStudio returns, so the result alone cannot tell them apart.
        /// </summary>
        public object ExecCmd(string cmdNameWithParameter_Combi)
        {
            var cmdName = GetCmdName(cmdNameWithParameter_Combi);
            if (cmdName == null) { return null; }

            // An unknown name throws here, outside the try, so its message gets no "Message: "
            // prefix.
            var function = functionList.FirstOrDefault(c => c.Item1.Equals(cmdName));
            if (function == null)
            {throw new Exception("Function unknown");}

            try
            {
                // GetParameter converts the text values by position against these types, in
                // declaration order.
                Type[] parameterTypes = function.Item3.Method.GetParameters().Select(x => x.ParameterType).ToArray();
                // GetParameter always returns ten slots, so the unused trailing nulls are dropped
                // here. The remaining count then matches the delegate's parameter count for
                // DynamicInvoke.
                object[] parameterObj = GetParameter(cmdNameWithParameter_Combi, parameterTypes).Where(x => x != null).ToArray();


                // Running on a thread-pool task lets Wait enforce the timeout; the cursor goes
                // through UiTaskHandler because Mouse.OverrideCursor belongs to the UI thread.
                var task = Task.Run(() => 
                {
                    // DynamicInvoke wraps a command's exception in TargetInvocationException;
                    // rethrowing the inner one faults the task with the command's own exception,
                    // which the AggregateException handler reports by message.
                    try { UiTaskHandler.DoInGUISync(() => { Mouse.OverrideCursor = Cursors.Wait; }, false); return function.Item3.DynamicInvoke(parameterObj); }                    
                    catch (Exception e) { throw e.InnerException; }
                    finally { UiTaskHandler.DoInGUISync(() => {Mouse.OverrideCursor = null; }, false); }
                });
                // Item2 is seconds, e.g. 30 gives 00:00:30. On timeout the task is not cancelled
                // and clears the cursor when it ends; the caller gets "Message: Function execution
                // timed out." from the general handler.
                return task.Wait(new TimeSpan(0,0,function.Item2)) ? task.Result : throw new TimeoutException("Function execution timed out.");
            }
            catch (TargetInvocationException e) { throw new Exception("Message: " + e.InnerException.Message); }
            catch (AggregateException e) { throw new Exception("Message: " + e.InnerException.Message); }
            catch (Exception e) { throw new Exception("Message: " + e.Message); }

        }

        /// <summary>
        /// Returns ten slots: converted values up to types.Length, nulls after. For "!Echo:hello;"
        /// and types {string} this is {"hello", null, ... null}.
        /// </summary>
        private object[] GetParameter(string cmdNameWithParameter_Combi, Type[] types)
        {
            var match = regEx.Match(cmdNameWithParameter_Combi);         
            string[] parameter = new string[10];

            // A group that did not take part yields null, while an empty one, as in "!Echo:;",
            // yields "" and counts as a parameter.
            if (match.Success)
            {
                parameter[0] = match.Groups["P1"].Success ? match.Groups["P1"].Value : null;
                parameter[1] = match.Groups["P2"].Success ? match.Groups["P2"].Value : null;
                parameter[2] = match.Groups["P3"].Success ? match.Groups["P3"].Value : null;
                parameter[3] = match.Groups["P4"].Success ? match.Groups["P4"].Value : null;
                parameter[4] = match.Groups["P5"].Success ? match.Groups["P5"].Value : null;
                parameter[5] = match.Groups["P6"].Success ? match.Groups["P6"].Value : null;
                parameter[6] = match.Groups["P7"].Success ? match.Groups["P7"].Value : null;
                parameter[7] = match.Groups["P8"].Success ? match.Groups["P8"].Value : null;
                parameter[8] = match.Groups["P9"].Success ? match.Groups["P9"].Value : null;
                parameter[9] = match.Groups["P10"].Success ? match.Groups["P10"].Value : null;
            }
            else
            { return null;}
            
            // Counts supplied values: "!Echo:a,b;" gives 2 against 1 type and throws. Groups fill
            // in order, so equal counts mean every slot below types.Length is set.
            if (types.Length != parameter.Count(x => x != null))
            { throw new ArgumentException("wrong amount of parameters"); }


            object[] tmpParameter = new object[parameter.Length];
            for (int i = 0; i < types.Length; i++)
            {
                // Strings lose spaces, then double quotes, so ` "a b" ` becomes `a b`; quotes do
                // not protect commas. Other types use the invariant culture, so "1.5" becomes 1.5
                // for double, and unparsable text throws.
                if (types[i] == typeof(string))
                {tmpParameter[i] = parameter[i].Trim(' ').Trim('"');}
                else
                { tmpParameter[i] = Convert.ChangeType(parameter[i], types[i], CultureInfo.InvariantCulture); }
            }

            return tmpParameter;
        }

        /// <summary>
        /// Uses the same pattern as GetParameter, so a name is returned only for text that
        /// GetParameter also matches.
        /// </summary>
        private string GetCmdName(string cmdNameWithParameter_Combi)
        {
            var match = regEx.Match(cmdNameWithParameter_Combi);
            return match.Success && match.Groups["CmdName"].Success ?  match.Groups["CmdName"].Value : null;
        }

        #region Funktions

        /// <summary>
        /// Joins names in registration order, e.g. "ListAllCmds,Echo,Help,Quit,CloseMachineStudio"
        /// with nothing else registered. Help reads the Description attributes in this region.
        /// </summary>
        [Description("Returns comma seperated list of all avaiable commands.")]
        private string ListAllCmdsMethod() { return string.Join(",", functionList.Select(x => x.Item1).ToArray());}

        [Description("Returns an simple echo.")] 
        private static string EchoMethod([Description("Value that should be echoed")] string input) { return input; }

        /// <summary>
        /// The exception object is returned as the command result, not thrown, so ExecCmd passes it
        /// on as an ordinary value.
        /// </summary>
        [Description("Quit remote session")]
        private static object Quit() { return new AbortByUserException(); }

        [Description("Quit remote session")]
        private static object CloseMachineStudio()
        {
            // The window is closed only when ParameterParser reports the "Jenkins" flag; otherwise
            // just a console line is written.
            if (ParameterParser.FlagEnabled("Jenkins")) { UiTaskHandler.DoInGUISync(() => { Application.Current.MainWindow.Close(); }, false); }
            else {Console.WriteLine("Application can only be closed within NOGUI (e.g. Jenkins) environment."); }
            return null;
        }      

        /// <summary>
        /// Output has a line for the name, the method description, two per parameter (name with
        /// type, then description) and the return type, e.g. "Return type: String" for Echo.
        /// </summary>
        [Description("Returns a short help txt for the requested function.")]
        private string Help([Description("Name of the requested Function")] string functionName)
        {
            var function = functionList.FirstOrDefault(x => x.Item1 == functionName)?.Item3;
            if (function == null)
            { throw new Exception("Function unknown"); }
            var txt = new StringBuilder();

            txt.AppendLine(functionName);
            txt.AppendLine(function.Method.GetAttributeValue((DescriptionAttribute x) => x.Description, "No Function description found"));
            var count = 1;
            foreach (var param in function.Method.GetParameters())
            {
                txt.AppendLine($"Parameter {count}: {param.Name} ({param.ParameterType.Name})"); 
                txt.AppendLine(param.GetAttributeValue((DescriptionAttribute x) => x.Description, "No Parameter description found"));
                count++;
            }
            txt.AppendLine("Return type: " + function.Method.ReturnType.Name);
            return txt.ToString();         
        }
        #endregion


        #region AddFunction

        /// <summary>
        /// A rejected delegate leaves functionList unchanged. For a Func the last type argument is
        /// the return type, so Func&lt;int,string&gt; takes one int and returns string.
        /// </summary>
        private void CheckFunctionAndAddItToFunctionList(string cmdName, int timeout, Delegate function)
        {
            if (function == null)
            { throw new ArgumentNullException("function is null");}
            if( function.Method.GetParameters().Any(x => !allowedTypes.Contains(x.ParameterType)))
            { throw new ArgumentException("Method contains non atomic parameters");}
            if (function.Method.ReturnType != null && !allowedTypes.Contains(function.Method.ReturnType))
            { throw new ArgumentException("Method return non atomic type"); }
            functionList.Add(new Tuple<string, int, Delegate>(cmdName, timeout,function));
        }

        private void CheckFunctionAndAddItToFunctionList(string cmdName, Delegate function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, DEFAULT_TIMEOUT, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(string cmdName, Action<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8, T9>(string cmdName, Action<T1, T2, T3, T4, T5, T6, T7, T8, T9> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8>(string cmdName, Action<T1, T2, T3, T4, T5, T6, T7, T8> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5, T6>(string cmdName, Action<T1, T2, T3, T4, T5, T6> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5>(string cmdName, Action<T1, T2, T3, T4, T5> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4, T5>(string cmdName, Func<T1, T2, T3, T4, T5> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4>(string cmdName, Action<T1, T2, T3, T4> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3, T4>(string cmdName, Func<T1, T2, T3, T4> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3>(string cmdName, Action<T1, T2, T3> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2, T3>(string cmdName, Func<T1, T2, T3> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T1, T2>(string cmdName, Action<T1, T2> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        /// <summary>
        /// The only overload with a custom timeout, in seconds, stored as Item2.
        /// </summary>
        public void AddFunktion<T1, T2>(string cmdName, Action<T1, T2> function, int timeout)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, timeout, function);
        }

        public void AddFunktion<T1, T2>(string cmdName, Func<T1, T2> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion<T>(string cmdName, Action<T> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }


        /// <summary>
        /// T is only the return type, so the command takes no parameters, as ListAllCmds and Quit.
        /// </summary>
        public void AddFunktion<T>(string cmdName, Func<T> function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }

        public void AddFunktion(string cmdName, Action function)
        {
            CheckFunctionAndAddItToFunctionList(cmdName, function);
        }
        #endregion
    }
}
