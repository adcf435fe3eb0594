using DravaRia.AtgCommunication;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon
{
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Parser code depends on profile kind: combined profiles use 11, plain ones 1.
        /// </summary>
        protected virtual ushort OrderAnalyseModbusParserConst => _isCombinedProfile ? (ushort)11 : (ushort)1;

        /// <summary>
        /// Marks the order analysis in the status metadata (parser id and name) with the physical
        /// quantity of the order peaks.
        /// </summary>
        protected virtual void WriteOrderAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
            var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var unitId = vibrMeasViewModel is IOrderAnalysis orderAnalysis && orderAnalysis.PeakUnitId != null
                ? i18NManager.GetUnitId(orderAnalysis.PeakUnitId)
                : (ushort) 0;
            var metadata = ProfileHelper.GetStatusMetaData(container);
            metadata.SetElement($"{AnalyseIdPath}.C", OrderAnalyseModbusParserConst);
            metadata.SetElement($"{AnalyseNamePath}.C", "Order");
            WritePhysicalQuantity(metadata, unitId);
            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// The energy in band by orders analysis is offered only by cards that override these
        /// three methods; the base card writes and reads nothing for it.
        /// </summary>
        protected virtual void WriteEnergyInBandByOrdersToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
        }

        protected virtual void WriteEnergyInBandByOrdersAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
        }

        protected virtual void ReadEnergyInBandByOrdersAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
        }
    }
}
