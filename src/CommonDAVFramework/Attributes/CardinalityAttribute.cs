/*
 * Property attribute giving a byte limit and a text encoding name; PropertyHelper.CheckPropLength
 * reads Encoding to count a string's bytes.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CardinalityAttribute : Attribute
    {
        private int _cardinality;
        private string _encoding;
        public int Cardinality
        {
            get { return _cardinality; }
            set { _cardinality = value; }

        }
        public string Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        /// <summary>
        /// Encoding defaults to "ascii" when omitted.
        /// </summary>
        public CardinalityAttribute(int cardinality, string encoding = "ascii")
        {
            _cardinality = cardinality;
            _encoding = encoding;
        }

    }
}
