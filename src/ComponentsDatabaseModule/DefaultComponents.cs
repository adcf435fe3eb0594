/*
 * Resolves a fixed set of default components by their database IDs and validates them once all
 * modules are initialized. Each Default property queries the database assigned through
 * ComponentDatabase for one ID, and returns null while no database is set or the ID is absent. On
 * PostModuleInitEvent the properties are collected into AllDefaultComponents. When a database is
 * present, each entry is then checked for null and for obsolescence, and either one throws.
 * GetDefaultComponent separately looks up an eddy current sensor by name, configuration version
 * and variant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using Prism.Events;

namespace ComponentsDatabaseModule
{
  [Export(typeof(IDefaultComponents))]
  public class DefaultComponents : IDefaultComponents
  {
    private IEventAggregator _ea;
    /// <summary>
    /// Not imported; stays null until the ComponentDatabase setter is called, so every Default
    /// property returns null before then.
    /// </summary>
    IDatabase componentDatabase;

    #region Ctor

    [ImportingConstructor]
    public DefaultComponents(IEventAggregator ea)
    {
      _ea = ea;
      // Validation is deferred to this event, so the database must be assigned through
      // ComponentDatabase before the event fires for the checks to run.
      _ea.GetEvent<PostModuleInitEvent>().Subscribe(OnPostModuleInit);
    }
    #endregion

    private void OnPostModuleInit(object obj)
    {
      InitAllDefaultComponents();

      // When ComponentDatabase is null the loop checks nothing, although every entry is then null.
      foreach (BaseComponent defaultComponent in AllDefaultComponents)
      {
        if (ComponentDatabase != null)
        {
          // A null entry means the database returned no component for that property's ID.
          if( defaultComponent == null)
          {
            throw new Exception($"Default component is null! Change default component!");
          }
          // IsObsolete is asked by ID; the exception message names the ID and Name so the
          // offending default can be found.
          if( ComponentDatabase.IsObsolete(defaultComponent.ID)) { 
            throw new Exception($"Obsolete component detected in latestDefaultComponent! Change default component {defaultComponent.ID}, {defaultComponent.Name}");
          }
        }
      }

    }
    #region eddy current sensor 

    public ChameleonSensor8mm DefaultEddyCurrentSensorDynamic
    {
      get
      {
        // FirstOrDefault returns null when no component of this type has the ID.
        return componentDatabase?.GetComponent<ChameleonSensor8mm>(c => c.ID == Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1")).FirstOrDefault();
      }
    }

    public EddyCurrentSensor_Cable DefaultEddyCurrentSensorDynamic_Cable
    {
      get
      {
        return componentDatabase?.GetComponent<EddyCurrentSensor_Cable>(c => c.ID == Guid.Parse("9ADEC92E-991D-4BA6-B9B2-3D5015B8E556")).FirstOrDefault();
      }
    }

    /// <summary>
    /// Queries the same component ID as DefaultEddyCurrentSensorDynamic.
    /// </summary>
    public ChameleonSensor8mm DefaultEddyCurrentSensorStatic
    {
      get
      {
        return componentDatabase?.GetComponent<ChameleonSensor8mm>(c => c.ID == Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1")).FirstOrDefault();
      }
    }

    public SeismicSensor DefaultSeismicSensor
    {
      get
      {
        return componentDatabase?.GetComponent<SeismicSensor>(c => c.ID == Guid.Parse("ea87935d-e2eb-4b12-9bf0-f31eb490b1c6")).FirstOrDefault();
      }
    }

    public PiezoElectricSensor DefaultPiezoElectricSensor
    {
      get
      {
        return componentDatabase?.GetComponent<PiezoElectricSensor>(c => c.ID == Guid.Parse("9dea53fe-7836-4485-b0f4-7b9550e02594")).FirstOrDefault();
      }
    }

    #endregion

    #region Converter

    /// <summary>
    /// Alias of DefaultEZConverter; both appear in the validation list, so that component is
    /// checked twice.
    /// </summary>
    public EZ1000Converter DefaultConverter => DefaultEZConverter;

    public EZ1000Converter DefaultEZConverter
    {
      get
      {
        return componentDatabase?.GetComponent<EZ1000Converter>(c => c.ID == Guid.Parse("9A42D19E-D2A6-4851-B89E-90379DAB1758")).FirstOrDefault();
      }
    }

    public ICONConverter DefaultICONConverterDynamic
    {
      get
      {
        return componentDatabase?.GetComponent<ICONConverter>(c => c.ID == Guid.Parse("641e0ed8-33f4-4ad6-a392-24b5cabb012d")).FirstOrDefault();
      }
    }

    public ICONConverter DefaultICONConverterStatic
    {
      get
      {
        return componentDatabase?.GetComponent<ICONConverter>(c => c.ID == Guid.Parse("116296bc-75e7-44f6-a17a-74459cec70ed")).FirstOrDefault();
      }
    }

    public KistlerConverter DefaultKistlerConverter
    {
      get
      {
        return componentDatabase?.GetComponent<KistlerConverter>(c => c.ID == Guid.Parse("B2553ECC-A043-4C30-92CC-6C4AFCE957B5")).FirstOrDefault();
      }
    }

    #endregion

    #region Ex Protection

    public ExProtectionComponent DefaultExProtection
    {
      get
      {
        return componentDatabase?.GetComponent<ExProtectionComponent>(c => c.ID == Guid.Parse("5fcc9b38-3377-4bc9-8012-212b990a8117")).FirstOrDefault();
      }
    }
    #endregion

    #region LoadResistor

    public LoadResistor DefaultLoadResistor
    {
      get
      {
        return componentDatabase?.GetComponent<LoadResistor>(c => c.ID == Guid.Parse("842f15a2-2000-44e3-8f3c-078d07a07f06")).FirstOrDefault();
      }
    }
    #endregion

    #region TemperatureSensor

    public TemperatureSensor DefaultTemperatureSensor
    {
      get
      {
        return componentDatabase?.GetComponent<TemperatureSensor>(c => c.ID == Guid.Parse("c724e3b9-dc32-48d3-abfc-faa815e269c0")).FirstOrDefault();
      }
    }
    #endregion

    #region CableComponet

    public CableComponent DefaultExtensionCable
    {
      get
      {
        return componentDatabase?.GetComponent<CableComponent>(c => c.ID == Guid.Parse("ABA50C14-1776-4C14-9BA9-2DD3F60624BB")).FirstOrDefault();
      }
    }
    #endregion

    #region Material

    public MaterialComponent DefaultMaterial
    {
      get
      {
        return componentDatabase?.GetComponent<MaterialComponent>(c => c.ID == Guid.Parse("CBFC33CA-F74D-4305-89D8-CEC5A62DA519")).FirstOrDefault();
      }
    }
    #endregion

    #region PiezoElectricPressureSensor

    public SensorComponent DefaultPiezoElectricPressureSensor
    {
      get
      {
        return componentDatabase?.GetComponent<SensorComponent>(c => c.ID == Guid.Parse("513048BF-B7FA-49BF-A0CC-AB6930EFE82B")).FirstOrDefault();
      }
    }
    #endregion

    #region Statischer Drucksensor

    public StaticPressureSensor DefaultStaticPressureSensor
    {
      get
      {
        return componentDatabase?.GetComponent<StaticPressureSensor>(c => c.ID == Guid.Parse("6E59FCF0-70A6-4C54-B9C7-EDFB853EF4E7")).FirstOrDefault();
      }
    }
    #endregion

    /// <inheritdoc />
    public int Version => 1;

    /// <inheritdoc />
    public IDatabase ComponentDatabase
    {
      get => componentDatabase;
      // Setting this switches every Default property and GetDefaultComponent to the new database,
      // while AllDefaultComponents keeps the entries resolved when the event was handled.
      set { componentDatabase = value; }
    }
    void InitAllDefaultComponents()
    {
      // Evaluates each property once and stores the results, nulls included; the list holds
      // sixteen entries and does not include DefaultKistlerConverter.
      _allDefaultComponents = new List<BaseComponent>()
      {
        DefaultEddyCurrentSensorDynamic,
        DefaultEddyCurrentSensorDynamic_Cable,
        DefaultEddyCurrentSensorStatic,
        DefaultSeismicSensor,
        DefaultPiezoElectricSensor,
        DefaultConverter,
        DefaultEZConverter,
        DefaultICONConverterDynamic,
        DefaultICONConverterStatic,
        DefaultExProtection,
        DefaultLoadResistor,
        DefaultTemperatureSensor,
        DefaultExtensionCable,
        DefaultMaterial,
        DefaultPiezoElectricPressureSensor,
        DefaultStaticPressureSensor,
      };
    }

    List<BaseComponent> _allDefaultComponents;

    /// <summary>
    /// Null until PostModuleInitEvent has been handled.
    /// </summary>
    public IEnumerable<BaseComponent> AllDefaultComponents => _allDefaultComponents;

    public BaseComponent GetDefaultComponent<T>(BaseComponent component, string variant, ushort cfgVersion) where T : AbstractEZEddyCurrentSensor
    {
      // Requires ComponentDatabase to be set, otherwise a NullReferenceException is thrown.
      // Candidates of type T must share the given component's NameId and pass
      // ValidForCfgVersion(cfgVersion). The first candidate whose Variant equals variant is
      // returned, or null if there is none.
      return componentDatabase.GetComponent<T>(c => c.NameId.Equals(component.NameId) && c.ValidForCfgVersion(cfgVersion))
        .FirstOrDefault(c => c.Variant == variant);
    }
  }
}
