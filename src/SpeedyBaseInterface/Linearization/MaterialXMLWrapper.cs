namespace SpeedyBaseInterface.Linearization
{
    //
    // Summary:
    //     Class to wrap the Materialdata for loading from xml
    public class MaterialXMLWrapper
    {
        /// <summary>
        /// When loading from XML, elements that are absent keep their defaults: null strings and 0
        /// numbers.
        /// </summary>
        public string MaterialNr { get; set; }

        public string MaterialName { get; set; }

        public string AisiSaeName { get; set; }

        public float Sensitivity { get; set; }

        public int ValidType { get; set; }
    }
}
