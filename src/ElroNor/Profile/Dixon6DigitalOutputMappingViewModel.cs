/*
 * Specializes the digital output mapping view model so that notification flags go to the BSON
 * document through Dixon6StatusHelper, with false as the last argument; the constructor only
 * forwards the feeder input, both output source sets and both bypass view models to the base
 * class.
 */
using BsonParser;
using CommonDAVFramework.Attributes;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using System.Collections.Generic;
using DravaRia.AtgCommunication;

namespace ElroNor.Profile
{
    public class Dixon6DigitalOutputMappingViewModel : DigitalOutputMappingViewModel
    {
        public Dixon6DigitalOutputMappingViewModel(DigitalInViewModel feederDi, IDigitalOutputImpactingSourcesSource digitalOutputViewModels1, IDigitalOutputImpactingSourcesSource digitalOutputViewModels2, DixonProfileModule.Interfaces.IBypassAffectsCokViewModel bypassAffectsCok1, DixonProfileModule.Interfaces.IBypassAffectsCokViewModel bypassAffectsCok2)
            : base(feederDi, digitalOutputViewModels1, digitalOutputViewModels2, bypassAffectsCok1, bypassAffectsCok2)
        { }

        /// <summary>
        /// Replaces the base implementation; a null function list is handed to the helper
        /// unchanged.
        /// </summary>
        protected override void WriteNotificationFlags(BsonDocument bson, BlockAddress _ba_systemState, List<DixonMonitorFunctionProperty> allAvailableFunctions = null)
        {
            Common.Dixon6StatusHelper.WriteNotificationFlags(bson, _ba_systemState, allAvailableFunctions, false);
        }
    }
}
