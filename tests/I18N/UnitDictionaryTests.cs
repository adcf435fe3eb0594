using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.I18N
{
    /// <summary>
    /// The unit dictionary that I18nManagerImpl registers at its start
    /// ("/DeviceUtility;component/src/I18NModule/Units.xaml"). The manager loads it through
    /// WPF's ResourceDictionary, which does not load here, so the test reads the file as XAML data:
    /// GetUnitId gives the Id of the Unit under the key (0 when none), GetUnitKey the key of the
    /// first Unit with that Id. Its conversions (ConvertValue, ConvertValueBack) take WPF's
    /// DependencyProperty.UnsetValue and are checked by reading.
    /// </summary>
    [TestClass]
    public class UnitDictionaryTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly XNamespace I18n = "clr-namespace:CommonUIInterfaces.I18n";

        [TestMethod]
        public void EveryUnitKeyOfTheCode_HasItsOwnIdThatLeadsBackToTheKey()
        {
            var entries = Dictionary().Root.Elements().ToList();
            var units = entries.Where(e => e.Name == I18n + "Unit").ToList();
            var idOf = units.ToDictionary(u => (string)u.Attribute(X + "Key"), u => ushort.Parse((string)u.Attribute("Id")));

            foreach (string key in UnitKeysOfTheCode())
            {
                Assert.IsTrue(idOf.TryGetValue(key, out ushort id) && id != 0, key + " has no id");
                Assert.AreEqual(key, (string)units.First(u => ushort.Parse((string)u.Attribute("Id")) == id).Attribute(X + "Key"));
            }
            Assert.AreEqual(idOf.Count, idOf.Values.Distinct().Count(), "ids are not distinct");

            // GetPhysicalQuantity falls back to "pq_unspecified"; a StaticResource sees only the
            // entries above it.
            var quantitiesAbove = new HashSet<string>();
            foreach (var entry in entries)
            {
                if (entry.Name == I18n + "PhysicalQuantity")
                    quantitiesAbove.Add((string)entry.Attribute(X + "Key"));
                else
                    StringAssert.Matches((string)entry.Attribute("PhysicalQuantity"), new Regex(@"^\{StaticResource (" + string.Join("|", quantitiesAbove) + @")\}$"));
            }
            Assert.IsTrue(quantitiesAbove.Contains("pq_unspecified"));
        }

        private static XDocument Dictionary()
        {
            return XDocument.Load(Path.Combine(RepositoryRoot(), "src", "I18NModule", "Units.xaml"));
        }

        /// <summary>
        /// Every "unit_..." literal in the program's sources, the constants of CommonUIInterface.I18n.Units
        /// among them; files out of the build count too.
        /// </summary>
        private static IEnumerable<string> UnitKeysOfTheCode()
        {
            var keys = Directory.EnumerateFiles(Path.Combine(RepositoryRoot(), "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(unit_\\w+)\"").Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            Assert.IsTrue(keys.Count > 80, "sources not found");
            return keys;
        }

        private static string RepositoryRoot([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
        }
    }
}
