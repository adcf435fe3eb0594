/*
 * A validator attribute that holds a lower and an upper bound as plain strings. Nothing here
 * parses or compares them.
 */
namespace CommonDAVFramework.Attributes
{
    public class RangeValidatorAttribute : AbstractValidatorAttribute
    {
        /// <summary>
        /// Both bounds stay null until they are set, because neither has a default.
        /// </summary>
        private string _min;
        private string _max;

        /// <summary>
        /// Minimum value
        /// </summary>
        public string Min
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// Maximum value
        /// </summary>
        public string Max
        {
            get { return _max; }
            set { _max = value; }
        }
    }
}
