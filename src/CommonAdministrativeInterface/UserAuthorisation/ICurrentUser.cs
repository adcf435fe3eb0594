/*
 * Current user's display names, with change notification through both PropertyChanged and
 * OnUserChanged.
 */
using System;
using System.ComponentModel;

namespace CommonAdministrativeInterface.UserAuthorisation
{
    public interface ICurrentUser : INotifyPropertyChanged
    {
        string NamesOnly { get; }
        string NamesAndRole { get; }
        event EventHandler OnUserChanged;
    }
}
