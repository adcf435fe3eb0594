/*
 * A validator attribute that carries one regular expression as text. It is null until TheRegex is
 * set.
 */
namespace CommonDAVFramework.Attributes
{
    public class ValidValueValidatorAttribute : AbstractValidatorAttribute
    {
        private string _regex;


        /// <summary>
        /// Regular Expretion
        /// </summary>
        public string TheRegex
        {
            get
            {
                return _regex;
            }
            set { _regex = value; }
        }
    }
}
