using CommonUIInterface.Wizard;
using SeldaRen.Services.SnapshotService.Profile.Groups;

namespace SeldaRen.Services.SnapshotService.AdhocSnapshot
{
    public class AdhocPreSetupStep : AbstractWizardPage
    {
        SnapshotServiceImpl parent;
        public AdhocPreSetupStep(SnapshotServiceImpl parent) : base("SeldaRen" ,"lblWarning")
        {
            this.parent = parent;
            HasNext = true;
        }

        public override IWizardPage NextPage()
        {
            return new AdhocSetupStep(parent);
        }

        public override void Canceled()
        {
            base.Canceled();
        }

        protected override object CreateContent()
        {
            return new AdhocPreSetupStepView() { DataContext = this };
        }

        private bool _userIsAware = false;

        public bool UserIsAware 
        { 
            get
            {
                return _userIsAware;
            }
            set
            {
                _userIsAware = value;
                this.NextIsActive= value;
                RaisePropertyChanged("UserIsAware");
            }
        
        }
    }
}
