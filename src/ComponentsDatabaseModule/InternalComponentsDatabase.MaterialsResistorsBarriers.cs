/*
 * Fills the shared _components collection of the partial InternalComponentsDatabase with fixed
 * catalogue entries of three kinds: materials, load resistors and ExProtectionComponent barrier
 * entries. Each Init method only appends to _components in source order and never clears, checks
 * or deduplicates, so running one of them twice adds its entries a second time. Every entry is
 * marked IsReadOnly, carries VersionNo 87 and gets a hard-coded GUID as its ID, so an entry keeps
 * the same ID from one run to the next.
 */
using System;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule
{
  public partial class InternalComponentsDatabase : IComponentSet
  {
    /// <summary>
    /// Appends twelve MaterialComponent entries. Each has a NameId and an NameId_Us key, a display
    /// Name, a MaterialNumber, and a Gain, Offset and Sensitivity. In every entry here, Gain and
    /// Sensitivity hold the same value and Offset is 0, so a new entry that follows the pattern
    /// should keep those two values equal and leave Offset at 0f.
    /// </summary>
    private void InitMaterials()
    {
      // Gain and Sensitivity of 1.022 are the highest among the steel entries. Only the tungsten
      // carbide entry at 1.2 is higher, and 42CrMo4 is the one entry at exactly 1.0.
      _components.Add(new MaterialComponent
      {
        IsReadOnly = true, 
        VersionNo = 87, 
        NameId = "lblMaterialP235S", 
        NameId_Us = "lblMaterialP235S_US", 
        Name = "P235S", 
        MaterialNumber = "1.0112", 
        Gain = 1.022f,
        Offset = 0f,
        Sensitivity = 1.022f,
        ID = System.Guid.Parse("D22B3064-CF78-468E-93EC-5EB4722BE1B1")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterial42CrMo4",
        NameId_Us = "lblMaterial42CrMo4_US",
        Name = "42CrMo4",
        MaterialNumber = "1.7225",
        Gain = 1.0f,
        Offset = 0f,
        Sensitivity = 1.0f,
        ID = System.Guid.Parse("CBFC33CA-F74D-4305-89D8-CEC5A62DA519")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialC35",
        NameId_Us = "lblMaterialC35_US",
        Name = "C 35",
        MaterialNumber = "1.0501",
        Gain = 0.991f,
        Offset = 0f,
        Sensitivity = 0.991f,
        ID = System.Guid.Parse("7E531E75-12B4-4AF8-A05E-FE2706DCB600")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterial34CrNiMo6",
        NameId_Us = "lblMaterial34CrNiMo6_US",
        Name = "34CrNiMo6",
        MaterialNumber = "1.6582",
        Gain = 0.979f,
        Offset = 0f,
        Sensitivity = 0.979f,
        ID = System.Guid.Parse("63956721-4820-4A86-986C-4FE90160104B")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterial26NiCrMoV14",
        NameId_Us = "lblMaterial26NiCrMoV14_US",
        Name = "26NiCrMoV14",
        MaterialNumber = "1.6957",
        Gain = 0.959f,
        Offset = 0f,
        Sensitivity = 0.959f,
        ID = System.Guid.Parse("52872BEE-EEBE-41DC-9150-F50ED984E7F6")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialSt37",
        NameId_Us = "lblMaterialSt37_US",
        Name = "St 37",
        MaterialNumber = "1.0037",
        Gain = 0.958f,
        Offset = 0f,
        Sensitivity = 0.958f,
        ID = System.Guid.Parse("DF11EE4E-0F12-4569-9313-FBDFC5B58008")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialX35CrMo17",
        NameId_Us = "lblMaterialX35CrMo17_US",
        Name = "X35CrMo17",
        MaterialNumber = "1.4122",
        Gain = 0.919f,
        Offset = 0f,
        Sensitivity = 0.919f,
        ID = System.Guid.Parse("2D5DF671-A13E-4633-8620-70F2C1FECC39")
      });

      // MaterialNumber is an empty string here and in two other entries that have no number. Any
      // code that reads MaterialNumber must accept an empty value.
      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialCK1500590",
        NameId_Us = "lblMaterialCK1500590_US",
        Name = "CK1500590",
        MaterialNumber = "",
        Gain = 0.923f,
        Offset = 0f,
        Sensitivity = 0.923f,
        ID = System.Guid.Parse("D7A2191D-21A8-436E-94ED-6C5140E67586")
      });

      // The display Name contains spaces, while the NameId keys use underscores in their place.
      // The Name and NameId forms need not match.
      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialASTM_A276_Typ_410",
        NameId_Us = "lblMaterialASTM_A276_Typ_410_US",
        Name = "ASTM A276 Type 410",
        MaterialNumber = "",
        Gain = 0.918f,
        Offset = 0f,
        Sensitivity = 0.918f,
        ID = System.Guid.Parse("B29A2814-993D-4F60-AE14-9AA48BB034C3")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterial30CrNiMo8",
        NameId_Us = "lblMaterial30CrNiMo8_US",
        Name = "30CrNiMo8",
        MaterialNumber = "1.6580",
        Gain = 0.971f,
        Offset = 0f,
        Sensitivity = 0.971f,
        ID = System.Guid.Parse("5C15BB66-B201-4C23-BF3F-479C7F24029B")
      });

      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterial18CrNiMo7_6",
        NameId_Us = "lblMaterial18CrNiMo7_6_US",
        Name = "18CrNiMo7-6",
        MaterialNumber = "1.6587",
        Gain = 0.963f,
        Offset = 0f,
        Sensitivity = 0.963f,
        ID = System.Guid.Parse("5D633171-36CB-4CCD-B52F-CBE7233A357A")
      });

      // This is the last material added and the only one with a factor above 1.022. Its
      // MaterialNumber is also empty.
      _components.Add(new MaterialComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblMaterialTungstenCarbide",
        NameId_Us = "lblMaterialTungstenCarbide_US",
        Name = "Tungsten Carbide",
        MaterialNumber = "",
        Gain = 1.2f,
        Offset = 0f,
        Sensitivity = 1.2f,
        ID = System.Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")
      });
    }

    /// <summary>
    /// Appends two LoadResistor entries with fixed values for R1 and R2. Unlike the materials,
    /// these entries set no NameId_Us.
    /// </summary>
    private void InitLoadResistors()
    {
      // R1 and R2 are both 0 here, and IsLoadResistorOn is set to false explicitly.
      _components.Add(new LoadResistor
      {
        IsReadOnly = true, 
        VersionNo = 87,
        NameId = "lblNo_load_resistor",
        Name = "No load resistor",
        R1 = 0f,
        R2 = 0f,
        IsLoadResistorOn = false,
        ID = System.Guid.Parse("842f15a2-2000-44e3-8f3c-078d07a07f06")
      });

      // R1 and R2 are written as 10.00f * 1000f, which evaluates to 10000f for each.
      // IsLoadResistorOn is not assigned in this initializer, so its value is whatever
      // LoadResistor gives it by default.
      _components.Add(new LoadResistor
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lblLoad_resistor_05",
        Name = "Load resistor 0.5",
        R1 = 10.00f * 1000f,
        R2 = 10.00f * 1000f,
        ID = System.Guid.Parse("3ba98e08-36ee-478a-be64-78667f781c6e")
      });
    }

    /// <summary>
    /// Appends eleven ExProtectionComponent entries. Each holds one Resistor value plus a NameId
    /// and a display Name. There is no NameId_Us key here either.
    /// </summary>
    private void InitBarriers()
    {
      // This entry has Resistor 0 and comes first in the barrier list.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl0_not_installed",
        Name = "0 Ω (not installed)",
        Resistor = 0f,
        ID = System.Guid.Parse("5fcc9b38-3377-4bc9-8012-212b990a8117")
      });

      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl8901_30_280_020_00",
        Name = "Stahl 8901/30-280/020/00",
        Resistor = 1635f,
        ID = System.Guid.Parse("78425ebb-9d57-4fc2-9216-d373b6abab2f")
      });

      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl9001_00_280_020_10",
        Name = "Stahl 9001/00-280/020/10",
        Resistor = 1510f,
        ID = System.Guid.Parse("2867760d-1e5a-4258-960a-8a247ef28e52")
      });

      // Resistor 1510 is the same value as in the previous entry. The two entries differ only in
      // name, NameId and ID, so Resistor does not identify an entry on its own.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl9001_00_280_020_101",
        Name = "Stahl 9001/00-280/020/101",
        Resistor = 1510f,
        ID = System.Guid.Parse("8fa586e9-3b4f-4d02-b437-b7068ad995d5")
      });

      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl8901_32_093_003_00",
        Name = "Stahl 8901/32-093/003/00",
        Resistor = 3656f,
        ID = System.Guid.Parse("48550843-0c8a-442e-8e3e-e9057412d016")
      });

      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl9001_02_093_003_10",
        Name = "Stahl 9001/02-093/003/10",
        Resistor = 3277f,
        ID = System.Guid.Parse("10786a87-9b60-46aa-b603-f896f59da284")
      });

      // This entry repeats the 3277 resistance of the entry before it. The names of the two differ
      // only in their trailing suffix.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl9001_02_093_003_101",
        Name = "Stahl 9001/02-093/003/101",
        Resistor = 3277f,
        ID = System.Guid.Parse("24cd17f3-06f6-4cb3-b9b8-6ba6d16e4ee5")
      });

      // The ID GUIDs appear in lowercase in the earlier entries and in uppercase from here on.
      // System.Guid.Parse accepts both forms, and the resulting Guid values do not depend on case.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true, 
        VersionNo = 87, 
        NameId = "lbl9001_02_280_090_101", 
        Name = "Stahl 9001/02-280/090/101", 
        Resistor = 320f,
        ID = System.Guid.Parse("2653FD95-9A11-477A-A87F-E278B03FAC45")
      });


      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl9001_02_093_030_101",
        Name = "Stahl 9001/02-093/030/101",
        Resistor = 319f,
        ID = System.Guid.Parse("4DFF32D2-E209-4247-A7C9-5C086D34CF87")
      });

      // The last two entries use a different naming pattern, and their NameId keys are shorter
      // than their display Names.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl7778ac",
        Name = "MTL 7778ac",
        Resistor = 600f,
        ID = System.Guid.Parse("0899C8B5-1D53-4BDD-A58D-4D782C5F2959")
      });

      // The display Name ends with a trailing hyphen that does not appear in the NameId.
      _components.Add(new ExProtectionComponent
      {
        IsReadOnly = true,
        VersionNo = 87,
        NameId = "lbl7796",
        Name = "MTL 7796-",
        Resistor = 300f,
        ID = System.Guid.Parse("AA2737AA-6D2D-4CFB-AC89-E9192F813156")
      });
    }



  }
}
