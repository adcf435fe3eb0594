// Stand-in for the user service: the program has no sign-in of its own, so the current user is
// the Windows account that runs it, without a role.
using System;
using System.ComponentModel.Composition;
using Prism.Mvvm;

namespace CommonAdministrativeInterface.UserAuthorisation
{
    /// <summary>
    /// The Windows account that runs the program; it does not change while the program runs.
    /// </summary>
    [Export(typeof(ICurrentUser))]
    public class CurrentUser : BindableBase, ICurrentUser
    {
        public string NamesOnly
        {
            get { return Environment.UserName; }
        }

        public string NamesAndRole
        {
            get { return NamesOnly; }
        }

        public event EventHandler OnUserChanged;
    }
}
