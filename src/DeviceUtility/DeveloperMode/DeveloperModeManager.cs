using System.ComponentModel.Composition;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Parameter;
using Prism.Events;

namespace DeviceUtility.DeveloperMode;

/// <summary>
/// Class DeveloperModeManager.
/// Implements the <see cref="IDeveloperModeManager" />
/// </summary>
/// <seealso cref="IDeveloperModeManager" />
[Export(typeof(IDeveloperModeManager))]
public class DeveloperModeManager : IDeveloperModeManager
{
    #region Private Fields
    [Import]
    private IEventAggregator _eventAggregator;

    private bool _developerModeActive;

    #endregion

    #region Implementation of IDeveloperModeManager

    /// <summary>
    /// Gets or sets a value indicating whether [developer mode active].
    /// </summary>
    public bool DeveloperModeActive
    {
        get => _developerModeActive;
        set
        {
            // Developer mode can only be switched on when the program was started with -Dev.
            var active = value && ParameterParser.FlagEnabled("Dev");
            if (_developerModeActive != active)
            {
                _developerModeActive = active;
                _eventAggregator.GetEvent<DeveloperModeChangedEvent>().Publish(active);
            }
        }
    }

    /// <summary>
    /// Gets the developer mode culture token.
    /// </summary>
    public string DeveloperModeCultureToken => "de-LI";
    #endregion
}
