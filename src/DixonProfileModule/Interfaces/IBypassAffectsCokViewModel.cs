/*
 * View model for three bypass-affects-Cok switches, each with an availability flag. It loads from
 * and saves to an AtgContainer, reports pending changes, can be made editable and signals changes
 * through a parameterless event.
 */
using DravaRia.AtgCommunication;
using System;
using System.ComponentModel;

namespace DixonProfileModule.Interfaces
{
    public interface IBypassAffectsCokViewModel : INotifyPropertyChanged
    {
        void WriteToContainer(AtgContainer container);

        void ReadFromContainer(AtgContainer container);

        bool HasChanges { get; }

        bool IsEditable { get; set; }

        bool BypassAffectsCokAvailable { get; }
        bool Bypass1and2AffectsCokAvailable { get; }
        bool Bypass4and5AffectsCokAvailable { get; }

        bool BypassAffectsCok { get; set; }
        bool Bypass1and2AffectsCok { get; set; }
        bool Bypass4and5AffectsCok { get; set; }

        event Action BypassAffectsChanged;
    }
}
