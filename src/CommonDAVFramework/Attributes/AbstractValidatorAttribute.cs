/*
 * Abstract base for property attributes; it adds no members beyond Attribute itself.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class AbstractValidatorAttribute : Attribute
    {
        protected AbstractValidatorAttribute()
        {
       
        }



    }
}
