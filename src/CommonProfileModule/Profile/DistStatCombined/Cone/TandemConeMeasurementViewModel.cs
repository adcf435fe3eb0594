/*
 * Provides the measurement view model for a tandem cone measurement on two sensor inputs with two
 * linearizations. It exposes one measurement config group, followed by the run-up/down groups. An
 * inner action command is attached to the measurement group. When that group raises the
 * "GetIntersectionPoint" action, the command reads the connected device's live intersection point
 * into ManualIntersectionPoint. Any failure is reported through the message provider instead of
 * being thrown.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonProfileModule.Profile.Linearization;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using WendyProfilModule.Groups;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;

namespace CommonProfileModule.Profile.DistStatCombined.Cone
{
   [I18N("CommonProfileModule")]
   public class TandemConeMeasurementViewModel : AbstractStatCombinedMeasurementViewModel, IResetCustomSetting
   {
      [Import]
      InnerActionCmd cmd = new InnerActionCmd();

      public TandemConeMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2) :
         base(feeder1, feeder2, linViewModel1, linViewModel2)
      {
         // The predicate makes the command executable only for events whose ActionKey is exactly
         // "GetIntersectionPoint"; other keys do not reach this handler.
         cmd.AddCmd(new DelegateCommand<ActionHookEvent>(GetIntersectionPoint, x => x.ActionKey == "GetIntersectionPoint"));
      }

      protected override AbstractDistStatAcquisitionSetting GetAcquisitionSetting(WendyBaseInterface.WendyProfile.Evaluation evaluation)
      {
         // The evaluation argument is not used, so every evaluation gets a new DistStatAcq.
         return new DistStatAcq();
      }

      public override string MeasurementKey
      {
         get { return "lblTandemCone"; }
      }

      protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
      {
         List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

         // The anchored patterns match exactly "Measurement" and "Measurement_O". Passing cmd here
         // connects the group's actions to GetIntersectionPoint.
         configGroups.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "CommonProfileModule", "lblMeasurement", OverviewColumn.Processing, MeasureChannel, GroupType.Measuring, cmd));

         // The run-up/down groups are appended after the measurement group, so the measurement
         // group always comes first.
         configGroups.AddRange(RunUpDown.ConfigGroups);

         return configGroups;
      }

      public override string Name
      {
         get { return "Tandem cone"; }
      }

      private void GetIntersectionPoint(ActionHookEvent e)
      {
         try
         {
            // If the editor context is not a WendyBaseDevice, the method does nothing and shows no
            // message.
            var wendyMonitorBlock = EditorDeviceContext as WendyBaseInterface.WendyBaseDevice;
            if (wendyMonitorBlock != null)
            {
               // An offline device has no live status, so the user is told and the method returns
               // without reading anything.
               if (wendyMonitorBlock.OnlineState != CommonDeviceInterface.Device.OnlineStateEnum.Online)
               {
                  if (_msgProvider != null)
                  {
                     String sErrorMsg = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "CommonProfileModule");
                     _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", sErrorMsg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
                  }
                  return;
               }
               var statusNodeElement = wendyMonitorBlock.StatusRoot as StatusNodeElement;
               if (statusNodeElement != null)
               {
                  // The status tree is looked up by the path "Helper.IntersectionPoint". A missing
                  // entry or a non-numeric element gives null and leads to the error message. A
                  // status root that is not a StatusNodeElement is skipped silently.
                  var intersectionPointStatusElement = statusNodeElement["Helper.IntersectionPoint"] as NumericStatusValueElement;
                  if (intersectionPointStatusElement != null)
                  {
                     // The numeric status value is narrowed to float before it is stored.
                     ManualIntersectionPoint = (float)intersectionPointStatusElement.Value;
                  }
                  else
                  {
                     if (_msgProvider != null)
                     {
                        String sErrorMsg = PropertyHelper.GetLocalizedString("lblErrorReadingIntersectionPoint", "CommonProfileModule");
                        _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", sErrorMsg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
                     }
                  }
               }
            }
         }
         catch
         {
            // Any exception, including one raised while setting ManualIntersectionPoint, is
            // reported with the same read-error text as a missing status value.
            if (_msgProvider != null)
            {
               String sErrorMsg = PropertyHelper.GetLocalizedString("lblErrorReadingIntersectionPoint", "CommonProfileModule");
               _msgProvider.ShowMsg(EditorDeviceContext != null ? EditorDeviceContext.DisplayName : "", sErrorMsg, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error, 5);
            }
         }
      }
   }
}
