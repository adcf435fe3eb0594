using System.Collections.Generic;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace CommonUIInterface.I18n
{
    /// <summary>
    /// A message of a web page: its i18n key and the parameters that fill the text's {0}, {1}…
    /// The text is looked up in the global shared strings when it is shown; a key without a text
    /// is shown as the key itself.
    /// </summary>
    public class WebStringObject
    {
        public string Key { get; set; }

        public List<string> Params { get; set; }

        public override string ToString()
        {
            var text = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(SharedDictionaries.GLOBAL)[Key] as string ?? Key;
            return Params == null || Params.Count == 0 ? text : string.Format(text, Params.ToArray());
        }
    }
}
