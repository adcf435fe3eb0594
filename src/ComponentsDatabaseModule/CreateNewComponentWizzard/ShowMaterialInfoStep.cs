/*
 * Wizard page with its view bound to itself and Next enabled from the start. Its only successor is
 * a fill-in step for a new MaterialComponent, created without the info label keys that
 * SelectComponentTypeStep sets for materials.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.Wizard;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    public class ShowMaterialInfoStep : AbstractWizardPage
    {
        public ShowMaterialInfoStep()
            : base("ComponentsDatabaseModule", "lblContactCustomerService")
        {
            HasNext = true;
            NextIsActive = true;
        }


        protected override object CreateContent()
        {
            return new ShowMaterialInfoStepView {DataContext = this};
        }


        public override IWizardPage NextPage()
        {
            return new FillInComponentStep(new MaterialComponent());
        }
    }
}
