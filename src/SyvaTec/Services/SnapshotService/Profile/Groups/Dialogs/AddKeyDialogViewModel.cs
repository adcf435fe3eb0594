/*
 * A view model holding the SystemKey being created. The key starts as a sync key named "New key"
 * in CornflowerBlue. Assigning NewKey raises no property-change notification.
 */
using System.Windows.Media;
using Prism.Mvvm;
using SystemKey = SeldaRen.Services.SnapshotService.Profile.Groups.SystemKey;

namespace SyvaTec.Services.SnapshotService.Profile.Groups.Dialogs
{

    public class AddKeyDialogViewModel : BindableBase
    {
        private SystemKey _newKey;
        public SystemKey NewKey
        {
            get { return _newKey; }
            set { _newKey = value; }
        }

        public AddKeyDialogViewModel()
        {
            _newKey = new SystemKey
            {
                Name = "New key",
                IsSyncKey = true,
                KeyColor = Colors.CornflowerBlue,
            };
        }
    }
}
