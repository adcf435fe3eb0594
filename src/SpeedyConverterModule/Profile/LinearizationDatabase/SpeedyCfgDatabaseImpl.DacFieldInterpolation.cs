/*
 * Estimates one numeric DAC field for an arbitrary cable length, range and material by
 * interpolating stored reference DAC sets in three nested stages. For each of three reference
 * materials, samples at three cable lengths are interpolated to the key's length, once per range
 * column. Those three results are then interpolated to the key's MRange. The three per-material
 * results, placed at each material's sensitivity, are finally interpolated to the target
 * material's sensitivity. Field values are read by reflection through GetValue, so fieldName can
 * select any double property of BaseDac.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using SpeedyBaseInterface.Interpolation;
using SpeedyBaseInterface.Linearization;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
	public partial class SpeedyCfgDatabaseImpl : ISpeedyCfgDatabase
	{
		/// <summary>
		/// Reads the property called fieldName from the BaseDac stored under fieldAccess; a missing
		/// key throws KeyNotFoundException.
		/// </summary>
		private float GetValue(Dictionary<string, BaseDac> baseDacValues, string fieldAccess, string fieldName)
		{
			// The boxed value is unboxed as double before narrowing to float, so a property of any
			// other type throws InvalidCastException.
			return (float)(double)baseDacValues[fieldAccess].GetType().GetProperty(fieldName).GetValue(baseDacValues[fieldAccess], null);
		}

		/// <summary>
		/// dacParams row 0 holds three cable lengths, row 1 three range points and row 2 three
		/// material Guids. Each row is read positionally against the dictionary key suffixes.
		/// </summary>
		private float GetInterpolationValue(string fieldName, ISpeedyCfgDataKey speedyKey, object[,] dacParams)
		{
			// Keys take the form CableLength{1..3}_{10|20|30}_{material}; the digit after
			// CableLength pairs with column 0..2 of dacParams row 0.
			Dictionary<string, BaseDac> allKnownDacValues = GetAllKnownDacValues(baseDacSets, dacParams, speedyKey);
			float length = speedyKey.SystemCableLength;
			int mRange = speedyKey.MRange;
			// The target material's sensitivity is the query x of the final stage, and its ID must
			// resolve to a component.
			float targetSensitivity = _componentDatabase.GetComponent((MaterialComponent m) => m.ID == speedyKey.Material).FirstOrDefault().Sensitivity;
			// Each reference material's sensitivity becomes the x coordinate of that material's
			// point in the final stage.
			float sensitivity42CrMo4 = _componentDatabase.GetComponent((MaterialComponent m) => m.ID == (Guid)dacParams[2, 0]).FirstOrDefault().Sensitivity;
			float sensitivity26NiCrMoV14 = _componentDatabase.GetComponent((MaterialComponent m) => m.ID == (Guid)dacParams[2, 1]).FirstOrDefault().Sensitivity;
			float sensitivityX35CrMo17 = _componentDatabase.GetComponent((MaterialComponent m) => m.ID == (Guid)dacParams[2, 2]).FirstOrDefault().Sensitivity;
			List<InterpolationValue> materialPoints = new List<InterpolationValue>();
			// Stage one: the three stored values at lengths dacParams[0,0..2] for range column 10
			// are interpolated at the key's cable length, and likewise for 20 and 30.
			InterpolationValue range1Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_10_42CrMo4", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_10_42CrMo4", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_10_42CrMo4", fieldName), length);
			InterpolationValue range2Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_20_42CrMo4", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_20_42CrMo4", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_20_42CrMo4", fieldName), length);
			InterpolationValue range3Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_30_42CrMo4", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_30_42CrMo4", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_30_42CrMo4", fieldName), length);
			// Stage two: the three length-corrected values sit at dacParams[1,0..2] and are
			// interpolated at MRange.
			InterpolationValue materialValue = GetInterpolationValue((int)dacParams[1, 0], range1Value.ValueY, (int)dacParams[1, 1], range2Value.ValueY, (int)dacParams[1, 2], range3Value.ValueY, mRange);
			// Points are appended in the same order as the sensitivities, so index 0 matches
			// 42CrMo4.
			materialPoints.Add(new InterpolationValue
			{
				ValueX = sensitivity42CrMo4,
				ValueY = materialValue.ValueY
			});
			// The two stages repeat for the second reference material, reusing the range
			// variables.
			range1Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_10_26NiCrMoV14", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_10_26NiCrMoV14", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_10_26NiCrMoV14", fieldName), length);
			range2Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_20_26NiCrMoV14", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_20_26NiCrMoV14", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_20_26NiCrMoV14", fieldName), length);
			range3Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_30_26NiCrMoV14", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_30_26NiCrMoV14", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_30_26NiCrMoV14", fieldName), length);
			materialValue = GetInterpolationValue((int)dacParams[1, 0], range1Value.ValueY, (int)dacParams[1, 1], range2Value.ValueY, (int)dacParams[1, 2], range3Value.ValueY, mRange);
			materialPoints.Add(new InterpolationValue
			{
				ValueX = sensitivity26NiCrMoV14,
				ValueY = materialValue.ValueY
			});
			// The two stages repeat once more for the third reference material.
			range1Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_10_X35CrMo17", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_10_X35CrMo17", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_10_X35CrMo17", fieldName), length);
			range2Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_20_X35CrMo17", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_20_X35CrMo17", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_20_X35CrMo17", fieldName), length);
			range3Value = GetInterpolationValue((int)dacParams[0, 0], GetValue(allKnownDacValues, "CableLength1_30_X35CrMo17", fieldName), (int)dacParams[0, 1], GetValue(allKnownDacValues, "CableLength2_30_X35CrMo17", fieldName), (int)dacParams[0, 2], GetValue(allKnownDacValues, "CableLength3_30_X35CrMo17", fieldName), length);
			materialValue = GetInterpolationValue((int)dacParams[1, 0], range1Value.ValueY, (int)dacParams[1, 1], range2Value.ValueY, (int)dacParams[1, 2], range3Value.ValueY, mRange);
			materialPoints.Add(new InterpolationValue
			{
				ValueX = sensitivityX35CrMo17,
				ValueY = materialValue.ValueY
			});
			// Stage three interpolates across the three material points at targetSensitivity and
			// returns only the resulting y value.
			return GetInterpolationValue(materialPoints.ElementAt(0).ValueX, materialPoints.ElementAt(0).ValueY, materialPoints.ElementAt(1).ValueX, materialPoints.ElementAt(1).ValueY, materialPoints.ElementAt(2).ValueX, materialPoints.ElementAt(2).ValueY, targetSensitivity).ValueY;
		}
	}
}
