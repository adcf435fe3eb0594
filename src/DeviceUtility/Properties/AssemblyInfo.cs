using System.Reflection;

// The build does not generate assembly info; MyAssemblyInfo reads these attributes.
[assembly: AssemblyTitle("DeviceUtility")]
[assembly: AssemblyProduct("DeviceUtility")]
[assembly: AssemblyCompany("DeviceUtility")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0")]
