/*
 * Holds unit keys as string constants and forwards physical-quantity lookups, by numeric unit id
 * or by unit key, to the Ii18nManager that the service locator resolves. The manager is fetched
 * again on every call, so the class keeps no state but needs the locator to be set up first.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace CommonUIInterface.I18n
{
    /// <summary>
    /// Keys of the units that the profiles name in code (entries of the unit dictionary), and a
    /// static front of the exported <see cref="Ii18nManager"/> for a unit's physical quantity.
    /// </summary>
    public static class Units
    {
        /// <summary>
        /// Each constant is a unit key of the form the string overload of GetPhysicalQuantity
        /// takes.
        /// </summary>
        public const string None = "unit_none";
        public const string Gravity = "unit_gravity";
        public const string MeterPerSecondSquared = "unit_meter_per_second_squared";
        public const string MeterPerSecond = "unit_meter_per_second";
        public const string MillimeterPerSecond = "unit_millimeter_per_second";
        public const string Meter = "unit_meter";
        public const string Millimeter = "unit_millimeter";
        public const string Micrometer = "unit_micrometer";
        public const string Hertz = "unit_hertz";
        public const string RotationsPerMinute = "unit_rotations_per_minute";
        public const string Volt = "unit_volt";
        public const string GravitySquaredPerHertz = "unit_gravity_squared_per_hertz";
        public const string MicrometerSquaredPerHertz = "unit_micrometer_squared_per_hertz";
        public const string MillimeterSquaredPerSecond = "unit_millimeter_squared_per_second";

        private static Ii18nManager I18nManager => ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// The id has the same ushort type as Unit.Id, so a unit's Id can be passed straight in.
        /// </summary>
        public static PhysicalQuantity GetPhysicalQuantity(ushort unitId)
        {
            return I18nManager.GetPhysicalQuantity(unitId);
        }

        public static PhysicalQuantity GetPhysicalQuantity(string unitKey)
        {
            return I18nManager.GetPhysicalQuantity(unitKey);
        }
    }
}
