using System.ComponentModel.Composition;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Parameter;

namespace DeviceUtility.FactoryMode;

/// <summary>
/// Class FactoryModeManager.
/// Implements the <see cref="IFactoryModeManager" />
/// </summary>
/// <seealso cref="IFactoryModeManager" />
[Export(typeof(IFactoryModeManager))]
public class FactoryModeManager : IFactoryModeManager
{
    #region Private Fields
    private bool? _factoryModeActive;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets a value indicating whether [factory mode active].
    /// </summary>
    public bool FactoryModeActive
    {
        get
        {
            if (!_factoryModeActive.HasValue)
            {
                _factoryModeActive = ParameterParser.FlagEnabled("Factory");
            }
            return _factoryModeActive.Value;
        }
    }
    #endregion
}
