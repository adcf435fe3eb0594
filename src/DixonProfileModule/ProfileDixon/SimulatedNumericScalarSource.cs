/*
 * Wraps one simulated measurement channel as numeric scalar sources for the Wendy UI. The
 * constructor creates the SimulationModeItem through the simulation manager right away. The plain
 * and the extended source are each built on first access and then cached. Both get the same name,
 * module key, display name, unit, a minimum of 0 and the item's block address. Each takes its
 * value source from one call of the supplied delegate. The extended source also gets a GUI
 * metadata path chosen by channel.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using DixonProfileModule.Interfaces;
using System;
using WendyProfileModule.Interfaces;

#pragma warning disable 1591

namespace DixonProfileModule.ProfileDixon
{
    public class SimulatedNumericScalarSource
    {
        /// <summary>
        /// Null until ScalarSource is first read; the extended field likewise waits for its own
        /// getter.
        /// </summary>
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarSource;
        private global::DixonProfileModule.Interfaces.NumericScalarSourceExtended _scalarSourceExtended;
        private readonly Func<SimulationModeItem, BlockDataSource> _getSimulationModeValueSource;
        private readonly SimChannelType _channel;
        private readonly string _evaluationDisplayName;
        private readonly string _numericScalarSourceName;
        private readonly string _unit;

        public SimulationModeItem SimItem { get; }

        public WendyProfileModule.Interfaces.NumericScalarSource ScalarSource
        {
            get
            {
                if (_scalarSource == null)
                {
                    // The module key literal equals DixonProfileModule.ModuleKey.
                    _scalarSource = new WendyProfileModule.Interfaces.NumericScalarSource(_numericScalarSourceName, "DixonProfileModule", _evaluationDisplayName);
                    // The delegate runs at first access, not in the constructor, so it must be
                    // usable by then.
                    _scalarSource.ValueSource = _getSimulationModeValueSource(SimItem);
                    _scalarSource.UnitId = _unit;
                    _scalarSource.RangeMin = 0;
                    _scalarSource.Source = SimItem.getBlock();
                }

                return _scalarSource;
            }
        }

        public global::DixonProfileModule.Interfaces.NumericScalarSourceExtended ScalarSourceExtended
        {
            get
            {
                if (_scalarSourceExtended == null)
                {
                    _scalarSourceExtended = new global::DixonProfileModule.Interfaces.NumericScalarSourceExtended(_numericScalarSourceName, "DixonProfileModule", _evaluationDisplayName);
                    _scalarSourceExtended.ValueSource = _getSimulationModeValueSource(SimItem);
                    _scalarSourceExtended.UnitId = _unit;
                    _scalarSourceExtended.RangeMin = 0;
                    _scalarSourceExtended.Source = SimItem.getBlock();

                    // Example: Me_Ch_2b gives "GUI.Channels.2"; any channel outside the six listed
                    // gets "GUI.Channels.Combined".
                    switch (_channel)
                    {
                        case SimChannelType.Me_Ch_1:
                        case SimChannelType.Me_Ch_1b:
                        case SimChannelType.Me_Ch_1c:
                            _scalarSourceExtended.MetaDataGuiPath = "GUI.Channels.1";
                            break;
                        case SimChannelType.Me_Ch_2:
                        case SimChannelType.Me_Ch_2b:
                        case SimChannelType.Me_Ch_2c:
                            _scalarSourceExtended.MetaDataGuiPath = "GUI.Channels.2";
                            break;
                        default:
                            _scalarSourceExtended.MetaDataGuiPath = "GUI.Channels.Combined";
                            break;
                    }
                }

                return _scalarSourceExtended;
            }
        }

        public SimulatedNumericScalarSource(
            SimulationModeManager simManager, 
            Func<SimulationModeItem, BlockDataSource> getSimulationModeValueSource, 
            SimChannelType channel, 
            string numericScalarSourceName, 
            string evaluationDisplayName, 
            string unit, 
            BlockAddress blockAddress)
        {
            _getSimulationModeValueSource = getSimulationModeValueSource;
            _channel = channel;
            _numericScalarSourceName = numericScalarSourceName;
            _evaluationDisplayName = evaluationDisplayName;
            _unit = unit;
            // Set before any lazy getter can run, so the getters see whatever item createNewItem
            // returned.
            SimItem = simManager.createNewItem(channel, evaluationDisplayName, unit, blockAddress);
        }
    }
}
