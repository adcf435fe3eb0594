/*
 * Fills the class's shared _components collection with a fixed catalogue of fourteen read-only
 * converter definitions of four kinds: ConverterComponent, IconConverter, EZ1000Converter and
 * KistlerConverter. Each entry carries VersionNo 87, a display Name, a NameId and a Guid ID
 * written in the source, so an entry gets the same ID on every run. Each subclass adds its own
 * settings, such as a work mode, a sensitivity factor or a sensitivity with a unit key, on top of
 * the shared voltage limits and supply voltage. Entries are appended in source order, which is the
 * order they take in _components.
 */
using System;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using IconConverter = CommonDeviceInterface.ComponentsDatabase.ICONConverter;

namespace ComponentsDatabaseModule
{
    public partial class InternalComponentsDatabase : CommonDeviceInterface.ComponentsDatabase.UpdateSet.IComponentSet
    {
        #region init


        /// <summary>
        /// This method only appends. It neither clears _components nor checks for existing IDs, so
        /// a second call would add each of the fourteen entries again.
        /// </summary>
        private void InitConverters()
        {
            // The eight CON entries form four pairs (011, 021, 031, 041) that differ only in
            // range, either -2/-18V or -4/-20V, and all share a -23.25 supply. With negative
            // limits the upper limit is the one nearer zero (-2 > -18), so the supply lies beyond
            // the lower limit. Guid.Parse throws FormatException on a malformed literal, which
            // would stop this method partway through.
            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON011_2_18V",
                Name = "CON 011 -2/-18V",
                UpperVoltageLimit = -2,
                LowerVoltageLimit = -18,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("0f0bf47f-9b25-497c-a610-e57c97628cab")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON011_4_20V",
                Name = "CON 011 -4/-20V",
                UpperVoltageLimit = -4,
                LowerVoltageLimit = -20,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("dc3b95ed-9b7c-430c-a5b7-2ecd5d66ce65")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON021_2_18V",
                Name = "CON 021 -2/-18V",
                UpperVoltageLimit = -2,
                LowerVoltageLimit = -18,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("152aba7a-7d61-4fbe-ac14-5104379109bf")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON021_4_20V",
                Name = "CON 021 -4/-20V",
                UpperVoltageLimit = -4,
                LowerVoltageLimit = -20,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("18ec5c30-9c80-468b-92e5-9da3c5191ebc")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON031_2_18V",
                Name = "CON 031 -2/-18V",
                UpperVoltageLimit = -2,
                LowerVoltageLimit = -18,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("1f528269-2189-40b6-9043-41f2ee191d65")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON031_4_20V",
                Name = "CON 031 -4/-20V",
                UpperVoltageLimit = -4,
                LowerVoltageLimit = -20,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("3e8052fa-d09e-4c77-84fc-4be93bc5dbf3")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON041_2_18V",
                Name = "CON 041 -2/-18V",
                UpperVoltageLimit = -2,
                LowerVoltageLimit = -18,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("16de2650-b26a-4591-8908-b8e7b7a6bca8")
            });

            _components.Add(new ConverterComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCON041_4_20V",
                Name = "CON 041 -4/-20V",
                                UpperVoltageLimit = -4,
                LowerVoltageLimit = -20,
                SupplyVoltage = -23.25f,
                ID = Guid.Parse("7c283855-abb3-48f8-8082-421c0936feb2")
            });

            // The GSI entries use a positive range of 2 to 20 with SupplyVoltage 0, unlike the
            // negative CON ranges, and are otherwise identical apart from their names and IDs.
            _components.Add(new ConverterComponent()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblGSI122",
                Name = "GSI122",
                UpperVoltageLimit = 20,
                LowerVoltageLimit = 2,
                SupplyVoltage = 0,
                ID = Guid.Parse("2CCB1C51-47DD-483B-BEA2-C828177687FF")
            });

            _components.Add(new ConverterComponent()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblGSI127",
                Name = "GSI127",
                UpperVoltageLimit = 20,
                LowerVoltageLimit = 2,
                SupplyVoltage = 0,
                ID = Guid.Parse("9D37CB8B-AEAA-4517-9657-369654576E6A")
            });

            // SensitivityFactor 0.1 is the 100 mV/V from the name (100 mV/V = 0.1 V/V), and
            // TransmissionRatio 4 matches its 4V. The limits span 2 to 18 with a positive 24
            // supply.
            _components.Add(new IconConverter
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblA6500_LC_4V_100mV_V",
                Name = "A6500-LC 4V/(100mV/V)",

                LowerVoltageLimit = 2,
                UpperVoltageLimit = 18,
                SupplyVoltage = 24,
                WorkMode = IconConverterMode.DYNAMIC_VOLTAGE,
                SensitivityFactor = 0.1f,
                TransmissionRatio = 4,
                ID = Guid.Parse("641e0ed8-33f4-4ad6-a392-24b5cabb012d")
            });

            // This entry is identical to the previous one except for its name and ID and for
            // WorkMode FIX_VOLTAGE_2_18, whose range matches the 2 and 18 limits set here.
            _components.Add(new IconConverter
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblA6500_LC_2_18V",
                Name = "A6500-LC 2/18V",

                LowerVoltageLimit = 2,
                UpperVoltageLimit = 18,
                SupplyVoltage = 24,
                WorkMode = IconConverterMode.FIX_VOLTAGE_2_18,
                SensitivityFactor = 0.1f,
                TransmissionRatio = 4,
                ID = Guid.Parse("116296bc-75e7-44f6-a17a-74459cec70ed")
            });

            // It uses the same -2/-18 range as the CON -2/-18V entries, but with a -24 supply
            // instead of -23.25 and SensitivityFactor 1.
            _components.Add(new EZ1000Converter
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblSpeedy",
                Name = "EZ 1000",
                UpperVoltageLimit = -2,
                LowerVoltageLimit = -18,
                SupplyVoltage = -24,
                SensitivityFactor = 1,
                ID = Guid.Parse("9A42D19E-D2A6-4851-B89E-90379DAB1758")
            });

            // Unlike the other entries, sensitivity is given as a value plus a unit key, 10 in
            // unit_mV_per_pC, which is 10 mV of output per pC of charge. The range runs from 0 to
            // 10.5 and SupplyVoltage is 0.
            _components.Add(new KistlerConverter
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblKistler5185A",
                Name = "Kistler 5185A x 2 xx x x",
                
                Sensitivity = 10f,
                UnitId = "unit_mV_per_pC",
                UpperVoltageLimit = 10.5f,
                LowerVoltageLimit = 0,
                SupplyVoltage = 0,
                ID = Guid.Parse("B2553ECC-A043-4C30-92CC-6C4AFCE957B5")
            });
        }

        #endregion
    }
}
