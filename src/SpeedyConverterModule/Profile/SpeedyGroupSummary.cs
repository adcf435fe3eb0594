/*
 * Builds summary groups whose entries come from the DAV element list of a model object rather than
 * from a configuration. SpeedyGroupSummary sorts groups by channel number plus an offset chosen by
 * group type. DavGroupSummary collects the model's members marked important and wraps each in a
 * WendyDavSummaryProp. Each wrapper turns its member's current value into display text and
 * refreshes it when the model or its value raises PropertyChanged.
 */
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using SpeedyBaseInterface.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// SpeedyGroupSummary as a specialization of  GroupSummary
    /// because source of summary information is not a configuration.
    /// </summary>
    public class SpeedyGroupSummary : GroupSummary
    {
        private string _measureName;
        /// <summary>
        /// A new group stays Custom until Type is set, so it sorts after every other listed type.
        /// </summary>
        private GroupType _type = GroupType.Custom;

        public SpeedyGroupSummary(List<SimpleSummaryProp> propList)
            : base(propList)
        {
        }

        public GroupType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string MeasureName
        {
            get
            {
                return _measureName;
            }
            set
            {
                _measureName = value;
            }
        }
        /// <summary>
        /// The sort key is the channel number plus a block offset per group type: channel 2 as
        /// Sensor gives 202, and as Temperature gives 302. DeviceRecord uses offset 0 and so sorts
        /// before DeviceSpecification. A type that no case matches keeps the bare channel number.
        /// Blocks of 100 keep channels apart only while channel numbers stay below 100.
        /// </summary>
        public override ushort Order
        {
            get
            {
                var retVal = (ushort)Channel;
                switch (_type)
                {
                    case GroupType.DeviceSpecification:
                        retVal += 100;
                        break;
                    case GroupType.DeviceRecord:
                        retVal += 0;
                        break;
                    case GroupType.Sensor:
                        retVal += 200;
                        break;
                    case GroupType.MeasurementParameters:
                        retVal += 400;
                        break;
                    case GroupType.Temperature:
                        retVal += 300;
                        break;
                    case GroupType.CommonMeasurements:
                        retVal += 500;
                        break;
                    case GroupType.UserMeasurements:
                        retVal += 600;
                        break;
                    case GroupType.IndividualSensor:
                        retVal += 700;
                        break;
                    case GroupType.Link:
                        retVal += 800;
                        break;
                    case GroupType.CalibrationState:
                        retVal += 900;
                        break;
                    case GroupType.ActiveCalibration:
                        retVal += 1000;
                        break;
                    case GroupType.Custom:
                        retVal += 2000;
                        break;
                }
                return retVal;
            }
        }
    }

    public class DavGroupSummary : SpeedyGroupSummary
    {
        public DavGroupSummary(object model, string group = ".*")
            : base(DAVParse(model, group))
        {
        }
        /// <summary>
        /// A null model gives an empty list. Only members whose ImportantAttribute marks them
        /// important are taken; members without the attribute count as not important through the
        /// false default.
        /// </summary>
        private static List<SimpleSummaryProp> DAVParse(object model, string groupName)
        {
            if (model == null)
            {
                return new List<SimpleSummaryProp>();
            }
            var elementListCreator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IElementListCreator>();
            var davMemberInfos = elementListCreator.CreateElementList(model, groupName, p => p.GetAttributeValue<ImportantAttribute, bool>(a => a.IsImportant, false));

            var summaryProps = new List<SimpleSummaryProp>();
            foreach (var prop in davMemberInfos)
            {
                // Each member gets its own wrapper, which updates itself through change
                // notifications.
                summaryProps.Add(new WendyDavSummaryProp(prop));
            }
            return summaryProps;
        }
    }

    public class WendyDavSummaryProp : SimpleSummaryProp
    {
        private AbstractValueDescriptorViewModel model;
        I18NResourceDictionary strings;

        /// <summary>
        /// Subscribes to change notifications on the descriptor and on the value object it holds at
        /// construction, then fills the fields once so the entry shows a value before any change
        /// arrives.
        /// </summary>
        public WendyDavSummaryProp(AbstractValueDescriptorViewModel model)
        {
            this.model = model;
            // The labels, such as "lblDisabled", come from the shared global dictionary module.
            strings = new I18NResourceDictionary()
            {
                ModuleId = "SharedDictionaries_Gobal"
            };
            PropertyChangedEventManager.AddHandler(model, (s, e) =>
            {
                Update();
            }, "");
            PropertyChangedEventManager.AddHandler(model.Value, (s, e) =>
            {
                Update();
            }, "");

            Update();
        }
        /// <summary>
        /// Copies the name and unit, then picks the display value by the kind of value. The Active
        /// check comes first, so an inactive value of any kind shows the localized "lblDisabled"
        /// text. Booleans, numbers and strings pass through unchanged, and enums and selections
        /// show their display name, with null for an unset enum. A value of none of these kinds
        /// leaves the previous Value in place.
        /// </summary>
        private void Update()
        {
            if (model == null)
            {
                return;
            }
            Descr = model.DisplayName;
            Unit = model.Unit;
            var value = model.Value;
            if (!value.Active)
            {
                Value = strings["lblDisabled"] as String;
            }
            else if (value is AbstractBooleanValueGetterSetter)
            {
                Value = (value as AbstractBooleanValueGetterSetter).Value;
            }
            else if (value is AbstractEnumValueGetterSetter)
            {
                if ((value as AbstractEnumValueGetterSetter).Value != null)
                {
                    Value = (value as AbstractEnumValueGetterSetter).Value.EnumDisplayName;
                }
                else
                {
                    Value = null;
                }
            }
            else if (value is AbstractNumericValueGetterSetter)
            {
                Value = (value as AbstractNumericValueGetterSetter).Value;
            }
            else if (value is AbstractSelectionValueGetterSetter)
            {
                if ((value as AbstractSelectionValueGetterSetter).Value == null)
                {
                    Value = "";
                }
                else
                {
                    Value = (value as AbstractSelectionValueGetterSetter).Value.SelectionDisplayName;
                }
            }
            else if (value is AbstractStringValueGetterSetter)
            {
                Value = (value as AbstractStringValueGetterSetter).Value;
            }
        }
    }
}
