/*
 * Fills the shared _components collection with eight built-in, read-only process input
 * definitions. Four are standard analog signal ranges (0–1 V, 0–10 V, 0–20 mA, 4–20 mA) and four
 * are named sensor entries with a sensitivity. Every entry carries VersionNo 87 and an ID parsed
 * from a fixed GUID literal, so each entry gets the same ID on every run.
 */
using System;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;

namespace ComponentsDatabaseModule
{
    public partial class InternalComponentsDatabase : IComponentSet
    {
        #region private  Methods

        /// <summary>
        /// Only appends and never clears or checks for existing IDs, so calling it twice adds every
        /// entry a second time.
        /// </summary>
        private void InitProcessInputs()
        {
            // This is the only entry that sets PGA, here to 1; the other range entries leave it at
            // the type's default.
            _components.Add(new U0_1VoltageProcessInput
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lbl0_1V",
                Name = "0 - 1 V",
                MinRange = 0,
                MaxRange = 1,
                MinVoltage = -0.01667f,
                MaxVoltage = 0.18337f,
                Unit = "V",
                SensorType = TemperatureSensor.TemperatureSensorTypeEnum.Pt100,
                PGA = 1,
                ID = Guid.Parse("c31ce9ee-b95d-4661-9f6a-0b940833193d")

            });

            // The voltage span is about ten times wider than the 0–1 V entry, while MinVoltage
            // stays at the same slightly negative value.
            _components.Add(new U0_10VoltageProcessInput
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lbl0_10V",
                Name = "0 - 10 V",
                MinRange = 0,
                MaxRange = 10,
                MinVoltage = -0.01667f,
                MaxVoltage = 1.68367f,
                Unit = "V",
                SensorType = TemperatureSensor.TemperatureSensorTypeEnum.Pt100,
                ID = Guid.Parse("1078b591-b8f7-4860-8e56-17582e16c5ec")
            });

            // MinVoltage and MaxVoltage here span -0.015 to 1.575, which differs from the voltage
            // entries even though the range also starts at zero.
            _components.Add(new I0_20CurrentProcessInput
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lbl0_20mA",
                Name = "0 - 20 mA",
                MinRange = 0,
                MaxRange = 20,
                MinVoltage = -0.015f,
                MaxVoltage = 1.575f,
                Unit = "mA",
                SensorType = TemperatureSensor.TemperatureSensorTypeEnum.Pt100,
                ID = Guid.Parse("563a3b91-da60-417e-aa5e-68c1977f1942")
            });

            // A live-zero range: MinRange is 4, not 0, and MinVoltage is raised to 0.27.
            // MaxVoltage stays 1.575, the same as the 0–20 mA entry.
            _components.Add(new I4_20CurrentProcessInput
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lbl4_20mA",
                Name = "4 - 20 mA",
                MinRange = 4,
                MaxRange = 20,
                MinVoltage = 0.27f,
                MaxVoltage = 1.575f,
                Unit = "mA",
                SensorType = TemperatureSensor.TemperatureSensorTypeEnum.Pt100,
                ID = Guid.Parse("d4ce450d-7eb8-44df-b1e7-11ca55450e73")
            });

            // These sensor entries use Sensitivity with a UnitId key in place of a plain Unit
            // string, and they set no SensorType.
            _components.Add(new VoltageInputComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblCP103_IPC704_GSI127",
                Name = "CP 103 / IPC 704 / GSI 127",
                Sensitivity = 0.25f,
                MinRange = 0.0f,
                MaxRange = 20000.0f,
                MinVoltage = 5.5f,
                MaxVoltage = 8.5f,
                UnitId = "unit_mV_per_mBar",
                ID = Guid.Parse("513048BF-B7FA-49BF-A0CC-AB6930EFE82B"),
            });

            _components.Add(new VoltageInputComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblKistler6021A_B_lblKistler5181A",
                Name = "Kistler 6021A / Kistler 5181A",
                Sensitivity = 620.0f,
                UnitId = "unit_mV_per_Bar",
                MinRange = 0f,
                MaxRange = 100f,
                MinVoltage = 0.0f,
                MaxVoltage = 10.5f,
                ID = Guid.Parse("9C92A370-26AE-4BEC-97B6-1FABE4C4881A"),
            });

            // Kistler entries set no MinVoltage or MaxVoltage, so those keep whatever defaults
            // KistlerVoltageInputComponent has.
            _components.Add(new KistlerVoltageInputComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblKistler6021A_B",
                Name = "Kistler 6021B",
                Sensitivity = 62.0f,
                UnitId = "unit_pC_per_Bar",
                MinRange = 0.000f,
                MaxRange = 100f
                ,
                ID = Guid.Parse("B183DE98-0390-45CA-908F-AFD30E383F58"),
            });

            // This is the only entry with a negative lower bound: it covers -500 to 500 in
            // pC-per-g units.
            _components.Add(new KistlerVoltageInputComponent
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblKistler8209A",
                Name = "Kistler 8209A",
                Sensitivity = 5.0f,
                UnitId = "unit_pC_per_g",
                MinRange = -500f,
                MaxRange = 500f,
                ID = Guid.Parse("F73CAB88-FA50-4D9A-9615-07E2E4ACC366")

            });
        }
        #endregion
    }
}
