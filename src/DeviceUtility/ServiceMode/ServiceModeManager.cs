using System.ComponentModel.Composition;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using Prism.Events;

namespace DeviceUtility.ServiceMode;

/// <summary>
/// Class ServiceModeManager.
/// Implements the <see cref="IServiceModeManager" />
/// </summary>
/// <remarks>
/// Each mode that has an event publishes it when its value changes.
/// </remarks>
/// <seealso cref="IServiceModeManager" />
[Export(typeof(IServiceModeManager))]
public class ServiceModeManager : IServiceModeManager
{
    #region Private Fields
    [Import]
    private IEventAggregator _eventAggregator;

    private bool _serviceModeActive;
    private bool _emergencyFwUpdateActive;
    private bool _emergencyModeActive;

    #endregion

    #region Implementation of IServiceModeManager

    /// <summary>
    /// Gets or sets a value indicating whether [service mode active].
    /// </summary>
    public bool ServiceModeActive
    {
        get => _serviceModeActive;
        set
        {
            if (_serviceModeActive != value)
            {
                _serviceModeActive = value;
                _eventAggregator.GetEvent<ServiceModeChangedEvent>().Publish(value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [emergency firmware update active].
    /// </summary>
    public bool EmergencyFwUpdateActive
    {
        get => _emergencyFwUpdateActive;
        set
        {
            if (_emergencyFwUpdateActive != value)
            {
                _emergencyFwUpdateActive = value;
                _eventAggregator.GetEvent<EmergencyFwUpdateModeChangedEvent>().Publish(value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [emergency mode active].
    /// </summary>
    public bool EmergencyModeActive
    {
        get => _emergencyModeActive;
        set
        {
            if (_emergencyModeActive != value)
            {
                _emergencyModeActive = value;
                _eventAggregator.GetEvent<EmergencyModeChangedEvent>().Publish(value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [telnet mode active].
    /// </summary>
    public bool TelnetModeActive { get; set; }

    #endregion
}
