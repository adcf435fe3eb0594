using System;
using System.ComponentModel.Composition;
#if TESTSET_IMPL
using CommonAdministrativeUnitTest;
#else
#endif
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;
using CommonDeviceInterfaces;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.Parameter;
using log4net;

namespace ComponentsDatabaseModule
{
    public partial class InternalComponentsDatabase : IComponentSet
    {
        private void InitSensors()
        {
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR6422", 
                Name = "PR 6422",
                Sensitivity = 16.0f, MRangeMin = -0.5f, MRangeMax = 0.5f,
                UnitId = "unit_millivolts_per_micrometer", 
                ID = new Guid("11cd3104-12b7-45b1-b779-19e6c5f83757")
            });
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6423",
                Name = "PR 6423",
                Sensitivity = 8.0f,
                MRangeMin = -1.0f,
                MRangeMax = 1.0f,
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("02894df6-ee8e-4a5d-ba76-b5038c2a0697")
            });
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR6424", 
                Name = "PR 6424", 
                Sensitivity = 4.0f,
                MRangeMin = -2.0f, MRangeMax = 2.0f,
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("142a9b43-6282-47ed-ab06-16279830cf65")
            });
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR6425", 
                Name = "PR 6425", 
                Sensitivity = 4.0f,
                MRangeMin = -2.0f, MRangeMax = 2.0f,
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("3bea008a-efe1-4979-b5dc-4535f31b9c25")
            });
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblPR6426",
                Name = "PR 6426",
                Sensitivity = 2.0f,
                MRangeMin = -4.0f,
                MRangeMax = 4.0f,
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("ec0c3acc-bb96-4641-9001-de8b060b181f")
            });

            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_20", 
                Name = "PR 9268/20",
                Sensitivity = 28.5f, 
                Impedance = 1875,
                CurrentOffset = 3.6f, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 0.0f,
                MountingAngleMax = 60.0f,
                ID = new Guid("f11439fe-7e6a-40fd-a91d-44497fbbb1eb")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_30", 
                Name = "PR 9268/30",
                Sensitivity = 28.5f, 
                Impedance = 1875,
                CurrentOffset = 3.6f, 
                PreferredMountingDirection = MountingDirection.Vertical,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 60.0f,
                MountingAngleMax = 120.0f,
                ID = new Guid("f37cf2d9-730f-4281-bbff-31a19a8a3e92")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_42", 
                Name = "PR 9268/42",
                Sensitivity = 22.0f, 
                Impedance = 2200,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 0.0f,
                MountingAngleMax = 60.0f,
                ID = new Guid("8b12d45e-38f2-43f6-94cb-f0bcab0862ed")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_52", 
                Name = "PR 9268/52",
                Sensitivity = 22.0f, 
                Impedance = 2200,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Vertical,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 60.0f,
                MountingAngleMax = 120.0f,
                ID = new Guid("419ea35d-5c4f-4544-9015-0d6522100a62")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_60", 
                Name = "PR 9268/60",
                Sensitivity = 22.0f, 
                Impedance = 2600,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 0.0f,
                MountingAngleMax = 60.0f,
                ID = new Guid("6af0e99a-9c89-40a0-8c0e-21c77fabb047")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_70", 
                Name = "PR 9268/70",
                Sensitivity = 22.0f, 
                Impedance = 2600,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Vertical,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 60.0f,
                MountingAngleMax = 120.0f,
                ID = new Guid("d5ba0926-8fd1-4664-8592-be4f9d838a1b")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_200", 
                Name = "PR 9268/200",
                Sensitivity = 28.5f, 
                Impedance = 1875,
                CurrentOffset = 3.6f, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 0.0f,
                MountingAngleMax = 60.0f,
                ID = new Guid("71c4ee24-3502-4c4f-baf8-2c0ffd89390d")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_300", 
                Name = "PR 9268/300",
                Sensitivity = 28.5f, 
                Impedance = 1875,
                CurrentOffset = 3.6f, 
                PreferredMountingDirection = MountingDirection.Vertical,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 60.0f,
                MountingAngleMax = 120.0f,
                ID = new Guid("7f3d1a6e-1d38-4b5f-ae24-1b986b572a08")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_600", 
                Name = "PR 9268/600",
                Sensitivity = 22.0f, 
                Impedance = 3242,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 0.0f,
                MountingAngleMax = 60.0f,
                ID = new Guid("ea87935d-e2eb-4b12-9bf0-f31eb490b1c6")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_700", 
                Name = "PR 9268/700",
                Sensitivity = 22.0f, 
                Impedance = 3242,
                CurrentOffset = 2.0f, 
                PreferredMountingDirection = MountingDirection.Vertical,
                UnitId = "unit_mV_per_mm_per_second",
                MountingAngleMin = 60.0f,
                MountingAngleMax = 120.0f,
                ID = new Guid("fef2db0c-79a6-4e73-8a22-17be24243886")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_617", 
                Name = "PR 9268/617",
                Sensitivity = 22.0f, 
                Impedance = 3242,
                CurrentOffset = 0,
                PreferredMountingDirection = MountingDirection.Omnidirectional,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("ec99db26-c22d-467f-a87a-15f7c3cb0f94")
            });
            _components.Add(new SeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9268_01x", 
                Name = "PR 9268/01x",
                Sensitivity = 17.5f, 
                Impedance = 1723,
                CurrentOffset = 0,
                PreferredMountingDirection = MountingDirection.Omnidirectional,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("be50a92e-707f-450a-a064-7c55dce3da88")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_01", 
                Name = "PR 9350/01", 
                Sensitivity = 120, 
                MRangeMin = -12, MRangeMax = 12,
                UnitId = "unit_mV_per_V",
                ID = new Guid("93AD0098-5D2F-498E-B982-F5FFA62786AB")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_02", 
                Name = "PR 9350/02", 
                Sensitivity = 230,
                MRangeMin = -25, MRangeMax = 25,
                UnitId = "unit_mV_per_V",
                ID = new Guid("6CC18E12-F4F7-4B12-9141-EA7271D09A43")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_04", 
                Name = "PR 9350/04", 
                Sensitivity = 230,
                MRangeMin = -50, MRangeMax = 50,
                UnitId = "unit_mV_per_V",
                ID = new Guid("96890D49-B0CD-498E-B48E-921D3B96E92F")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_06", 
                Name = "PR 9350/06", 
                Sensitivity = 260,
                MRangeMin = -75,
                MRangeMax = 75,
                UnitId = "unit_mV_per_V",
                ID = new Guid("8B65AA84-3CAC-4F1E-96EA-666D0C497C4A")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_08", 
                Name = "PR 9350/08", 
                Sensitivity = 275,
                MRangeMin = -100, MRangeMax = 100,
                UnitId = "unit_mV_per_V",
                ID = new Guid("B510FBDD-8C96-4E35-8453-6FF014C8A3B8")
            });
            _components.Add(new InductiveSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9350_12", 
                Name = "PR 9350/12", 
                Sensitivity = 305,
                MRangeMin = -150, MRangeMax = 150,
                UnitId = "unit_mV_per_V",
                ID = new Guid("2AF3A79C-0C3A-48B4-9582-505B07C37B64")
            });

            _components.Add(new LVDTSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9314_41", 
                Name = "PR 9314/41",
                Sensitivity = 80,
                MRangeMin = -20f,
                MRangeMax = 20f,
                UnitId = "unit_mV_per_V",
                ID = Guid.Parse("3a4d9da0-b926-4e37-a981-8c05a2584eec")
            });

            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblWilcoxon_793V", 
                Name = "Wilcoxon 793V",
                Sensitivity = 3.937f, 
                Impedance = 200.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_mm_per_second", 
                MRange = 2500.0f, 
                Integration = true,
                ID = new Guid("e31c277f-1d05-48f2-a1c4-c52bc808d972")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblWilcoxon_793V_35", 
                Name = "Wilcoxon 793V-35", 
                Sensitivity = 3.937f,
                Impedance = 200.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_mm_per_second", 
                MRange = 2500.0f, 
                Integration = true,
                ID = new Guid("11f5b420-d05e-45ba-9b47-92cd0fb99ecf")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblWilcoxon_784A", 
                Name = "Wilcoxon 784A", 
                Sensitivity = 100,
                Impedance = 100.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g", 
                MRange = 100.0f, 
                Integration = false,
                ID = new Guid("0859bb7e-9f43-43e5-9acd-ad9c9bb58316")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblWilcoxon_793",
                Name = "Wilcoxon 793",
                Sensitivity = 100,
                Impedance = 100.0f,
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g",
                MRange = 160,
                Integration = false,
                ID = new Guid("9dea53fe-7836-4485-b0f4-7b9550e02594")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblWilcoxon_793_35",
                Name = "Wilcoxon 793-35",
                Sensitivity = 100,
                Impedance = 100.0f,
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g",
                MRange = 160,
                Integration = false,
                ID = new Guid("ead4ad87-21fd-4b65-80f0-6305a4db8fe5")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9272_HT", 
                Name = "PR 9272 HT", 
                Sensitivity = 120,
                Impedance = 250.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g", 
                MRange = 35,
                Integration = false,
                ID = new Guid("8c55984e-ea60-4146-9572-1ee2c0cfdd89")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9270_Ex", 
                Name = "PR 9270-Ex", 
                Sensitivity = 100,
                Impedance = 100.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g", 
                MRange = 100,
                Integration = false,
                ID = new Guid("0bb3a956-e59e-438f-a3aa-ceefb627d648")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9270_HT", 
                Name = "PR 9270 HT", 
                Sensitivity = 100,
                Impedance = 10.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g", 
                MRange = 48,
                Integration = false,
                ID = new Guid("30334021-0f22-446c-9067-8a46add46e79")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9270V_Ex", 
                Name = "PR 9270V-Ex",
                Sensitivity = 3.937f, 
                Impedance = 100.0f, 
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_mm_per_second", 
                MRange = 2500, 
                Integration = true,
                ID = new Guid("2753bdc7-346f-4eef-ac72-4b80a34bbf6d")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblA0322LR", 
                Name = "A0322LR",
                Sensitivity = 100,
                Impedance = 150,
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_g",
                MRange = 100,
                Integration = false,
                ID = new Guid("7EEC1C20-EDE7-495F-A71B-2DD248EC1034")
            });
            _components.Add(new PiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblCE134", 
                Name = "CE134",
                Sensitivity = 5,
                Impedance = 0,
                CurrentSupply = 5.0f,
                UnitId = "unit_microampere_per_g",
                MRange = 400,
                Integration = false,
                ID = new Guid("2B2C7728-08EB-47AD-8AE7-BFD9C6D5B222")
            });

            _components.Add(new LowFreqSeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblLF_24_1Hz_hor", 
                Name = "LF-24/1Hz (hor.)", 
                Sensitivity = 15.0f,
                Impedance = 100.0f, 
                CurrentOffset = 4.0f,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("cb3ca899-cb26-4f9a-8274-48314ab66175")
            });
            _components.Add(new LowFreqSeismicSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblLF_24_03Hz_hor",
                Name = "LF-24/0.3Hz (hor.)",
                Sensitivity = 15.0f,
                Impedance = 100.0f,
                CurrentOffset = 50.0f,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("6ceb2894-1460-429d-8076-4668c1b6527e")
            });
            _components.Add(new LowFreqSeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblLF_24_1Hz_vert", 
                Name = "LF-24/1Hz (vert.)", 
                Sensitivity = 15.0f,
                Impedance = 100.0f, 
                CurrentOffset = 4.0f,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("cb4c77b4-0ef6-49e8-81a4-525120e23504")
            });
            _components.Add(new LowFreqSeismicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblLF_24_03Hz_vert", 
                Name = "LF-24/0.3Hz (vert.)", 
                Sensitivity = 15.0f,
                Impedance = 100.0f, 
                CurrentOffset = 50.0f,
                UnitId = "unit_mV_per_mm_per_second",
                ID = new Guid("2f37ff5f-f486-4763-af0a-9e99207f347c")
            });

            _components.Add(new IvpSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblRussian", 
                Name = "\uFEFFИВП-05-0,8/200", 
                Sensitivity = 10f,
                Impedance = 100,
                CurrentOffset = 0,
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("8a4f5728-fa1b-4860-b086-dca11668491b")
            });
            _components.Add(new HallSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR9376", 
                Name = "PR 9376", 
                Sensitivity = 0f,
                DCEuMin = 5.0f, DCEuMax = 18.5f, 
                VoltageSupply = 30.0f,
                ID = new Guid("bceb0b7d-3e93-4d2f-933d-de37291bb4a5")
            });
            _components.Add(new TemperatureSensorOff()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblOff", 
                Name = "Off", 
                MinRange = 0, MaxRange = 0, MinVoltage = 0, MaxVoltage = 0, PGA = 0, SensorType = 0,
                ID = new Guid("419c2bb8-2f89-416f-85c9-11168c7ee1ca")
            });

            _components.Add(new ThermocoupleSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblTCTypeE", 
                Name = "TC Type E", 
                MinRange = -270, MaxRange = 1000, 
                MinVoltage = -9.835f, MaxVoltage = 76.373f, 
                PGA = 4, 
                SensorType = 1, 
                Unit = "mV",
                ID = new Guid("0dc066ab-3df4-47f7-b344-4725d358a139")
            });
            _components.Add(new ThermocoupleSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblTCTypeJ",
                Name = "TC Type J",
                MinRange = -210, MaxRange = 1200, 
                MinVoltage = -8.095f, MaxVoltage = 69.553f,
                PGA = 4,
                SensorType = 2,
                Unit = "mV",
                ID = new Guid("c724e3b9-dc32-48d3-abfc-faa815e269c0")
            });
            _components.Add(new ThermocoupleSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblTCTypeK", 
                Name = "TC Type K",
                MinRange = -270, MaxRange = 1372, 
                MinVoltage = -6.458f, MaxVoltage = 54.886f, 
                PGA = 4, 
                SensorType = 3, 
                Unit = "mV",
                ID = new Guid("5663237b-9909-47e5-8bfc-d8c6553a7395")
            });
            _components.Add(new ThermocoupleSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblTCTypeT", 
                Name = "TC Type T", 
                MinRange = -270,
                MaxRange = 400,
                MinVoltage = -6.258f, MaxVoltage = 20.872f,
                PGA = 5,
                SensorType = 4, 
                Unit = "mV",
                ID = new Guid("75256b31-66db-408f-a6c0-86848005647c")
            });
            _components.Add(new ThermocoupleSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblTCTypeN", 
                Name = "TC Type N",
                MinRange = -270, MaxRange = 1300, 
                MinVoltage = -4.345f, MaxVoltage = 47.513f, 
                PGA = 5, 
                SensorType = 5, 
                Unit = "mV",
                ID = new Guid("1a02ea1d-7ce6-4097-a35f-55e9635af297")
            });

            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPt100_2_SI", 
                NameId_Us = "lblPt100_2_US", 
                Name = "Pt100 (2) -200...850°C", 
                MinRange = -200, MaxRange = 850, 
                MinVoltage = 18.52f, MaxVoltage = 390.48f, 
                PGA = 2, 
                Mode = 2,
                IDAC = 500,
                SensorType = 9, 
                Unit = "mV",
                ID = new Guid("8d26bf95-f5e7-4173-9454-f53c40f14501")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPt100_3_SI", 
                NameId_Us = "lblPt100_3_US", 
                Name = "Pt100 (3) -200...850°C",  
                MinRange = -200, MaxRange = 850, 
                MinVoltage = 18.52f, MaxVoltage = 390.48f,
                PGA = 3,
                Mode = 3,
                IDAC = 250,
                SensorType = 9,
                Unit = "mV",
                ID = new Guid("0f2e1348-bd45-44db-bff9-bb6277e975ce")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPt100_4_SI", 
                NameId_Us = "lblPt100_4_US", 
                Name = "Pt100 (4) -200...850°C", 
                MinRange = -200, MaxRange = 850, 
                MinVoltage = 18.52f, MaxVoltage = 390.48f,
                PGA = 2,
                Mode = 4,
                IDAC = 500,
                SensorType = 9, 
                Unit = "mV",
                ID = new Guid("7298c1fb-cdd9-463d-9667-879a47fe4129")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi100_2_SI", 
                NameId_Us = "lblNi100_2_US", 
                Name = "Ni100 (2) -60...180°C", 
                MinRange = -60, MaxRange = 180, 
                MinVoltage = 69.52f, MaxVoltage = 223.221f,
                PGA = 2,
                Mode = 2,
                IDAC = 500,
                SensorType = 11, 
                Unit = "mV",
                ID = new Guid("bdaa6082-daf4-4aca-95eb-f5c19c1a0acc")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi100_3_SI", 
                NameId_Us = "lblNi100_3_US",
                Name = "Ni100 (3) -60...180°C", 
                MinRange = -60, MaxRange = 180, 
                MinVoltage = 69.52f, MaxVoltage = 223.221f, 
                PGA = 3,
                Mode = 3,
                IDAC = 250,
                SensorType = 11,
                Unit = "mV",
                ID = new Guid("27e92a77-8d3e-45f0-9915-129e8fd44dd8")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi100_4_SI", 
                NameId_Us = "lblNi100_4_US",
                Name = "Ni100 (4) -60...180°C", 
                MinRange = -60, MaxRange = 180, 
                MinVoltage = 69.52f, MaxVoltage = 223.221f,
                PGA = 2,
                Mode = 4,
                IDAC = 500,
                SensorType = 11, 
                Unit = "mV",
                ID = new Guid("6000793c-32c1-41ba-9e68-8653848c01f7")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi120_2_SI", 
                NameId_Us = "lblNi120_2_US", 
                Name = "Ni120 (2) -80...260°C",
                MinRange = -80, MaxRange = 260, 
                MinVoltage = 66.6f, MaxVoltage = 380.31f, 
                PGA = 2,
                Mode = 2,
                IDAC = 500,
                SensorType = 12, 
                Unit = "mV",
                ID = new Guid("c8341496-284b-4b4e-a094-1ea78dd18d01")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi120_3_SI", 
                NameId_Us = "lblNi120_3_US", 
                Name = "Ni120 (3) -80...260°C",
                MinRange = -80, MaxRange = 260, 
                MinVoltage = 66.6f, MaxVoltage = 380.31f, 
                PGA = 3,
                Mode = 3,
                IDAC = 250,
                SensorType = 12,
                Unit = "mV",
                ID = new Guid("c2d912ae-76e2-4f58-9544-4e9a9d34c4de")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblNi120_4_SI", 
                NameId_Us = "lblNi120_4_US", 
                Name = "Ni120 (4) -80...260°C",
                MinRange = -80, MaxRange = 260, 
                MinVoltage = 66.6f, MaxVoltage = 380.31f,
                PGA = 2,
                Mode = 4,
                IDAC = 500,
                SensorType = 12, 
                Unit = "mV",
                ID = new Guid("f55032de-4c9f-4813-8f26-5bdee546614a")
            });
            _components.Add(new RTDSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblCu10_4_SI", 
                NameId_Us = "lblCu10_4_US",
                Name = "Cu10 (4) -200...260°C", 
                MinRange = -200, MaxRange = 260, 
                MinVoltage = 1.058f, MaxVoltage = 19.116f, 
                PGA = 5,
                Mode = 4,
                IDAC = 500,
                SensorType = 13, 
                Unit = "mV",
                ID = new Guid("4543d31a-4a79-45f7-b00d-e51ea0ea7abc")
            });

            _components.Add(new LowFreqElectrodynamicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblLvs_101", 
                Name = "LVS-101", 
                Sensitivity = 100,
                Impedance = 4000, 
                VoltageSupply = -24,
                PreferredMountingDirection = MountingDirection.Vertical,
                ID = new Guid("1A4866FB-D543-46B1-B872-F714E79E7EEA")
            });
            _components.Add(new LowFreqElectrodynamicSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblLvs_201", 
                Name = "LVS-201",
                Sensitivity = 100, 
                Impedance = 4000.0f, 
                VoltageSupply = -24, 
                PreferredMountingDirection = MountingDirection.Horizontal,
                ID = new Guid("F35E35E3-0A3D-4DEE-97DD-4EACA66002E3")
            });

            _components.Add(new VoltageDrivenPiezoElectricSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblGE330400", 
                Name = "GE 330400", 
                Sensitivity = 100, 
                UnitId = "unit_mV_per_g", 
                MRange = 50, 
                Integration = false,
                ID = new Guid("8374659F-426B-4E9E-9884-B4AA13E60C87")
            });
            _components.Add(new VoltageDrivenPiezoElectricSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblGE330425",
                Name = "GE 330425",
                Sensitivity = 25,
                UnitId = "unit_mV_per_g",
                MRange = 75,
                Integration = false,
                ID = new Guid("68B0E526-6F65-4A4E-A7C4-8C00C663E53A")
            });

            _components.Add(new ChameleonSensor5mm("A", EZCfgVersions_1_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblEZ1050", 
                Name = "Chameleon 5mm", 
                Sensitivity = 16f, 
                MRangeMin = -0.5f, MRangeMax = 0.5f, UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("B341081F-193E-4928-A0C3-DFE228ED3B8B")
            });
            _components.Add(new ChameleonSensor8mm("A", EZCfgVersions_1_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblEZ1080", 
                Name = "Chameleon 8mm",
                Sensitivity = 8.0f, 
                MRangeMin = -1.0f,
                MRangeMax = 1.0f, 
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1")
            });
            _components.Add(new ChameleonSensor8mm("A", EZCfgVersions_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblEZ1160", 
                Name = "Chameleon 16mm",
                Sensitivity = 4.0f, 
                MRangeMin = -2.0f,
                MRangeMax = 2.0f, 
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("DBFE24C2-2EDD-4F8E-93DE-27651B68FE29")
            });
            if (ParameterParser.FlagEnabled("EZ1320"))
            {
                _components.Add(new ChameleonSensor8mm("A", EZCfgVersions_4)
                {
                    IsReadOnly = true,
                    VersionNo = 87,
                    NameId = "lblEZ1320", 
                    Name = "Chameleon 32mm",
                    Sensitivity = 2.0f, 
                    MRangeMin = -4.0f,
                    MRangeMax = 4.0f, 
                    UnitId = "unit_millivolts_per_micrometer",
                    ID = new Guid("94B94A3A-7FC6-4FFD-BC84-D87654258C2F")
                });
            }
            _components.Add(new ChameleonSensor8mm("A", EZCfgVersions_1_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblEZ1080Custom001", 
                Name = "EZ 1080 Custom 001",
                Sensitivity = 8.0f, 
                MRangeMin = -1.0f, 
                MRangeMax = 1.0f, 
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("9DAD8375-1BBD-4C62-98A8-575F40EE790F")
            });
            _components.Add(new EddyCurrentSensor("A", EZCfgVersions_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPR6426Custom002", 
                Name = "PR 6426 Custom 002",
                Sensitivity = 2.0f, 
                MRangeMin = -4.0f, 
                MRangeMax = 4.0f, 
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("DBDBD82E-F86B-40B5-B82D-186D5A8880B2")
            });

            _components.Add(new BentlyEddyCurrentSensor("A", EZCfgVersions_1_2_3_4)
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblBN3300XL", 
                Name = "BN 3300 XL 8mm",
                Sensitivity = 7.87f, 
                MRangeMin = -1.0f, 
                MRangeMax = 1.0f, 
                UnitId = "unit_millivolts_per_micrometer",
                ID = new Guid("5CF73053-C1B9-4EFA-8F68-9B123F3338C3")
            });

            _components.Add(new PiezoElectricICPSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblPCB121A45", 
                Name = "121A45", 
                Sensitivity = 0.145f,
                CurrentSupply = 4.0f,
                UnitId = "unit_mV_per_mBar", 
                MRange = 34470f,
                ID = new Guid("B66D3041-13EB-4BC9-B018-72F8BE551932")
            });

            _components.Add(new StaticPressureSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblKistlerBently_165855_x1", 
                Name = "Bently 165855-x1",
                Sensitivity = 13.970589f, 
                MinRange = 0.0f, MaxRange = 680.0f,
                MinVoltage = 0.4f, MaxVoltage = 10.5f,
                VoltageSupply = 30.0f,
                VoltageOffset = 0.5f,
                UnitId = "unit_mV_per_kPa",
                ID = new Guid("6E59FCF0-70A6-4C54-B9C7-EDFB853EF4E7")
            });
            _components.Add(new StaticPressureSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblKistlerBently_165855_x2", 
                Name = "Bently 165855-x2",
                Sensitivity = 5.5882354f, 
                MinRange = 0.0f, MaxRange = 1700.0f,
                MinVoltage = 0.4f, MaxVoltage = 10.5f,
                VoltageSupply = 30.0f,
                VoltageOffset = 0.5f,
                UnitId = "unit_mV_per_kPa",
                ID = new Guid("D3F1F529-3DCD-455D-BC30-6012998DD1D4")
            });
            _components.Add(new StaticPressureSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblKistlerBently_165855_x3", 
                Name = "Bently 165855-x3",
                Sensitivity = 2.7536232f, 
                MinRange = 0.0f, MaxRange = 3450.0f,
                MinVoltage = 0.4f, MaxVoltage = 10.5f,
                VoltageSupply = 30.0f,
                VoltageOffset = 0.5f,
                UnitId = "unit_mV_per_kPa",
                ID = new Guid("F3085B85-0953-4DF3-93E4-EF8EC3040BE8")
            });
            _components.Add(new StaticPressureSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblKistlerBently_165855_x4", 
                Name = "Bently 165855-x4",
                Sensitivity = 1.3768116f, 
                MinRange = 0.0f, MaxRange = 6900.0f,
                MinVoltage = 0.4f, MaxVoltage = 10.5f,
                VoltageSupply = 30.0f,
                VoltageOffset = 0.5f,
                UnitId = "unit_mV_per_kPa",
                ID = new Guid("E855E841-CEC5-43FE-AF38-7C500A83D6CD")
            });

            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblJaquetEX58H35", 
                Name = "EX58H35",
                Impedance = 2950,
                ID = new Guid("43A3EA5D-231E-43B8-8512-A3D568F3DE36")
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblHoneywell3040A",
                Name = "3040A",
                Impedance = 145,
                CurrentBoost = true,
                ID = new Guid("8F71D122-D1C4-4548-966C-AD2F57322444")
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true,
                VersionNo = 87,
                NameId = "lblWoodwardDYNT17100", 
                Name = "DYNT-17100",
                Impedance = 1015, 
                ID = new Guid("D9B7B86B-CD0D-4473-ABBC-2AA188FFBC3C"), 
                DeveloperOnly = true
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblWoodwardDYNT19200", 
                Name = "DYNT-19200",
                Impedance = 3000, 
                ID = new Guid("44609065-144D-42BA-9A36-650BA2E45FC5"), 
                DeveloperOnly = true
            });

            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblAiTec700851010026", 
                Name = "70085-1010-026",
                Impedance = 1500, 
                ID = new Guid("2F037BE8-F258-4555-84A1-8539C81D6232")
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblSECMPU", 
                Name = "SECMPU",
                Impedance = 200, 
                CurrentBoost = true,
                ID = new Guid("ABF8903C-C890-4CFF-A9D5-645B0DAF5960")
            });

            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblHoneywell3030AN", 
                Name = "3030AN",
                Impedance = 1050,
                ID = new Guid("95F3ED42-3FBB-4B55-A7C5-D8F1B19FD95B")
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblV425", 
                Name = "V425",
                Impedance = 1050, 
                ID = new Guid("06CC2413-165A-4557-A1A9-36AF3C927C3F")
            });
            _components.Add(new MagneticPickupSensor()
            {
                IsReadOnly = true, 
                VersionNo = 87, 
                NameId = "lblHoneywell3090A", 
                Name = "3090A",
                Impedance = 235, 
                ID = new Guid("5519B424-3B1C-456A-89F5-C64BD774970B")
            });
        }
    }
}
