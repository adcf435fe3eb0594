/*
 * Contract that returns a WPF ResourceDictionary of styles looked up by a string key.
 */
using System.Windows;

namespace CommonUIInterface.CommonView
{
    public interface IStyleContainer
    {
        ResourceDictionary GetStyle(string key);
    }
}
