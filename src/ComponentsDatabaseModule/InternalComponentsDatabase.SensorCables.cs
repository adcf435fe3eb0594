/*
 * Builds the sensor-cable entries of the component database. InitSensorCables finds each
 * eddy-current sensor already in _components by NameId and Variant "A", then appends one cable
 * object per numeric value. Each cable gets a fixed Guid ID and a NameId ending in _X that its
 * whole family shares. The method relies on the sensors being added first, because
 * Enumerable.First throws InvalidOperationException when no sensor matches. EZ1320 cables are
 * added only when ParameterParser.FlagEnabled("EZ1320") is true, PR lookups also require
 * ValidForCfgVersion(EZCfgVersions_2_3_4), and the last three entries use the Bently cable type.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonUIInterface.Parameter;
using System.Linq;

namespace ComponentsDatabaseModule
{
    partial class InternalComponentsDatabase
    {
        /// <summary>
        /// Appends cables to _components in the order written: EZ1050, EZ1080, EZ1160, EZ1320 only
        /// when its flag is on, EZ1080Custom001, PR6422 to PR6426, PR6426Custom002, then BN3300XL.
        /// Every referenced sensor must already be in the list. If a lookup finds nothing, First
        /// throws InvalidOperationException, and the cables after that point are not added. Cables
        /// appended before the throw stay in the list.
        /// </summary>
        private void InitSensorCables()
        {
            // Every lookup predicate below captures this local, so all cables bind to variant "A"
            // sensors. Changing this one value retargets the whole method. A variant with no
            // matching sensor makes the first lookup throw.
            string variante = "A";

            // Each Add follows the same pattern. It scans _components for the
            // AbstractEZEddyCurrentSensor with a matching NameId and Variant, casts it with as,
            // and passes it to the cable constructor together with a numeric value and an optional
            // flag. OfType skips null list entries, so First never yields null. A null reaches the
            // constructor only when the as cast fails because the matched sensor is not a
            // ChameleonSensor5mm. The object initializer sets ID and NameId after the constructor
            // returns and before Add receives the object.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                0.5,
                                true)
                                {
                                    // Guid.Parse of a fixed literal gives this entry the same ID
                                    // on every run. A malformed literal would throw
                                    // FormatException partway through building the list. All
                                    // thirteen EZ1050 cables share the NameId on the next line, so
                                    // only the ID and the numeric argument tell them apart.
                                    ID = System.Guid.Parse("468C8337-AFD2-4C7D-AA73-903F57EF47FC"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 1 for the EZ1050 sensor, again with true. Each entry rescans _components from
            // the start. The cables appended so far have NameId values ending in _X, which never
            // equal the bare sensor name, so they cannot satisfy the predicate.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                1,
                                true)
                                {
                                    // A second literal in the same layout. Editing it changes the
                                    // identity this cable has in the list, while the NameId stays
                                    // the same.
                                    ID = System.Guid.Parse("83067FE4-C6DB-469F-84A7-B7C03264F536"),
                                    NameId = "lblEZ1050_X"
                                });
            // The 1.5 shows that the numeric argument takes fractional values. The short EZ1050
            // values 0.5, 1, 1.5, 2 and 3 all pass true as the third argument.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                1.5,
                                true)
                                {
                                    ID = System.Guid.Parse("78F3C0CC-9CF6-422A-BA98-9A5392D6DD1A"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 2. If lblEZ1050 with variant "A" were missing, the first lookup above would
            // already have thrown, so execution only reaches this line once the sensor has been
            // found.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                2,
                                true)
                                {
                                    ID = System.Guid.Parse("D6E23857-EA78-4B0C-8C6C-A6BBE2CE6E3E"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 3 is the last EZ1050 entry that passes true. From 4 upward the third argument
            // is left out.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                3,
                                true)
                                {
                                    ID = System.Guid.Parse("587E3427-669E-461B-8778-F8DEB26A65F3"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 4 uses the two-argument form. Whatever the constructor does when the third
            // argument is omitted applies here and to every later EZ1050 entry.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                4)
                                {
                                    // Guid.Parse accepts this hyphenated upper-case hex layout.
                                    // Lower-case hex would parse to the same value.
                                    ID = System.Guid.Parse("BAA99BC3-667A-4895-8FDD-65549414A1A1"),
                                    NameId = "lblEZ1050_X"
                                });
            // Values 5 through 10 follow in steps of one with the same sensor, cast and NameId.
            // Only the number and the ID literal change from entry to entry.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                5)
                                {
                                    ID = System.Guid.Parse("BDFB31BE-A027-4EB1-B350-0DCD7A007DC8"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 6 is the eighth EZ1050 cable: 0.5, 1, 1.5, 2, 3, 4 and 5 come before it.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                6)
                                {
                                    ID = System.Guid.Parse("52E21CBC-1C03-4E8E-87F9-B39EAE7CCC18"),
                                    NameId = "lblEZ1050_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                7)
                                {
                                    ID = System.Guid.Parse("75E53EEE-2E1C-4E82-B9CB-B080642F6B5E"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 8 is the tenth EZ1050 cable appended.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                8)
                                {
                                    ID = System.Guid.Parse("C3BBAAFF-3A8D-4F72-A203-DB57BA365406"),
                                    NameId = "lblEZ1050_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                9)
                                {
                                    ID = System.Guid.Parse("E7161A6B-912F-45B6-B961-AC5547ADDA23"),
                                    NameId = "lblEZ1050_X"
                                });
            // Value 10 is the twelfth EZ1050 cable. The next entry jumps to 15.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                10)
                                {
                                    ID = System.Guid.Parse("DD158919-1AF0-40E6-A618-BD5B2816D787"),
                                    NameId = "lblEZ1050_X"
                                });
            // The 15 ends the EZ1050 run. The family has thirteen cables in all: 0.5, 1, 1.5, 2,
            // 3, then 4 to 10, then 15.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1050") && (c.Variant == variante)) as ChameleonSensor5mm,
                                15)
                                {
                                    ID = System.Guid.Parse("9760ECA8-72A8-4F44-BE97-D83EE65BD9F4"),
                                    NameId = "lblEZ1050_X"
                                });
            // EZ1080 series. The predicate now matches lblEZ1080 and the cast targets
            // ChameleonSensor8mm instead of ChameleonSensor5mm. If the sensor's runtime type does
            // not fit this cast, null is passed here without any error at this point.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                0.5,
                                true)
                                {
                                    // NameId switches to lblEZ1080_X, which all fourteen EZ1080
                                    // cables share.
                                    ID = System.Guid.Parse("884667E3-AB85-406C-8AE9-79237B6884B4"),
                                    NameId = "lblEZ1080_X"
                                });
            // Value 1 with true. The short EZ1080 values mirror EZ1050: 0.5, 1, 1.5, 2 and 3 all
            // pass true.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("13D85806-36E0-4177-BE08-427B9D3813B8"),
                                    NameId = "lblEZ1080_X"
                                });

            // The 1.5 entry, still with true, is the third EZ1080 cable.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                1.5,
                                true)
                                {
                                    ID = System.Guid.Parse("E2D58842-4FA6-4507-B5FF-8E60AC2FF5E2"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 2, with true.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                2,
                                true)
                                {
                                    ID = System.Guid.Parse("091571B7-5E21-4CA1-8450-C5709B209989"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 3 is the last EZ1080 entry with true.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                3,
                                true)
                                {
                                    ID = System.Guid.Parse("814F1E04-89B1-46BB-8927-0E1869A178C0"),
                                    NameId = "lblEZ1080_X"
                                });

            // From 4 onward the third argument is omitted, as in the EZ1050 series.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                4)
                                {
                                    ID = System.Guid.Parse("B34EB347-F984-4A78-90BE-7E45F35A02DF"),
                                    NameId = "lblEZ1080_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                5)
                                {
                                    ID = System.Guid.Parse("9ADEC92E-991D-4BA6-B9B2-3D5015B8E556"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 6. Entries for 4 to 10 differ only in the number and the ID.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                6)
                                {
                                    ID = System.Guid.Parse("1E58976E-7AEE-4757-8F73-83EB87DABD07"),
                                    NameId = "lblEZ1080_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                7)
                                {
                                    ID = System.Guid.Parse("8BFBA2A7-D28D-47C9-ABA5-8EB4839F340B"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 8, with the same sensor lookup and cast as the surrounding entries.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                8)
                                {
                                    ID = System.Guid.Parse("F184ABD0-3FB3-40AC-8569-B9230BF574F3"),
                                    NameId = "lblEZ1080_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                9)
                                {
                                    ID = System.Guid.Parse("505A1069-40B2-425C-821D-266DF1C4BBA6"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 10. EZ1080 continues past it with 15 and 30.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                10)
                                {
                                    ID = System.Guid.Parse("6A8A32C0-36E5-40D4-822D-30DE40680321"),
                                    NameId = "lblEZ1080_X"
                                });

            // Value 15, the same top value the EZ1050 series ends with.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                15)
                                {
                                    ID = System.Guid.Parse("951FDF2D-4193-40DE-B977-DEA4B798C833"),
                                    NameId = "lblEZ1080_X"
                                });

            // Only the EZ1080 series has a 30. No other family here gets an entry above 15.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080") && (c.Variant == variante)) as ChameleonSensor8mm,
                                30)
                                {
                                    // Fourteenth and last EZ1080 cable. The series is 0.5, 1, 1.5,
                                    // 2, 3, 4 to 10, 15 and 30.
                                    ID = System.Guid.Parse("523DB8EC-B7E8-447E-98E3-F66D7352178B"),
                                    NameId = "lblEZ1080_X"
                                });

            // EZ1160 also casts to ChameleonSensor8mm. Its series has no 0.5, 1.5, 2, 3, 15 or 30.
            // Only value 1 passes true, then 4 to 10 follow without it, eight entries in all.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                1,
                                true)
                                {
                                    // lblEZ1160_X is shared by the eight EZ1160 cables.
                                    ID = System.Guid.Parse("57549653-6B2B-4CD6-A046-411F6268C81E"),
                                    NameId = "lblEZ1160_X"
                                });

            // Value 4 comes straight after 1. EZ1160 has no entries between them.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                4)
                                {
                                    ID = System.Guid.Parse("8E3D90AF-4987-48F4-B8F8-2D8C4805EDE2"),
                                    NameId = "lblEZ1160_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                5)
                                {
                                    ID = System.Guid.Parse("3C785B07-3CBF-4DA1-BD05-46C2994B7EA1"),
                                    NameId = "lblEZ1160_X"
                                });
            // Value 6. The lookup for lblEZ1160 runs again in full for this entry.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                6)
                                {
                                    ID = System.Guid.Parse("493088E1-89D2-4394-980F-324D5ACD9FAB"),
                                    NameId = "lblEZ1160_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                7)
                                {
                                    ID = System.Guid.Parse("D804AFE2-B0A1-4218-8DDF-FF6F91E3E180"),
                                    NameId = "lblEZ1160_X"
                                });
            // Value 8, the sixth EZ1160 cable.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                8)
                                {
                                    ID = System.Guid.Parse("AB5D517C-A3E3-45F7-A677-FA34D95686A5"),
                                    NameId = "lblEZ1160_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                9)
                                {
                                    ID = System.Guid.Parse("7AF95D64-70AF-425B-AC53-16BFE17B4A3A"),
                                    NameId = "lblEZ1160_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1160") && (c.Variant == variante)) as ChameleonSensor8mm,
                                10)
                                {
                                    // Value 10 closes the EZ1160 run. The next group depends on a
                                    // flag.
                                    ID = System.Guid.Parse("8E7597E9-1F21-4204-9A4F-58CA2DA53288"),
                                    NameId = "lblEZ1160_X"
                                });

            // The EZ1320 cables, and the lookup of the lblEZ1320 sensor itself, run only when
            // FlagEnabled("EZ1320") returns true. With the flag off, no EZ1320 sensor has to be
            // present, because none of its First calls execute. With the flag on, a missing sensor
            // throws. The flag is read once in this method, so its value at that moment decides
            // whether these entries exist.
            if (ParameterParser.FlagEnabled("EZ1320"))
            {
                // Same shape as EZ1160: value 1 with true, then 4 to 10 without it, eight entries
                // cast to ChameleonSensor8mm.
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    1,
                                    true)
                                    {
                                        // When the flag is off, none of the eight IDs in this
                                        // block appears in _components.
                                        ID = System.Guid.Parse("562E83F1-6CAD-4CCD-A078-DEB41E7F91B6"),
                                        NameId = "lblEZ1320_X"
                                    });
                // Value 4 uses the two-argument form, like the EZ1160 entries.
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    4)
                                    {
                                        ID = System.Guid.Parse("7338433A-BFA3-443B-B340-C3B4804853EE"),
                                        NameId = "lblEZ1320_X"
                                    });
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    5)
                                    {
                                        ID = System.Guid.Parse("8A0FD64E-2AD1-422B-9006-4CBC7306C125"),
                                        NameId = "lblEZ1320_X"
                                    });
                // Value 6, with the same lblEZ1320 lookup as the other entries in this block.
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    6)
                                    {
                                        ID = System.Guid.Parse("69F87250-50B2-421C-BF57-4E266C0B8A63"),
                                        NameId = "lblEZ1320_X"
                                    });
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    7)
                                    {
                                        ID = System.Guid.Parse("5355AC63-BEE7-4B71-ABE6-002F1C0C1E21"),
                                        NameId = "lblEZ1320_X"
                                    });
                // Value 8, the sixth EZ1320 cable.
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    8)
                                    {
                                        ID = System.Guid.Parse("6D9061B4-F3C5-4601-B624-DF3E287CF389"),
                                        NameId = "lblEZ1320_X"
                                    });
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    9)
                                    {
                                        ID = System.Guid.Parse("BA8285EA-EAC7-44DD-8E68-CC02B0922BCB"),
                                        NameId = "lblEZ1320_X"
                                    });
                // Value 10, the last cable inside the flag block.
                _components.Add(new EddyCurrentSensor_Cable(
                                    this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1320") && (c.Variant == variante)) as ChameleonSensor8mm,
                                    10)
                                    {
                                        ID = System.Guid.Parse("1D57C664-C00C-42CE-943C-E548B749360E"),
                                        NameId = "lblEZ1320_X"
                                    });
            }
            // The EZ1080Custom001 sensor is cast to ChameleonSensor8mm like the standard EZ1080,
            // and its cables are added whatever the flag says. With the flag on, this is the 44th
            // cable the method adds; with it off, the 36th. Every later entry therefore moves
            // eight places depending on the flag.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                0.5,
                                true)
                                {
                                    // lblEZ1080Custom001_X is shared by this family's eleven
                                    // cables.
                                    ID = System.Guid.Parse("82F7310C-F7BB-4F30-81E6-44EEBCD85763"),
                                    NameId = "lblEZ1080Custom001_X"
                                });
            // Value 1, with true.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("121EF5B9-4F11-4312-8D06-A3655158B765"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 1.5, with true.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                1.5,
                                true)
                                {
                                    ID = System.Guid.Parse("9F32C417-76C3-4194-8123-D69AC8A4EE49"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 2 is the last entry here with true. Unlike EZ1080, this series has no 3.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                2,
                                true)
                                {
                                    ID = System.Guid.Parse("9C9201F2-D3E4-40AB-A86D-0167D55AE69A"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 4 follows 2 directly. From here on the third argument is omitted.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                4)
                                {
                                    ID = System.Guid.Parse("2F07F468-5CF6-4306-A4F9-BDA3090C659B"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                5)
                                {
                                    ID = System.Guid.Parse("1DA5BDA5-F580-40D2-8F8D-A9061F4388E8"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 6, with the same lookup and cast as the entries around it.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                6)
                                {
                                    ID = System.Guid.Parse("654A2598-F988-43C8-AEE2-4914D6A7FD87"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                7)
                                {
                                    ID = System.Guid.Parse("12BD2129-84CC-4884-B285-879537C63704"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 8. The Custom001 cables keep the 4-to-10 step of one.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                8)
                                {
                                    ID = System.Guid.Parse("11274875-3897-447F-94DC-A4C1EEB89D73"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                9)
                                {
                                    ID = System.Guid.Parse("58DFC2E2-DB93-4BF9-A8D8-DB7263278D2E"),
                                    NameId = "lblEZ1080Custom001_X"
                                });

            // Value 10 closes the Custom001 run, which has no 15 or 30.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblEZ1080Custom001") && (c.Variant == variante)) as ChameleonSensor8mm,
                                10)
                                {
                                    ID = System.Guid.Parse("FDAF6066-CD44-4C66-A8DB-FC543EDF83A9"),
                                    NameId = "lblEZ1080Custom001_X"
                                });
            // For PR sensors the predicate adds ValidForCfgVersion(EZCfgVersions_2_3_4), so a
            // sensor must match name and variant and also pass this check. When several sensors
            // share a NameId and Variant, First takes the earliest one in list order that passes
            // all three tests. A sensor that fails the version check is skipped even if it is
            // listed earlier. The cast target is EddyCurrentSensor, not a Chameleon type.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                1,
                                true)
                                {
                                    // lblPRxx_X is shared by all 41 PR cables, from PR6422 through
                                    // PR6426Custom002. NameId therefore cannot tell cables of
                                    // different PR sensors apart; the sensor object passed in and
                                    // the ID can.
                                    ID = System.Guid.Parse("BBFFAAD1-1A6D-4210-B132-69EFE38BF563"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 4, without the third argument. Each PR sensor gets 1 with true, then 4 to 10
            // without it, eight entries.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                4)
                                {
                                    ID = System.Guid.Parse("DBB90F03-F62B-41F0-8AB5-10109C543976"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("60A3B16F-EFCA-45A8-9141-4B5E1A4EAB30"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 6. The version check is evaluated again for each entry, and for every sensor
            // the scan reaches.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                6)
                                {
                                    ID = System.Guid.Parse("7EA44387-F389-4FE7-AC0D-C4FF699ED2C1"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 7 is the one entry per PR sensor that also sets DeveloperOnly to true. The
            // other PR entries leave that property at whatever value the object has after
            // construction.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                7)
                                {
                                    // DeveloperOnly is assigned in the same initializer as ID and
                                    // NameId, so it is already set when Add receives the cable.
                                    ID = System.Guid.Parse("BDFA741F-A477-4B5F-BE8A-4802CBFCA981"),
                                    NameId = "lblPRxx_X",
                                    DeveloperOnly = true
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                8)
                                {
                                    ID = System.Guid.Parse("0810F0FA-FE8F-495A-A8CC-E8A2AF8B0150"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("233CB632-A1BD-4A88-AE2D-190AB8F3A2C1"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 10 closes PR6422.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6422") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    ID = System.Guid.Parse("D4FF2062-0D51-4511-B735-0B13C4C7B768"),
                                    NameId = "lblPRxx_X"
                                });
            // PR6423 repeats the PR6422 pattern with its own lookup and IDs: 1 with true, 4 to 10
            // without it, and DeveloperOnly on 7.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("9219C10A-D080-4A50-8E6F-3650C354FF69"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 4. Only the name in the predicate differs from the matching PR6422 entry.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                4)
                                {
                                    ID = System.Guid.Parse("69CF4077-8628-45C1-8D31-14E7AC0E41C1"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("3A494D26-08D9-4932-9D35-5CC826396C3D"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                6)
                                {
                                    ID = System.Guid.Parse("136252BE-C73D-4F43-BACC-5F78153C5BD1"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 7 again carries DeveloperOnly.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                7)
                                {
                                    ID = System.Guid.Parse("91E52A79-CFDF-4F5F-9625-7DC1F3F3D713"),
                                    NameId = "lblPRxx_X",
                                    DeveloperOnly = true
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                8)
                                {
                                    ID = System.Guid.Parse("D9E4914D-41F3-4A5A-8F57-293D364EE6B7"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("7E382871-83BD-45BF-B7C6-E97876420904"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 10 closes PR6423.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6423") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    ID = System.Guid.Parse("E5A515FC-D988-48E9-B311-34EC1A08FAC0"),
                                    NameId = "lblPRxx_X"
                                });
            // PR6424 has the same eight-entry pattern, with the sensor found by name, variant and
            // version check.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("CFD565D3-348C-40E8-B011-CAC08B714B77"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                4)
                                {
                                    ID = System.Guid.Parse("EFC8CF14-5FC1-46A3-B73F-52D999DD1ACA"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("E59235B8-6C7C-4434-AC94-DE0951985AC7"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                6)
                                {
                                    ID = System.Guid.Parse("A52EB4C7-6688-433E-81E7-977CB30EA6F2"),
                                    NameId = "lblPRxx_X"
                                });
            // DeveloperOnly on value 7 for PR6424.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                7)
                                {
                                    ID = System.Guid.Parse("571F6EC2-153D-46CC-988D-6C62B97B2DC6"),
                                    NameId = "lblPRxx_X",
                                    DeveloperOnly = true
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                8)
                                {
                                    ID = System.Guid.Parse("107C8F85-2576-4516-82A3-E0DC8FEF9BE0"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("27392755-7C88-4238-92B9-6941182C748A"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 10 closes PR6424.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6424") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    ID = System.Guid.Parse("2C9BA4F9-B565-42E7-AE33-CB5F28FE1DFD"),
                                    NameId = "lblPRxx_X"
                                });
            // PR6425 has the same eight-entry pattern.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("BC526C26-A85D-4DB9-9CDA-9CE64DB9D89C"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                4)
                                {
                                    ID = System.Guid.Parse("33D7A88B-8498-4439-98BC-C4171C30DBE9"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("8190B446-6474-42AD-B124-63E65580C03F"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                6)
                                {
                                    ID = System.Guid.Parse("9DD97FAC-1D03-492D-908F-DE281E861DE8"),
                                    NameId = "lblPRxx_X"
                                });
            // DeveloperOnly on value 7 for PR6425.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                7)
                                {
                                    ID = System.Guid.Parse("DADEA64F-7366-4737-A0A8-78D831DD4023"),
                                    NameId = "lblPRxx_X",
                                    DeveloperOnly = true
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                8)
                                {
                                    ID = System.Guid.Parse("8A60C401-68AE-4129-9E18-0A3FB210D937"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("F82CCD5A-E1BE-4C74-911C-1FA09EEA108B"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 10 closes PR6425.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6425") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    ID = System.Guid.Parse("A0C3F5E1-80E4-4C91-8482-B983350CB76F"),
                                    NameId = "lblPRxx_X"
                                });
            // PR6426 is the last of the standard PR sensors, with the same eight entries.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("7F4DD3E8-D06E-48D0-B051-72BDC8C57A54"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                4)
                                {
                                    ID = System.Guid.Parse("3C120D71-165E-4C1E-A0FA-2A0F99128B23"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("F503F883-41E0-4274-AF68-CE8A3AE88B2F"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                6)
                                {
                                    ID = System.Guid.Parse("D4C302C0-CF14-4FE7-9A0F-73FD63788DC9"),
                                    NameId = "lblPRxx_X"
                                });
            // DeveloperOnly on value 7 for PR6426.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                7)
                                {
                                    ID = System.Guid.Parse("2F7A2D6B-1667-441F-AB85-4C96EED07697"),
                                    NameId = "lblPRxx_X",
                                    DeveloperOnly = true
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                8)
                                {
                                    ID = System.Guid.Parse("1B857E38-DD21-40BA-9432-08553B66AD3E"),
                                    NameId = "lblPRxx_X"
                                });
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("623F7785-5394-44E4-895E-487A2B11DA7D"),
                                    NameId = "lblPRxx_X"
                                });
            // Value 10 closes PR6426. That makes forty standard PR cables, five sensors with eight
            // entries each.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    ID = System.Guid.Parse("53EF2716-8D16-4967-99E2-9DDA7D69FC72"),
                                    NameId = "lblPRxx_X"
                                });
            // PR6426Custom002 gets a single cable: value 10, no third argument, no DeveloperOnly.
            // It needs its own lookup. If no lblPR6426Custom002 sensor passes the version check,
            // this line throws even though every PR6426 entry above succeeded.
            _components.Add(new EddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblPR6426Custom002") && (c.Variant == variante) && c.ValidForCfgVersion(EZCfgVersions_2_3_4)) as EddyCurrentSensor,
                                10)
                                {
                                    // Shares lblPRxx_X with the forty standard PR cables.
                                    ID = System.Guid.Parse("397F12DD-B88C-4A91-82FA-DA01F9240C88"),
                                    NameId = "lblPRxx_X"
                                });
            // The cable type changes to BentlyEddyCurrentSensor_Cable and the found sensor is cast
            // to BentlyEddyCurrentSensor. Unlike the PR lookups, this one has no config-version
            // condition. There are three entries: 1 with true, then 5 and 9.
            _components.Add(new BentlyEddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblBN3300XL") && (c.Variant == variante)) as BentlyEddyCurrentSensor,
                                1,
                                true)
                                {
                                    ID = System.Guid.Parse("C643BB3F-8836-48A7-BB9B-29D24A33A5F7"),
                                    NameId = "lblBN3300XL_X"
                                });
            // Value 5 follows 1 directly. There are no Bently entries for 2 to 4 or 6 to 8.
            _components.Add(new BentlyEddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblBN3300XL") && (c.Variant == variante)) as BentlyEddyCurrentSensor,
                                5)
                                {
                                    ID = System.Guid.Parse("FB5C7283-78E4-4A14-9F3A-97625B63E6BD"),
                                    NameId = "lblBN3300XL_X"
                                });
            // Value 9 is the last cable the method adds. With the EZ1320 flag on the method
            // appends 98 cables (13, 14, 8, 8, 11, 41 and 3 by family); with it off, 90.
            _components.Add(new BentlyEddyCurrentSensor_Cable(
                                this._components.OfType<AbstractEZEddyCurrentSensor>().First(c => (c.NameId == "lblBN3300XL") && (c.Variant == variante)) as BentlyEddyCurrentSensor,
                                9)
                                {
                                    ID = System.Guid.Parse("497BDB5F-870F-45CE-9796-DEAD2B229FCC"),
                                    NameId = "lblBN3300XL_X"
                                });
        }
    }
}
