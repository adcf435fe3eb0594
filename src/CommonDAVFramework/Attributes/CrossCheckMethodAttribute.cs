/*
 * Marker attribute with no data; without AttributeUsage it may be placed on any target.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    public class CrossCheckMethodAttribute : Attribute
    {
       
        public CrossCheckMethodAttribute() 
        {

        }
    }
}
