/*
 * Ribbon item that creates a new virtual Speedy device when clicked. The device is added to the
 * current project's workspace and its view is shown in the main region.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonProjectInterface.Project;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterface;
using CommonUIInterfaces.Regions;
using Prism.Commands;


namespace SpeedyConverterModule
{
    public class NewSpeedyRibbonButton : I18nRibbonItem
    {
        private readonly IMainRegionWrapper _mainRegionWrapper;
        readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly IProjectManager _projectMgr;

        /// <summary>
        /// Constructor to add SPEEDY actual module with the admin Ribbon Menu
        /// Constructor is created when module Is initializing.
        /// </summary>
        [ImportingConstructor]
        public NewSpeedyRibbonButton(IMainRegionWrapper mainRegionWrapper, IProjectManager projectMgr)
            : base("SpeedyConverterModule", "lblAddSpeedyDevice")
        {
            _mainRegionWrapper = mainRegionWrapper;
            _projectMgr = projectMgr;
            // The resource is cast with as, so a missing or non-image entry leaves LargeImage null
            // instead of throwing.
            LargeImage = grd["ico_new_speedy"] as System.Windows.Media.ImageSource;
            // Clicking the ribbon button runs AddSpeedy through this command.
            Command = new DelegateCommand(AddSpeedy);
        }

        private void AddSpeedy()
        {
            SpeedyDevice Speedy = new SpeedyDevice();
           // Remove(20) keeps the first 20 characters: the 8-character "Virtual-" prefix plus 12
           // characters of the GUID text, for example "Virtual-1b4e28ba-2fa". This gives each new
           // device a fresh key.
           Speedy.XmlKey = new SpeedyDeviceKey($"Virtual-{System.Guid.NewGuid().ToString()}".Remove(20));


            // The result is not used afterwards.
            var currentView = _mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;

            // The device is registered in the project before its view is shown, so the view
            // belongs to a device that is already in the workspace.
            _projectMgr.CurrentProject.WorkspaceDevices.AddDevice(Speedy);
           
            _mainRegionWrapper.Region.ShowView(Speedy.View);
        }
    }
}
