/*
 * Stores converter components: besides the shared fields it reads and writes four float settings
 * under their own suffixes, with default(float), zero, given as the fallback when reading.
 */
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    /// <summary>
    /// The Export attribute lets MEF composition find this handler among the
    /// IComponentReaderWritter parts.
    /// </summary>
    [Export(typeof(IComponentReaderWritter))]
    public class ConverterReaderWritter : AbstractGenericComponentReaderWritter<ConverterComponent>
    {
        public const string CONV_LOWERVOLTAGELIMIT = @".LowerVoltageLimit";
        public const string CONV_UPPERVOLTAGELIMIT = @".UpperVoltageLimit";
        public const string CONV_SUPPLYVOLTAGE = @".SupplyVoltage";
        public const string CONV_SENSITIVITYFACTOR = @".SensitivityFactor";

        /// <summary>
        /// This text is written as ComponentTypeName and must match exactly for CanRead to accept a
        /// stored component, so changing it stops data already saved from being read by this
        /// handler.
        /// </summary>
        protected override string TypeName => "ConverterComponent";

        protected override void Read(BsonDocument bson, string path, ConverterComponent result)
        {
            result.LowerVoltageLimit = bson.GetElementValueOrFallback(path + CONV_LOWERVOLTAGELIMIT, default(float));
            result.UpperVoltageLimit = bson.GetElementValueOrFallback(path + CONV_UPPERVOLTAGELIMIT, default(float));
            result.SupplyVoltage = bson.GetElementValueOrFallback(path + CONV_SUPPLYVOLTAGE, default(float));
            result.SensitivityFactor = bson.GetElementValueOrFallback(path + CONV_SENSITIVITYFACTOR, default(float));
        }

        protected override void Write(BsonDocument bson, string path, ConverterComponent component)
        {
            bson.SetElement(path + CONV_LOWERVOLTAGELIMIT, component.LowerVoltageLimit);
            bson.SetElement(path + CONV_UPPERVOLTAGELIMIT, component.UpperVoltageLimit);
            bson.SetElement(path + CONV_SUPPLYVOLTAGE, component.SupplyVoltage);
            bson.SetElement(path + CONV_SENSITIVITYFACTOR, component.SensitivityFactor);
        }
    }
}
