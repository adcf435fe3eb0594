/*
 * Holds a module name, a culture and an error message as a plain settable record, with no
 * validation or defaults.
 */
namespace L10NModule.ViewModel
{
    public class ConsistencyError
    {
        private string moduleName;
        private string culture;
        private string errorMsg;

        public string ModuleName { get => moduleName; set => moduleName = value; }
        public string Culture { get => culture; set => culture = value; }
        public string ErrorMsg { get => errorMsg; set => errorMsg = value; }
    }
}
