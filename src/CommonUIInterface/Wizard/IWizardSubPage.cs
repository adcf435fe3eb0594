using System.ComponentModel;

namespace CommonUIInterface.Wizard
{
    /// <summary>
    /// Unlike IWizardPage, it has no navigation; it only gates Next and applies its values.
    /// </summary>
    public interface IWizardSubPage : INotifyPropertyChanged
    {
        // Wenn die einzelnen Seiten fertig eingegeben sind
        // können die Die Werte somit an das Projektmodel übernommen werden.
        // Dies soll nicht im Wizard erfolgen, sondern
        // wird dem WizardModel überlassen.

        // wird gesetzt, wenn Held voll ist
        bool NextIsActive { get; }

        void Apply();

        object Content { get; }
    }
}
