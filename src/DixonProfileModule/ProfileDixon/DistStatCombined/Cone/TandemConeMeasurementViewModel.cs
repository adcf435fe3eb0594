/*
 * Provides the measurement view model for the tandem/cone profile. The constructor registers a
 * handler on the imported inner action command, and that command is passed into the measurement
 * config group. When an ActionHookEvent keyed "GetIntersectionPoint" arrives, the handler reads
 * the online device's status tree and copies the "Helper.IntersectionPoint" value into
 * ManualIntersectionPoint. It shows a localized error message when the device is offline, the
 * value is missing or reading throws. The config groups are the measurement group followed by the
 * run-up/down groups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;


using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using GenericUIModule.ViewModels;
using Prism.Commands;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Linearization;
using WendyProfilModule.Groups;
using System.Windows.Controls;
using WendyProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using BsonParser;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace DixonProfileModule.ProfileDixon.DistStatCombined.Cone
{   
    [I18N("TorvoZo")]
    public class TandemConeMeasurementViewModel : AbstractStatCombinedMeasurementViewModel, IResetCustomSetting  
    {
        /// <summary>
        /// The same command instance is given to the measurement config group, so actions raised
        /// there reach the handler registered in the constructor.
        /// </summary>
        [Import]
        InnerActionCmd cmd = new InnerActionCmd();
        public TandemConeMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2):
         base(feeder1, feeder2, linViewModel1, linViewModel2)
        {
            // The second lambda filters by ActionKey, so only events keyed "GetIntersectionPoint"
            // run the handler.
            cmd.AddCmd(new DelegateCommand<ActionHookEvent>(GetIntersectionPoint, x => x.ActionKey == "GetIntersectionPoint"));
        }

      
        protected override AbstractDistStatAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The evaluation argument is ignored; every evaluation gets a fresh DistStatAcq.
            return new DistStatAcq();
        }
        public override string MeasurementKey
        {
            get { return "lblTandemCone"; }
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var ret = new List<ProfileConfigGroup>();
            // The measurement group comes first and carries cmd, which wires the
            // intersection-point action into that group.
            ret.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "TorvoZo", "lblMeasurement", OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, cmd));
            // The run-up/down groups are appended after the measurement group, so their order
            // follows it.
            ret.AddRange(RunUpDown.ConfigGroups);
            return ret;
        }
        public override string Name
        {
            get { return "Tandem cone"; }
        }

        /// <summary>
        /// Control flow: an offline device shows a message and returns early. An online device
        /// reads the status element; a missing element shows an error message; any exception is
        /// reported with that same message.
        /// </summary>
        private void GetIntersectionPoint(ActionHookEvent e)
        {
            try
            {
                WendyBaseDevice dev = EditorDeviceContext as WendyBaseDevice;
                // A context that is not a WendyBaseDevice ends the method with no message and no
                // change.
                if (dev != null)
                {
                    // Any state other than Online is treated as having no values.
                    if (dev.OnlineState != OnlineStateEnum.Online)
                    {
                        if (_msgProvider != null)
                        {
                            var msg = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "TorvoZo");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5.0);
                        }

                        return;
                    }

                    // A status root that is not a StatusNodeElement is skipped silently.
                    StatusNodeElement root = dev.StatusRoot as StatusNodeElement;
                    if(root != null)
                    {
                        NumericStatusValueElement element = root["Helper.IntersectionPoint"] as NumericStatusValueElement;
                        if(element != null)
                        {
                            // Narrows the element's value to float. Nothing is written when the
                            // element is missing.
                            ManualIntersectionPoint = (float)element.Value;
                        }
                        else if (_msgProvider != null)
                        {
                            var msg = PropertyHelper.GetLocalizedString("lblErrorReadingIntersectionPoint", "TorvoZo");
                            _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5.0);
                        }
                    }
                }
            }
            catch
            {
                // Every exception from the lookup or cast lands here and shows the same error as a
                // missing element.
                if (_msgProvider != null)
                {
                    var msg = PropertyHelper.GetLocalizedString("lblErrorReadingIntersectionPoint", "TorvoZo");
                    _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", msg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5.0);
                }
            }
        }
    }
}
