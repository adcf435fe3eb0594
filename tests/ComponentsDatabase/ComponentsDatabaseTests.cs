/*
 * Tests for the components database. User components are written as an XMLDatabase through the
 * settings manager and read back. The built-in catalogue supplies its defaults to
 * DefaultComponents through a mocked IDatabase. A sensor makes a BSON round trip through the
 * reader/writers the App container resolves. The numeric and string editors validate against the
 * attributes on the small Limits model. Init runs before each test, so number text parses the same
 * way on every machine.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using BsonParser;
using CommonAdministrativeInterface.Settings;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.AppHandling;
using ComponentsDatabaseModule;
using ComponentsDatabaseModule.Database;
using DAVFrameworkImplModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using SettingsModule;

namespace DeviceUtility.Tests.ComponentsDatabase
{
    /// <summary>
    /// The components database of ComponentsDatabaseModule below its dialogs (DatabaseImpl builds a WPF dictionary on
    /// creation): the user's components kept as XML through the settings manager, the built-in
    /// catalogue with its defaults, a component in a device's BSON, and DAVFrameworkImplModule's value editors.
    /// </summary>
    [TestClass]
    public class ComponentsDatabaseTests
    {
        /// <summary>
        /// Any component type, for the generic GetComponent of a mocked database.
        /// </summary>
        [TypeMatcher]
        private sealed class AnyComponent : BaseComponent, ITypeMatcher
        {
            /// <summary>
            /// Returning true for every type argument lets the GetComponent setup below match a
            /// call with any component type, not only AnyComponent.
            /// </summary>
            public bool Matches(Type typeArgument) => true;
        }

        /// <summary>
        /// Model for the editor tests: one float with a range, the property that range reads its
        /// lower bound from, and one string with a pattern and a cardinality.
        /// </summary>
        private class Limits
        {
            /// <summary>
            /// Gives the range 0.05 to 8, so in the numeric test "10" and "0.01" fail and "7.5"
            /// passes.
            /// </summary>
            [RangeValidator(Min = "!Lower", Max = "8")]
            public float Current { get; set; } = 4;

            public float Lower => 0.05f;

            /// <summary>
            /// ".+" rejects the empty text and Cardinality(5) is exceeded by "abcdef"; those two
            /// give the string test its two results.
            /// </summary>
            [ValidValueValidator(TheRegex = ".+")]
            [Cardinality(5)]
            public string Name { get; set; } = "abc";
        }

        [TestInitialize]
        public void Init()
        {
            // With the invariant culture, "7.5" and "0.01" are read with a dot as the decimal
            // separator whatever the machine's culture is.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// The user's components as DatabaseImpl.saveUserSettings and Refresh keep them: in the
        /// global settings of SettingsModule's settings manager (under DatabaseImpl's type name there; the
        /// global folder is the machine's, so the test keeps them under its own key).
        /// </summary>
        [TestMethod]
        public void UserComponent_SavedThroughSettingsManager_IsReadBackAsCustomComponent()
        {
            const string key = "ComponentsDatabaseTests";
            var settings = AppContainer.Create().Resolve<ISettingsManager>();
            var userSensor = new SeismicSensor { ID = Guid.NewGuid(), NameNew = "My sensor", Sensitivity = 20f, PreferredMountingDirection = MountingDirection.Vertical, Impedance = 1875 };
            var saved = new XMLDatabase();
            saved.ComponentsList.Add(userSensor);
            saved.ComponentsList.Add(new VoltageInputComponent { ID = Guid.NewGuid(), NameNew = "My input", CoarseVoltageRange = CoarseVoltageRangeEnum._minus15To15Volt });

            XMLDatabase loaded;
            try
            {
                // Saved and read back under the same key; the finally block deletes the file even
                // when saving or reading throws, so no test data stays in the global folder.
                settings.SaveGlobalSettings(key, saved);
                loaded = settings.GetGlobalSettings<XMLDatabase>(key);
            }
            finally
            {
                File.Delete(new AppFolder().GetPluginGlobalDataFolder("settings") + @"\" + key); // joined as the settings manager joins it
            }

            // The list comes back in the order it was added: sensor first, voltage input second.
            Assert.AreEqual(2, loaded.ComponentsList.Count);
            var sensor = (SeismicSensor)loaded.ComponentsList[0];
            Assert.AreEqual(userSensor, sensor);
            Assert.AreEqual("My sensor", sensor.NameNew);
            Assert.AreEqual(20f, sensor.Sensitivity);
            Assert.AreEqual(MountingDirection.Vertical, sensor.PreferredMountingDirection);
            // A component the user made is marked custom, so the clean-up at start keeps it.
            Assert.IsTrue(loaded.ComponentsList.All(c => c.VersionNo == int.MaxValue && !c.IsReadOnly));
            // An enum member with an odd name also survives the XML round trip.
            Assert.AreEqual(CoarseVoltageRangeEnum._minus15To15Volt, ((VoltageInputComponent)loaded.ComponentsList[1]).CoarseVoltageRange);
        }

        [TestMethod]
        public void BuiltInCatalogue_HoldsEveryDefaultComponent_SoTheStartCheckPasses()
        {
            var catalogue = new InternalComponentsDatabase();
            var components = catalogue.Components.ToList();
            // Counting distinct IDs against all components fails if any two catalogue entries
            // share an ID.
            Assert.AreEqual(components.Count, components.Select(c => c.ID).Distinct().Count());
            // Every eddy current cable in the catalogue must name its parent sensor; the default
            // dynamic cable's parent is checked at the end.
            Assert.IsTrue(components.OfType<EddyCurrentSensor_Cable>().All(c => c.ParentComponent != null));

            var database = new Mock<IDatabase>();
            // The mock answers through reflection, whatever the call's type argument T is. It
            // first filters the catalogue with Enumerable.OfType<T> and then applies the caller's
            // predicate with Enumerable.Where. For example, GetComponent<ChameleonSensor8mm>(p)
            // gives OfType<ChameleonSensor8mm>(components).Where(p).
            database.Setup(d => d.GetComponent(It.IsAny<Func<AnyComponent, bool>>())).Returns(new InvocationFunc(invocation =>
            {
                var type = invocation.Method.GetGenericArguments()[0];
                var ofType = typeof(Enumerable).GetMethod(nameof(Enumerable.OfType)).MakeGenericMethod(type).Invoke(null, new object[] { components });
                // Picks the Where overload whose predicate is Func<T, bool>, whose two generic
                // arguments tell it apart from the indexed Func<T, int, bool> with three.
                var where = typeof(Enumerable).GetMethods().First(m => m.Name == nameof(Enumerable.Where) && m.GetParameters()[1].ParameterType.GetGenericArguments().Length == 2).MakeGenericMethod(type);
                return where.Invoke(null, new[] { ofType, invocation.Arguments[0] });
            }));
            // A GUID counts as obsolete only when it appears in the catalogue's obsolete list.
            database.Setup(d => d.IsObsolete(It.IsAny<Guid>())).Returns<Guid>(id => catalogue.Obsolete.Any(o => o.ObsoleteObject.ObsoleteGuid == id));
            var eventAggregator = new EventAggregator();
            // The database is assigned before the event is published, so the check queries the
            // mock.
            var defaults = new DefaultComponents(eventAggregator) { ComponentDatabase = database.Object };

            // The check DefaultComponents runs after the modules started throws for a missing default.
            eventAggregator.GetEvent<PostModuleInitEvent>().Publish(null);

            Assert.AreEqual("lblTCTypeJ", defaults.DefaultTemperatureSensor.NameId);
            Assert.AreEqual("lblCP103_IPC704_GSI127", defaults.DefaultPiezoElectricPressureSensor.NameId);
            Assert.AreEqual("lblEZ1080", defaults.DefaultEddyCurrentSensorDynamic_Cable.ParentComponent.NameId);
            // Handing the current default back to GetDefaultComponent returns that very instance,
            // not a copy.
            Assert.AreSame(defaults.DefaultEddyCurrentSensorStatic, defaults.GetDefaultComponent<ChameleonSensor8mm>(defaults.DefaultEddyCurrentSensorStatic, "A", 4));
        }

        [TestMethod]
        public void Sensor_WrittenByItsReaderWriter_HasItsValuesAtTheirPathsAndReadsBack()
        {
            // The reader/writers as DatabaseImpl imports them.
            var readerWriters = AppContainer.Create().ResolveMany(typeof(IComponentReaderWritter)).Cast<IComponentReaderWritter>().ToList();
            // VersionNo 87 and IsReadOnly true are set so the test can see whether they survive
            // writing and reading.
            var sensor = new SeismicSensor
            {
                ID = Guid.NewGuid(), NameNew = "PR 9268/20", VersionNo = 87, IsReadOnly = true, Sensitivity = 28.5f,
                PreferredMountingDirection = MountingDirection.Angle45Dec, MountingAngleMin = 0f, MountingAngleMax = 60f, CurrentOffset = 3.6f, Impedance = 1875f
            };
            var bson = new BsonDocument();

            // The first reader/writer that claims the sensor writes it under the prefix
            // "Ch1.Sensor", so each value lands at a dotted path below it.
            readerWriters.First(rw => rw.CanWrite(sensor)).Write(bson, "Ch1.Sensor", sensor);

            Assert.AreEqual("SeismicSensor", bson.GetElementValue<string>("Ch1.Sensor.ComponentTypeName"));
            Assert.AreEqual(sensor.ID.ToString(), bson.GetElementValue<string>("Ch1.Sensor.ID"));
            Assert.AreEqual("PR 9268/20", bson.GetElementValue<string>("Ch1.Sensor.Name"));
            Assert.AreEqual(87, bson.GetElementValue<int>("Ch1.Sensor.VersionNo"));
            Assert.AreEqual(28.5f, bson.GetElementValue<float>("Ch1.Sensor.Sensitivity"));
            // The direction is stored as the text "Angle45", while the enum member is Angle45Dec;
            // the read-back below expects the member again.
            Assert.AreEqual("Angle45", bson.GetElementValue<string>("Ch1.Sensor.PreferredMountingDirection"));
            Assert.AreEqual(60f, bson.GetElementValue<float>("Ch1.Sensor.MountingAngleMax"));
            Assert.AreEqual(1875f, bson.GetElementValue<float>("Ch1.Sensor.Impedance"));

            // Single throws unless exactly one reader/writer claims the written document.
            var read = (SeismicSensor)readerWriters.Single(rw => rw.CanRead(bson, "Ch1.Sensor")).Read(bson, "Ch1.Sensor");
            Assert.AreEqual(sensor, read);
            Assert.AreEqual(MountingDirection.Angle45Dec, read.PreferredMountingDirection);
            Assert.AreEqual(3.6f, read.CurrentOffset);
            Assert.IsTrue(read.IsReadOnly);
        }

        [TestMethod]
        public void MagneticPickup_WrittenByItsReaderWriter_KeepsItsSensitivity()
        {
            var readerWriters = AppContainer.Create().ResolveMany(typeof(IComponentReaderWritter)).Cast<IComponentReaderWritter>().ToList();
            // CurrentBoost is true here so that a boolean flag is checked through the round trip
            // as well.
            var pickup = new MagneticPickupSensor { ID = Guid.NewGuid(), NameNew = "MPU", Sensitivity = 12.5f, Impedance = 950f, CurrentBoost = true };
            var bson = new BsonDocument();

            readerWriters.First(rw => rw.CanWrite(pickup)).Write(bson, "Ch1.Sensor", pickup);
            // The same as for the seismic sensor: exactly one reader/writer must claim what was
            // written.
            var read = (MagneticPickupSensor)readerWriters.Single(rw => rw.CanRead(bson, "Ch1.Sensor")).Read(bson, "Ch1.Sensor");

            Assert.AreEqual(12.5f, read.Sensitivity);
            Assert.AreEqual(950f, read.Impedance);
            Assert.IsTrue(read.CurrentBoost);
        }

        [TestMethod]
        public void NumericEditor_RejectsValueOutOfRangeAndNoNumber()
        {
            var model = new Limits();
            // The editor is bound to the Current property by reflection and works on the Limits
            // instance set as Model.
            var editor = new NumericValueGetterSetter(typeof(Limits).GetProperty(nameof(Limits.Current)), null, new EventAggregator()) { Model = model };
            var results = new ObservableCollection<CheckResult>();

            // "10" is above the maximum of 8, yet it is still written to the model; validation
            // then adds one result naming Current and clears ValueIsValid.
            editor.Value = "10";
            editor.Validate(results);
            Assert.AreEqual(10f, model.Current);
            Assert.AreEqual(nameof(Limits.Current), results.Single().PropertyInfos.Single().Name);
            Assert.IsFalse(editor.ValueIsValid);

            // The lower bound comes from the model ("!Lower").
            results.Clear();
            editor.Value = "0.01";
            editor.Validate(results);
            Assert.AreEqual(1, results.Count);

            results.Clear();
            // 7.5 lies between 0.05 and 8, so validation adds nothing.
            editor.Value = "7.5";
            editor.Validate(results);
            Assert.AreEqual(0, results.Count);
            Assert.IsTrue(editor.ValueIsValid);

            // Text that is no number (or has more than the 3 decimal places) leaves the model as it was.
            editor.Value = "7.12345";
            // The results were left empty after 7.5, so the single result is this rejection.
            editor.Validate(results);
            // The model keeps its last valid number while the editor keeps showing the rejected
            // text.
            Assert.AreEqual(7.5f, model.Current);
            Assert.AreEqual("7.12345", editor.Value);
            Assert.AreEqual(1, results.Count);
        }

        [TestMethod]
        public void StringEditor_ChecksPatternAndByteLength()
        {
            var model = new Limits();
            var editor = new StringValueGetterSetter(typeof(Limits).GetProperty(nameof(Limits.Name)), null, new EventAggregator()) { Model = model };
            var results = new ObservableCollection<CheckResult>();

            // The results are not cleared between the three texts, so they add up to two; the last
            // text, "abcde", is valid and is the one the model keeps.
            foreach (var text in new[] { "", "abcdef", "abcde" })
            {
                editor.Value = text;
                editor.Validate(results);
            }

            Assert.AreEqual("abcde", model.Name);
            Assert.AreEqual(2, results.Count);
            Assert.IsTrue(editor.ValueIsValid);
        }
    }
}
