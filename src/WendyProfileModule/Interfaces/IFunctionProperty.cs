using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    /// <summary>
    /// A function setting that tracks edits against stored originals.
    /// </summary>
    public interface IFunctionProperty : INotifyPropertyChanged
    {
        string DisplayName { get; }

        FunctionId FunctionId { get; }
        BlockAddress BlockAddress { get; }
        /// <summary>
        /// Reports whether values differ from those captured by SetOriginals.
        /// </summary>
        bool HasChanged { get; }

        /// <summary>
        /// Captures the current values as the baseline for HasChanged.
        /// </summary>
        void SetOriginals();

        /// <summary>
        /// Wird von Instance.IFunction auf true gesetzt, wenn für die jeweilige Funktion ein Digitaleingang mit dem Pin
        /// verdrahtet werden kann.
        /// </summary>
        bool AddToDigitalIn { get; set; }
    }
}
