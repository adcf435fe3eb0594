/*
 * Groups six service settings objects: four NetworkServiceConfig, one ModbusRtuServiceConfig and
 * one AutoDiscoverServiceConfig. Each is held in a public field tagged IncludeInStream and exposed
 * through a property whose setter raises a Prism change notification when the object is replaced.
 * The constructor first fills every field with a fresh instance and then looks up and runs an
 * optional InitCustomCode hook, so the hook sees non-null settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ByteSerializer;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using System.Windows;
namespace PelraVia.GeneratedCode
{
  [I18N("PelraVia")]
  public class ServiceConfiguration: BindableBase,ByteSerializable
  {
    [IncludeInStream]
    public NetworkServiceConfig _MachineStudioConfig;
    [IncludeInStream]
    public NetworkServiceConfig _MobileAppConfig;
    [IncludeInStream]
    public NetworkServiceConfig _OPCUAConfig;
    [IncludeInStream]
    public NetworkServiceConfig _ModbusTCPConfig;
    [IncludeInStream]
    public ModbusRtuServiceConfig _ModbusRTUConfig;
    [IncludeInStream]
    public AutoDiscoverServiceConfig _AutoDiscoverConfig;
            
    /// <summary>
    /// GetMethod with an empty type array matches only a public parameterless InitCustomCode,
    /// instance or static, on the runtime type, so a subclass can supply it. When none exists the
    /// call is skipped, and an exception thrown inside the hook surfaces wrapped in a
    /// TargetInvocationException.
    /// </summary>
    public ServiceConfiguration()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      _MachineStudioConfig = new NetworkServiceConfig();
      _MobileAppConfig = new NetworkServiceConfig();
      _OPCUAConfig = new NetworkServiceConfig();
      _ModbusTCPConfig = new NetworkServiceConfig();
      _ModbusRTUConfig = new ModbusRtuServiceConfig();
      _AutoDiscoverConfig = new AutoDiscoverServiceConfig();
     }
            
    protected void CheckMarks()
     {
     }

    public NetworkServiceConfig Machinestudioconfig
     {
      get
       {
        return _MachineStudioConfig;
       }
      // The event is raised on every assignment, even when the same instance is assigned again,
      // and the name string must match the property name for bindings to refresh. Changes made
      // inside a settings object raise nothing here.
      set
       {
        _MachineStudioConfig = value;
        RaisePropertyChanged("Machinestudioconfig");
       }
     }
    public NetworkServiceConfig Mobileappconfig
     {
      get
       {
        return _MobileAppConfig;
       }
      set
       {
        _MobileAppConfig = value;
        RaisePropertyChanged("Mobileappconfig");
       }
     }
    public NetworkServiceConfig Opcuaconfig
     {
      get
       {
        return _OPCUAConfig;
       }
      set
       {
        _OPCUAConfig = value;
        RaisePropertyChanged("Opcuaconfig");
       }
     }
    public NetworkServiceConfig Modbustcpconfig
     {
      get
       {
        return _ModbusTCPConfig;
       }
      set
       {
        _ModbusTCPConfig = value;
        RaisePropertyChanged("Modbustcpconfig");
       }
     }
    public ModbusRtuServiceConfig Modbusrtuconfig
     {
      get
       {
        return _ModbusRTUConfig;
       }
      set
       {
        _ModbusRTUConfig = value;
        RaisePropertyChanged("Modbusrtuconfig");
       }
     }
    public AutoDiscoverServiceConfig Autodiscoverconfig
     {
      get
       {
        return _AutoDiscoverConfig;
       }
      set
       {
        _AutoDiscoverConfig = value;
        RaisePropertyChanged("Autodiscoverconfig");
       }
     }
  }
}
