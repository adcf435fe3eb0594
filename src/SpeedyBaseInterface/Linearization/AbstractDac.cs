/*
 * Holds plain double settings as an abstract base with no behaviour: two Dac values, an output
 * offset and seven lettered N1/N0 pairs, all defaulting to 0.0 until set.
 */
namespace SpeedyBaseInterface.Linearization
{
    //
    // Summary:
    //     The dac parameter for Dac1 and Dac2
    public abstract class AbstractDac
    {
        public double Dac1 { get; set; }

        public double Dac2 { get; set; }

        public double UOutOffset { get; set; }

        /// <summary>
        /// AN1 to GN0 form seven pairs, A to G, each with an N1 and an N0 value.
        /// </summary>
        public double AN1 { get; set; }

        public double AN0 { get; set; }

        public double BN1 { get; set; }

        public double BN0 { get; set; }

        public double CN1 { get; set; }

        public double CN0 { get; set; }

        public double DN1 { get; set; }

        public double DN0 { get; set; }

        public double EN1 { get; set; }

        public double EN0 { get; set; }

        public double FN1 { get; set; }

        public double FN0 { get; set; }

        public double GN1 { get; set; }

        public double GN0 { get; set; }
    }
}
