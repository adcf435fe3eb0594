/*
 * Generic base that adds a typed Value to BSonElement. Subclasses forward their type tag byte and
 * implement ReadValue and GetValueBytes against Value. The debugger view shows the value, labelled
 * with the element name and the name of T.
 */
using System;
using System.Diagnostics;

namespace BsonParser
{
    [DebuggerDisplay("{Value}", Name = "{ElementName} ({TypeName})")]
    public abstract class BSonElement<T> : BSonElement
    {
        private T _value;

        public BSonElement(Byte bsonTypeId) : base(bsonTypeId)
        {
        }

        public string TypeName
        {
            get
            {
                return typeof(T).Name;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can add checks. The base only stores the value and does no
        /// validation.
        /// </summary>
        public virtual T Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
    }
}
