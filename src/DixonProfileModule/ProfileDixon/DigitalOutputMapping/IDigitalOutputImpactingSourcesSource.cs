/*
 * Exposes a settable list of subparts that impact a digital output.
 */
using System.Collections.Generic;

namespace DixonProfileModule.ProfileDixon.DigitalOutputMapping
{
    public interface IDigitalOutputImpactingSourcesSource
    {
        List<DigitalOutputImpactingSubpart> DigitalOutputImpactingSources { get; set; }
    }
}
