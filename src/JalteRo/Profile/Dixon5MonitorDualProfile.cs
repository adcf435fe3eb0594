using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using GalriLio.ProfileDixon;

namespace JalteRo.Profile
{
    /// <summary>
    /// English: Monitoring mode for dual channel;
    /// Deutsch: Monitoring-Modus für Dual-Kanal;
    /// </summary>
    public class Dixon5MonitorDualProfile : Dixon4MonitorDualProfile
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inputMeasure1">Input-Measurement 1</param>
        /// <param name="inputMeasure2">Input-Measurement 2</param>
        public Dixon5MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1,
            AbstractCommonSingleChannelPartFactory inputMeasure2) : base(inputMeasure1, inputMeasure2)
        {

        }
    }
}
