/*
 * Command registry for a text console. Delegates are registered under a command name, and ExecCmd
 * takes a single string that combines the name with its parameters and returns an object.
 * Overloads cover actions that take parameters and functions that return a value.
 */
namespace CommonUIInterface.Remote
{
    public interface IConsoleInterpreter
    {
        void AddFunktion(string cmdName, System.Action function);

        void AddFunktion<T>(string cmdName, System.Action<T> function);

        /// <summary>
        /// In the Func overloads the last type argument is the return type, so Func&lt;T1,T2&gt;
        /// takes one T1 and returns a T2.
        /// </summary>
        void AddFunktion<T>(string cmdName, System.Func<T> function);

        void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(string cmdName, System.Action<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> function);

        void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8, T9>(string cmdName, System.Action<T1, T2, T3, T4, T5, T6, T7, T8, T9> function);

        void AddFunktion<T1, T2, T3, T4, T5, T6, T7, T8>(string cmdName, System.Action<T1, T2, T3, T4, T5, T6, T7, T8> function);

        void AddFunktion<T1, T2, T3, T4, T5, T6>(string cmdName, System.Action<T1, T2, T3, T4, T5, T6> function);

        void AddFunktion<T1, T2, T3, T4, T5>(string cmdName, System.Action<T1, T2, T3, T4, T5> function);

        void AddFunktion<T1, T2, T3, T4, T5>(string cmdName, System.Func<T1, T2, T3, T4, T5> function);

        void AddFunktion<T1, T2, T3, T4>(string cmdName, System.Action<T1, T2, T3, T4> function);

        void AddFunktion<T1, T2, T3, T4>(string cmdName, System.Func<T1, T2, T3, T4> function);

        void AddFunktion<T1, T2, T3>(string cmdName, System.Action<T1, T2, T3> function);

        void AddFunktion<T1, T2, T3>(string cmdName, System.Func<T1, T2, T3> function);

        /// <summary>
        /// Only this overload takes an int timeout along with the command name and the delegate.
        /// </summary>
        void AddFunktion<T1, T2>(string cmdName, System.Action<T1, T2> function, int timeout);

        void AddFunktion<T1, T2>(string cmdName, System.Action<T1, T2> function);

        void AddFunktion<T1, T2>(string cmdName, System.Func<T1, T2> function);


        object ExecCmd(string cmdNameWithParameter_Combi);
    }
}
