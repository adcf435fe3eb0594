/*
 * Resolves one DAC setting record for a configuration key. If a stored record matches the key
 * exactly, that record is returned. Otherwise the method checks whether cable length, measuring
 * range and material each have enough stored records, and widens the filter flags based on the
 * result. It then collects three supporting values per axis into dacParams. Each of the 17 numeric
 * fields is interpolated over one axis, or over two axes as a 3×3 grid, with the three-point
 * GetInterpolationValue. Missing data raises InterpolationException<BaseDac>, and any other
 * exception is logged and wrapped in one.
 */
using CommonDeviceInterface.ComponentsDatabase;
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.Interpolation;
using System;
using System.Linq;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
    public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
    {
        #region Methods

        /// <summary>
        /// Interpolates the requested DacSet and its according DacCompensation for the given SpeedyKey
        /// Interpolation with UnitCableLength, MRange, Material in that sequence - depending on available
        /// data.
        /// </summary>
        /// <param name="speedyKey"> The speedy key.</param>
        /// <returns>
        /// Interpolated DacSet for speedyKey
        /// </returns>
        private BaseDac InterpolateDacs(ISpeedyCfgDataKey speedyKey)
        {
            // The result object is created before any lookup, so every InterpolationException
            // thrown below can carry it, even while it is only partly filled.
            BaseDac interpolDac = new BaseDac(speedyKey);
            // FilterFlag.None asks MatchesSelection for an exact match on the key. A hit skips all
            // interpolation, and the stored record itself is returned.
            var dac = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(speedyKey, FilterFlag.None));
            if (dac != null) {
                dac.ToString(); // make sure that repository item is loaded!
                return dac;
            }

            // These flag sets are passed to MatchesSelection for the probes and lookups below. The
            // later steps OR more flags into them, so the sets finally used depend on which probes
            // succeed.
            FilterFlag BaseSensorFilter        = FilterFlag.ZeroPoint | FilterFlag.MRange | FilterFlag.Sensor;
            FilterFlag SystemCableLengthFilter = FilterFlag.Sensor;
            FilterFlag MRangeFilter            = FilterFlag.Sensor;
            FilterFlag MaterialFilter          = FilterFlag.MRange | FilterFlag.ZeroPoint;
            FilterFlag CableFallBackFilter     = FilterFlag.MRange;
            FilterFlag MRangeFallBackFilter    = FilterFlag.ZeroPoint;

            // True if at least one record matches the key under the sensor, zero-point and
            // measuring-range flags. Only this flag decides whether the fallback filters receive
            // the extra flags further down.
            bool hasSensorDacCompensation = baseDacSets.SelectMany(x => x).Where(x => x.MatchesSelection(speedyKey, BaseSensorFilter)).Any();
            // Counts the matching records whose cable length equals the key's. The test is "> 2",
            // so at least three are needed: with exactly two such records, hasSystemCableLength is
            // false and the ZeroPoint and MRange flags are added below.
            bool hasSystemCableLength     = baseDacSets.SelectMany(x => x).Where(x => x.MatchesSelection(speedyKey, SystemCableLengthFilter)).Select(b => b.SystemCableLength).Count(m => m == speedyKey.SystemCableLength) > 2;
            if (!hasSystemCableLength) {
                SystemCableLengthFilter |= FilterFlag.ZeroPoint;
                CableFallBackFilter     |= FilterFlag.ZeroPoint;
                MRangeFallBackFilter    |= FilterFlag.MRange;
                MRangeFilter            |= FilterFlag.MRange;
            }

            // MRangeFilter may already contain MRange from the cable step. As with cable length,
            // at least three records with the key's MRange are needed for the test to pass.
            bool hasMrange = baseDacSets.SelectMany(x => x).Where(x => x.MatchesSelection(speedyKey, MRangeFilter)).Select(b => b.MRange).Count(m => m == speedyKey.MRange) > 2;
            if (!hasMrange) {
                MRangeFilter |= FilterFlag.MRange;
                MRangeFallBackFilter |= FilterFlag.MRange;
            }

            // Material needs only one matching record with the key's material, not three like the
            // other two probes.
            bool hasMaterial = baseDacSets.SelectMany(x => x).Where(x => x.MatchesSelection(speedyKey, MaterialFilter)).Select(b => b.MaterialGuid).Any(m => m == speedyKey.Material);

            // Despite the name, this is true only when all three probes failed.
            bool hasAnyData = !hasSystemCableLength && !hasMrange && !hasMaterial;
            // Without sensor-level records, the fallback filters keep whatever the probes set.
            if (hasSensorDacCompensation) {
                // This branch runs when at least one probe succeeded. Adding a flag that is
                // already set changes nothing, so repeating MRange here is harmless.
                if (!hasAnyData) {
                    if (!hasMrange) {
                        CableFallBackFilter |= FilterFlag.ZeroPoint;
                    }
                    if (!hasSystemCableLength) {
                        MRangeFallBackFilter |= FilterFlag.MRange;
                    }
                    if (!hasMaterial) {
                        CableFallBackFilter  |= FilterFlag.Sensor;
                        MRangeFallBackFilter |= FilterFlag.Sensor;
                    }
                 }
                else {
                    // This branch runs when all three probes failed, and both fallback filters
                    // gain Sensor plus one more flag.
                    CableFallBackFilter  |= FilterFlag.Sensor | FilterFlag.ZeroPoint;
                    MRangeFallBackFilter |= FilterFlag.Sensor | FilterFlag.MRange;
                } 
            }

            // The helper returns a count and hands out the candidate cable lengths. A count of
            // zero means no cable-length fallback list, and the branches below throw when they
            // need one.
            var cableLengths = GetDacPreferredCableLengthValues(speedyKey, out var availiableCableLengths, CableFallBackFilter);
            bool hasPreferredList = cableLengths > 0;
            var mrange = GetDacMRangeValues(speedyKey, out var availiableMRanges, MRangeFallBackFilter);
            bool hasMrangeFallBack = mrange > 0;

            // dacParams holds three columns per row: row 0 holds cable lengths and row 1 measuring
            // ranges, both boxed as int, and row 2 holds material Guids. A boxed int must be
            // unboxed as int before it becomes float, hence the (float)(int) casts. A direct
            // (float) unbox would throw InvalidCastException.
            object[,] dacParams = GetDefaultParams(availiableCableLengths, availiableMRanges);
            float unitCableLength = speedyKey.SystemCableLength;
            int mrangeml            = speedyKey.MRange;

            // These lookups run before the try block. If no component matches, the .Sensitivity
            // access throws NullReferenceException, and that exception is not wrapped in an
            // InterpolationException.
            var materialItem = _componentDatabase.GetComponent<MaterialComponent>(m => m.ID == speedyKey.Material).FirstOrDefault();
            // Along the material axis, sensitivity serves as the x coordinate. Sm is the target x,
            // and Sm1 to Sm3 are the sensitivities of the three supporting materials in dacParams
            // row 2.
            float Sm = materialItem.Sensitivity;

            float Sm1 = _componentDatabase.GetComponent<MaterialComponent>(m => m.ID == (Guid)dacParams[2, 0]).FirstOrDefault().Sensitivity;
            float Sm2 = _componentDatabase.GetComponent<MaterialComponent>(m => m.ID == (Guid)dacParams[2, 1]).FirstOrDefault().Sensitivity;
            float Sm3 = _componentDatabase.GetComponent<MaterialComponent>(m => m.ID == (Guid)dacParams[2, 2]).FirstOrDefault().Sensitivity;

            // value selectors in the order Dac1, Dac2, UOutOffset, AN1 ... GN0
            Func<BaseDac, double>[] dacValues = {
                d => d.Dac1, d => d.Dac2, d => d.UOutOffset,
                d => d.AN1,  d => d.AN0,
                d => d.BN1,  d => d.BN0,
                d => d.CN1,  d => d.CN0,
                d => d.DN1,  d => d.DN0,
                d => d.EN1,  d => d.EN0,
                d => d.FN1,  d => d.FN0,
                d => d.GN1,  d => d.GN0
            };

            // The local functions below capture dacParams and the target values. Each takes the
            // three y values of one field at the three supporting points and returns only the
            // interpolated y at the target.
            double InterpolateCableLength(double y1, double y2, double y3)
            {
                return GetInterpolationValue((float)(int)dacParams[0, 0], y1, (float)(int)dacParams[0, 1], y2, (float)(int)dacParams[0, 2], y3, unitCableLength).ValueY;
            }

            // Uses the measuring ranges in dacParams row 1 as x and the key's MRange as the
            // target.
            double InterpolateMRange(double y1, double y2, double y3)
            {
                return GetInterpolationValue((float)(int)dacParams[1, 0], y1, (float)(int)dacParams[1, 1], y2, (float)(int)dacParams[1, 2], y3, mrangeml).ValueY;
            }

            // Uses material sensitivities as x. For example, with Sm1=1, Sm2=2, Sm3=3 and target
            // Sm=2, the call is made at the second point.
            double InterpolateMaterial(double y1, double y2, double y3)
            {
                return GetInterpolationValue(Sm1, y1, Sm2, y2, Sm3, y3, Sm).ValueY;
            }

            // The indices must follow the order of the dacValues selectors: 0 to 2 are Dac1, Dac2
            // and UOutOffset, then N1/N0 pairs from A to G up to index 16. Reordering one list
            // without the other silently swaps fields.
            void SetDacValues(double[] values)
            {
                interpolDac.Dac1       = values[0];
                interpolDac.Dac2       = values[1];
                interpolDac.UOutOffset = values[2];
                interpolDac.AN1        = values[3];
                interpolDac.AN0        = values[4];
                interpolDac.BN1        = values[5];
                interpolDac.BN0        = values[6];
                interpolDac.CN1        = values[7];
                interpolDac.CN0        = values[8];
                interpolDac.DN1        = values[9];
                interpolDac.DN0        = values[10];
                interpolDac.EN1        = values[11];
                interpolDac.EN0        = values[12];
                interpolDac.FN1        = values[13];
                interpolDac.FN0        = values[14];
                interpolDac.GN1        = values[15];
                interpolDac.GN0        = values[16];
            }

            // Only the else-if chain runs inside the try, so the catch blocks below cover lookups
            // and interpolation but not the preparation above.
            try {
                // All three probes failed. This case needs at least one fallback list and uses the
                // name-based GetInterpolationValue overload on dacParams, one call per field.
                if (hasAnyData) {
                    if (!hasPreferredList && !hasMrangeFallBack) {
                        // Every missing-data throw uses the same localized message and marks the
                        // exception IsValid = false and IsDefault = false.
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    interpolDac.Dac1       = GetInterpolationValue("Dac1", speedyKey, dacParams);
                    interpolDac.Dac2       = GetInterpolationValue("Dac2", speedyKey, dacParams);
                    interpolDac.UOutOffset = GetInterpolationValue("UOutOffset", speedyKey, dacParams);
                    interpolDac.AN1        = GetInterpolationValue("AN1", speedyKey, dacParams);
                    interpolDac.AN0        = GetInterpolationValue("AN0", speedyKey, dacParams);
                    interpolDac.BN1        = GetInterpolationValue("BN1", speedyKey, dacParams);
                    interpolDac.BN0        = GetInterpolationValue("BN0", speedyKey, dacParams);
                    interpolDac.CN1        = GetInterpolationValue("CN1", speedyKey, dacParams);
                    interpolDac.CN0        = GetInterpolationValue("CN0", speedyKey, dacParams);
                    interpolDac.DN1        = GetInterpolationValue("DN1", speedyKey, dacParams);
                    interpolDac.DN0        = GetInterpolationValue("DN0", speedyKey, dacParams);
                    interpolDac.EN1        = GetInterpolationValue("EN1", speedyKey, dacParams);
                    interpolDac.EN0        = GetInterpolationValue("EN0", speedyKey, dacParams);
                    interpolDac.FN1        = GetInterpolationValue("FN1", speedyKey, dacParams);
                    interpolDac.FN0        = GetInterpolationValue("FN0", speedyKey, dacParams);
                    interpolDac.GN1        = GetInterpolationValue("GN1", speedyKey, dacParams);
                    interpolDac.GN0        = GetInterpolationValue("GN0", speedyKey, dacParams);
                }
                // cable length interpolation
                else if (!hasSystemCableLength && hasMrange && hasMaterial) {
                    // Only cable length lacks data here, so only the cable-length fallback list is
                    // required.
                    if (!hasPreferredList) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    // Each clone differs from the key only in cable length, set to one of the
                    // three supporting lengths, and is then matched exactly. If a record is
                    // missing, FirstOrDefault returns null, the selector access throws, and the
                    // generic catch logs and wraps the error.
                    ISpeedyCfgDataKey cableKey1 = speedyKey.Clone();
                    cableKey1.SystemCableLength = (float)(int)dacParams[0, 0];
                    ISpeedyCfgDataKey cableKey2 = speedyKey.Clone();
                    cableKey2.SystemCableLength = (float)(int)dacParams[0, 1];
                    ISpeedyCfgDataKey cableKey3 = speedyKey.Clone();
                    cableKey3.SystemCableLength = (float)(int)dacParams[0, 2];
                    var dac1 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(cableKey1, FilterFlag.None));
                    var dac2 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(cableKey2, FilterFlag.None));
                    var dac3 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(cableKey3, FilterFlag.None));

                    // For each of the 17 selectors, the field is read from the three records and
                    // interpolated at the key's cable length, giving one value per field in
                    // SetDacValues order.
                    SetDacValues(dacValues.Select(v => InterpolateCableLength(v(dac1), v(dac2), v(dac3))).ToArray());
                }
                // MRange interpolation
                else if (hasSystemCableLength && !hasMrange && hasMaterial) {
                    // Only the measuring range lacks data, so only the MRange fallback list is
                    // required.
                    if (!hasMrangeFallBack) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    // The clones differ from the key only in MRange, taken from dacParams row 1.
                    ISpeedyCfgDataKey mrangeKey1 = speedyKey.Clone();
                    mrangeKey1.MRange = (int)dacParams[1, 0];
                    ISpeedyCfgDataKey mrangeKey2 = speedyKey.Clone();
                    mrangeKey2.MRange = (int)dacParams[1, 1];
                    ISpeedyCfgDataKey mrangeKey3 = speedyKey.Clone();
                    mrangeKey3.MRange = (int)dacParams[1, 2];
                    var dac1 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(mrangeKey1, FilterFlag.None));
                    var dac2 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(mrangeKey2, FilterFlag.None));
                    var dac3 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(mrangeKey3, FilterFlag.None));

                    SetDacValues(dacValues.Select(v => InterpolateMRange(v(dac1), v(dac2), v(dac3))).ToArray());
                }
                // material interpolation
                else if (hasSystemCableLength && hasMrange && !hasMaterial) {
                    // Material lookups below relax matching where a fallback list is missing:
                    // MRange is added when there is no cable list, and ZeroPoint when there is no
                    // MRange list.
                    if (!hasPreferredList && !hasMrangeFallBack) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    FilterFlag flags = FilterFlag.None;
                    if (!hasPreferredList) {
                        flags |= FilterFlag.MRange;
                    }
                    if (!hasMrangeFallBack) {
                        flags |= FilterFlag.ZeroPoint;
                    }
                    // The clones differ only in material, taken from dacParams row 2, and use the
                    // relaxed flags instead of an exact match.
                    ISpeedyCfgDataKey materialKey1 = speedyKey.Clone();
                    materialKey1.Material = (Guid)dacParams[2, 0];
                    ISpeedyCfgDataKey materialKey2 = speedyKey.Clone();
                    materialKey2.Material = (Guid)dacParams[2, 1];
                    ISpeedyCfgDataKey materialKey3 = speedyKey.Clone();
                    materialKey3.Material = (Guid)dacParams[2, 2];
                    var dac1 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(materialKey1, flags));
                    var dac2 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(materialKey2, flags));
                    var dac3 = baseDacSets.SelectMany(x => x).FirstOrDefault(x => x.MatchesSelection(materialKey3, flags));

                    // The values come from other materials, so the target material's name id and
                    // number are copied onto the result. Only this branch sets these two
                    // properties.
                    double[] values = dacValues.Select(v => InterpolateMaterial(v(dac1), v(dac2), v(dac3))).ToArray();
                    interpolDac.MaterialNameId = materialItem.NameId;
                    interpolDac.MaterialNr     = materialItem.MaterialNumber;
                    SetDacValues(values);
                }
                // cable length and MRange interpolation
                else if (!hasSystemCableLength && !hasMrange && hasMaterial) {
                    // Both cable length and MRange lack data, so a 3×3 grid is built at the key's
                    // material. Records 1–3 share the first MRange, 4–6 the second and 7–9 the
                    // third, and within each group the cable length runs through the three
                    // supporting lengths.
                    if (!hasPreferredList && !hasMrangeFallBack) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    var dac1BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], (int)dacParams[1, 0], speedyKey.Material, speedyKey);
                    var dac2BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], (int)dacParams[1, 0], speedyKey.Material, speedyKey);
                    var dac3BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], (int)dacParams[1, 0], speedyKey.Material, speedyKey);
                    var dac4BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], (int)dacParams[1, 1], speedyKey.Material, speedyKey);
                    var dac5BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], (int)dacParams[1, 1], speedyKey.Material, speedyKey);
                    var dac6BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], (int)dacParams[1, 1], speedyKey.Material, speedyKey);
                    var dac7BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], (int)dacParams[1, 2], speedyKey.Material, speedyKey);
                    var dac8BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], (int)dacParams[1, 2], speedyKey.Material, speedyKey);
                    var dac9BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], (int)dacParams[1, 2], speedyKey.Material, speedyKey);

                    // Each group of three is interpolated along cable length at the key's cable
                    // length. The three results are then interpolated along MRange, so the inner
                    // axis is cable length and the outer axis is MRange.
                    SetDacValues(dacValues.Select(v => InterpolateMRange(
                        InterpolateCableLength(v(dac1BaseInterpolation), v(dac2BaseInterpolation), v(dac3BaseInterpolation)),
                        InterpolateCableLength(v(dac4BaseInterpolation), v(dac5BaseInterpolation), v(dac6BaseInterpolation)),
                        InterpolateCableLength(v(dac7BaseInterpolation), v(dac8BaseInterpolation), v(dac9BaseInterpolation)))).ToArray());
                }
                // cable length and material interpolation
                else if (!hasSystemCableLength && hasMrange && !hasMaterial) {
                    // Cable length and material lack data, but only the cable-length list is
                    // checked, because MRange stays at the key's value.
                    if (!hasPreferredList) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    // The grid rows vary by material (dacParams row 2), and the three records in
                    // each row vary by cable length.
                    var dac1BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], speedyKey.MRange, (Guid)dacParams[2, 0], speedyKey);
                    var dac2BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], speedyKey.MRange, (Guid)dacParams[2, 0], speedyKey);
                    var dac3BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], speedyKey.MRange, (Guid)dacParams[2, 0], speedyKey);
                    var dac4BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], speedyKey.MRange, (Guid)dacParams[2, 1], speedyKey);
                    var dac5BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], speedyKey.MRange, (Guid)dacParams[2, 1], speedyKey);
                    var dac6BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], speedyKey.MRange, (Guid)dacParams[2, 1], speedyKey);
                    var dac7BaseInterpolation   = GetBaseDac((int)dacParams[0, 0], speedyKey.MRange, (Guid)dacParams[2, 2], speedyKey);
                    var dac8BaseInterpolation   = GetBaseDac((int)dacParams[0, 1], speedyKey.MRange, (Guid)dacParams[2, 2], speedyKey);
                    var dac9BaseInterpolation   = GetBaseDac((int)dacParams[0, 2], speedyKey.MRange, (Guid)dacParams[2, 2], speedyKey);

                    // Cable length is interpolated within each material row first, and the three
                    // row results are then interpolated by material sensitivity.
                    SetDacValues(dacValues.Select(v => InterpolateMaterial(
                        InterpolateCableLength(v(dac1BaseInterpolation), v(dac2BaseInterpolation), v(dac3BaseInterpolation)),
                        InterpolateCableLength(v(dac4BaseInterpolation), v(dac5BaseInterpolation), v(dac6BaseInterpolation)),
                        InterpolateCableLength(v(dac7BaseInterpolation), v(dac8BaseInterpolation), v(dac9BaseInterpolation)))).ToArray());
                }
                // MRange and material interpolation
                else if (hasSystemCableLength && !hasMrange && !hasMaterial) {
                    // MRange and material lack data, and only the MRange list is required, because
                    // cable length stays fixed.
                    if (!hasMrangeFallBack) {
                        string message = string.Format(Strings["msgErrorMissingDataForInterpolating_X"] as string, Strings["lblDacSettings"]);
                        throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                    }
                    // The key's cable length is cast to int for GetBaseDac, so a fractional length
                    // is truncated; for example, 2.7 becomes 2.
                    var dac1BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 0], (Guid)dacParams[2, 0], speedyKey);
                    var dac2BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 1], (Guid)dacParams[2, 0], speedyKey);
                    var dac3BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 2], (Guid)dacParams[2, 0], speedyKey);
                    var dac4BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 0], (Guid)dacParams[2, 1], speedyKey);
                    var dac5BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 1], (Guid)dacParams[2, 1], speedyKey);
                    var dac6BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 2], (Guid)dacParams[2, 1], speedyKey);
                    var dac7BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 0], (Guid)dacParams[2, 2], speedyKey);
                    var dac8BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 1], (Guid)dacParams[2, 2], speedyKey);
                    var dac9BaseInterpolation   = GetBaseDac((int)unitCableLength, (int)dacParams[1, 2], (Guid)dacParams[2, 2], speedyKey);

                    // MRange is interpolated within each material row first, and the row results
                    // are then interpolated by material sensitivity.
                    SetDacValues(dacValues.Select(v => InterpolateMaterial(
                        InterpolateMRange(v(dac1BaseInterpolation), v(dac2BaseInterpolation), v(dac3BaseInterpolation)),
                        InterpolateMRange(v(dac4BaseInterpolation), v(dac5BaseInterpolation), v(dac6BaseInterpolation)),
                        InterpolateMRange(v(dac7BaseInterpolation), v(dac8BaseInterpolation), v(dac9BaseInterpolation)))).ToArray());
                }
                else {
                    // All oficial cases considered: we should not reach the following line of code!
                    string view  = Strings["msgErrorMissingDataForInterpolating_X"] as string;
                    // Going through all eight combinations of the three probes, only the one where
                    // all three succeeded but no exact record existed reaches here. The message
                    // lists the probe and fallback flags to make that state visible.
                    string parms = string.Format("{0}: Sensor/Cable: {1}, Sensor/MRange: {2}, Sensor/Material: {3}, enough CableLenghts: {4}, enough MRanges: {5}"
                        , Strings["lblDacSettings"]
                        , hasSystemCableLength, hasMrange, hasMaterial
                        , hasPreferredList, hasMrangeFallBack
                    );
                    string message = string.Format(view, parms);
                    throw new InterpolationException<BaseDac>(interpolDac, message) { IsValid = false, IsDefault = false };
                }
            }
            catch (InterpolationException<BaseDac>) {
                // Missing-data exceptions from the branches pass through unchanged and unlogged,
                // so callers still see their original message.
                throw;
            }
            catch (Exception ex) {
                // Any other failure, such as a null record from a lookup, is logged and rethrown
                // as an InterpolationException with a shared localized message. The original
                // exception is kept as the inner one.
                Log.Error(ex, ex);
                string message = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgErrorDacInterpolating"] as string;
                throw new InterpolationException<BaseDac>(interpolDac, message, ex) { IsValid = false, IsDefault = false };
            }
            interpolDac.ToString();
            // The result keeps the key given to its constructor, and its fields hold the
            // interpolated values from whichever branch ran.
            return interpolDac;
        }

        #endregion Methods
    }
}
