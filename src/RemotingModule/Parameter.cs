using System;

namespace RemotingModule
{
    /// <summary>
    /// Parameter property
    /// </summary>
    public struct Parameter
    {
        /// <summary>
        /// Name
        /// </summary>
        public string name;
        /// <summary>
        /// Type
        /// </summary>
        public Type parameterType;
        /// <summary>
        /// Pointer to get function
        /// </summary>
        public Delegate getParameterFct;
        /// <summary>
        /// Pointer to set function
        /// </summary>
        public Delegate setParameterFct;
        /// <summary>
        /// Pointer to selection function
        /// </summary>
        public Delegate getSelectionFct;
    }
}
