using DravaRia.AtgCommunication;

namespace WendyProfileModule.Interfaces
{
    /// <summary>
    /// This interface represents a Function.
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// Name of the Function
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The name that should be displayed for the measurement function.
        /// </value>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description that provides an additional information about what the measurement function is about.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// The unique FuncIds is used to identify every Function via bson / binary
        /// </summary>
        ushort FuncId { get; }

        /// <summary>
        /// This Property indicates whether the Function has LimitA -> Upper/Rise/Up is supported
        /// </summary>
        bool LimitA_Active { get; }

        /// <summary>
        /// This Property indicates whether the Function has LimitB -> Lower/Fall/Down is supported
        /// </summary>
        bool LimitB_Active { get; }

        /// <summary>
        /// This Property indicates whether the Function has Hysteresis
        /// </summary>
        bool Hysteresis_Active { get; }

        /// <summary>
        /// This Property indicates whether the Function has LatchOn/Off
        /// </summary>
        bool Latch_Active { get; }

        /// <summary>
        /// This Property indicates whether the Function is not Function.RELAISOFF
        /// </summary>
        bool Function_Not_Off { get; }

        /// <summary>
        /// Writes the function and RelayService data into the specified container.
        /// </summary>
        /// <param name="configContainer">The Container to write to</param>
        /// <param name="outputPin">Output Pin number of the current instance</param>
        /// <param name="number">Function Number of the current instance</param>
        /// <param name="scalarMeasurement"></param>
        /// <param name="scalarSource"></param>
        /// <param name="limitA">Profilewert für Upper/Rise/Up</param>
        /// <param name="limitB">Profilewert für Lower/Fall/Down</param>
        /// <param name="hysteresis">Profilewert für Hysteresis</param>
        /// <param name="alarmDelay">Profilewert für Relais- Verzögerung</param>
        /// <param name="result">List aller beteiligten BlockAddresses - für Fehlerbearbeitung</param>
        void WriteToContainer(AtgContainer configContainer,
                              byte outputPin,
                              byte number,
                              IScalarMeasurement scalarMeasurement,
                              AbstractScalarSource scalarSource,
                              bool limitSuppression,
                              double limitA,
                              double limitB,
                              double hysteresis,
                              float alarmDelay,
                              out BlockAddress result);

        /// <summary>
        /// Reads the function and RelayService data from the current container.
        /// </summary>
        /// <param name="configContainer">The container to read data from.</param>
        /// <param name="number">Function Number of the current instance.</param>
        /// <param name="scalarMeasurement">Measurement to connect the data.</param>
        /// <param name="scalarSource">Source to connect the data.</param>
        /// <param name="limitSuppression">limit suppression enabled.</param>
        /// <param name="limitA">Profilewert für Upper/Rise/Up</param>
        /// <param name="limitB">Profilewert für Lower/Fall/Down</param>
        /// <param name="hysteresis">Profilewert für Hysteresis</param>
        /// <param name="alarmDelay">Profilewert für Relais- Verzögerung</param>
        /// <param name="result">List aller beteiligten BlockAddresses - für Fehlerbearbeitung</param>
        void ReadFromContainer(AtgContainer configContainer,
                               byte number,
                               IScalarMeasurement scalarMeasurement,
                               AbstractScalarSource scalarSource,
                               bool limitSuppression,
                               out double limitA,
                               out double limitB,
                               out double hysteresis,
                               out float alarmDelay,
                               out BlockAddress result);

        /// <summary>
        /// Writes status metadata for one channel and gauge, linked to the given monitoring block
        /// address.
        /// </summary>
        void WriteStatusMetaData(AtgContainer configContainer,
                                 IScalarMeasurement scalarMeasurement,
                                 AbstractScalarSource scalarSource,
                                 byte chNumber,
                                 byte gaugeNumber,
                                 BlockAddress _ba_Monitoring);
    }
}
