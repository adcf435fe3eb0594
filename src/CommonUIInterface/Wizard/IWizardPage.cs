using System;
using System.ComponentModel;


namespace CommonUIInterface.Wizard
{
    /// <summary>
    /// Raise PropertyChanged for the IsActive flags so the wizard buttons update.
    /// </summary>
    public interface IWizardPage : INotifyPropertyChanged
    {
        string Headline { get; }
        /// <summary>
        /// HasNext and NextIsActive are separate: a following page can exist while Next is still
        /// disabled.
        /// </summary>
        bool HasNext { get; }
        
        // wird gesetzt, wenn Held voll ist
        bool NextIsActive { get; }

        object Content { get; }

        /// <summary>
        /// Liefert die Seite die als nächstes kommen soll
        /// oder liefert null, wenn der Wizard gemäß der Einstellungen
        /// dieses Objektes beendet wird.
        /// </summary>
        /// <returns>Die nächste Seite entweder Next liegt aktiv oder die Mehtode Next() gibt null zurück und der Wizard wird autmatisch beendet wenn diese Mehtode 
        /// aufgrufen wird.</returns>
        IWizardPage NextPage();

        /// <summary>
        /// wird gesetzt wenn ein Backbutton sinnvoll ist
        /// </summary>
        bool BackIsActive { get; }

        /// <summary>
        /// Cancel Button muss auch gesetzt werden können
        /// </summary>
        bool CancelIsActive { get; }

        /// <summary>
        /// wird aufgerufen, wenn ein Wizard mit Cancel beendet wurde.
        /// </summary>
        /// <remarks>
        /// Der Wizard beendet sich sonst nach sinvoller interpretation selbst.
        /// Man kann diese Methode nutzen um im Page die eingegben Werte wieder zurück zu setzen wenn die Seite mit "Cancel" verlassen wird.
        /// </remarks>
        void Canceled();

        /// <summary>
        /// speichert den aktuellen Wizard
        /// </summary>
        IWizzard Context { get; set; }

        /// <summary>
        /// Each event pairs with a public Raise method, so the wizard can fire enter, leave and
        /// back on the page.
        /// </summary>
        event EventHandler OnPageEnter;
        void RaiseOnPageEnter();
        event EventHandler OnPageLeave;
        void RaiseOnPageLeave();
        event EventHandler OnPageBack;
        void RaiseOnPageBack();

    }
}
