using CommonServiceLocator;

namespace CommonUIInterfaces.I18n
{
    /// <summary>
    /// A unit of the unit dictionary as a unit selection shows it: its key, and its name in the
    /// current unit system, with the name of the SI unit added when AddSiUnitToDisplayName is set
    /// (so that units whose names read the same in that system can be told apart).
    /// </summary>
    public class UnitWrapper
    {
        private readonly Ii18nManager _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        public UnitWrapper(Unit unit)
        {
            Unit = unit;
            UnitKey = _i18nManager.GetUnitKey(unit.Id);
        }

        public Unit Unit { get; }

        public string UnitKey { get; }

        public bool AddSiUnitToDisplayName { get; set; }

        public string DisplayName
        {
            get
            {
                string name = _i18nManager.GetUnitName(UnitKey);
                return AddSiUnitToDisplayName ? $"{name} ({Unit.Name})" : name;
            }
        }
    }
}
