using System;
using System.Reflection;

namespace CommonUIInterface.Properties
{
    /// <summary>
    /// Version and company of the program, read from its assembly attributes.
    /// </summary>
    public class MyAssemblyInfo
    {
        private readonly Assembly _assembly = typeof(MyAssemblyInfo).Assembly;

        public string InformationalVersion => _assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

        public string Company => _assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;

        public ushort Major => (ushort)Version.Major;

        public ushort Minor => (ushort)Version.Minor;

        public ushort Build => (ushort)Version.Build;

        private Version Version => _assembly.GetName().Version;
    }
}
