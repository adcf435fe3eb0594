/*
 * Builds and verifies the speed-dependent trigger table of a SpeedSetting: a tach source, a
 * timeout, one default TriggerMode and five indexed TriggerModes. Each Set method has a Check
 * counterpart that takes the same arguments, repeats the same derivation and throws
 * ProfileConstandException, naming the field path, at the first value that differs. Every Check
 * path returns early when ProfileHelper.checkInactive() is true. The convenience overloads scale a
 * sub speed, a tolerance and an over speed from a nominal speed and then delegate to a general
 * overload. The timeout-calculating variants use GetTimeout, GetBlockLenStart and GetBlockLenEnd
 * to size the first and last fixed-length blocks.
 */
using System;

using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;

namespace WendyProfileModule.Common
{
    public class SpeedsettingsHelper
    {
        /// <summary>
        /// Fixed timeout written by every method that does not calculate one, and required by the
        /// matching Check methods. GetTimeout also uses it both as a floor and as the fallback, so
        /// no calculated timeout is below this value.
        /// </summary>
        public const uint SPEED_SETTING_TIMEOUT = 10;

        /// <summary>
        /// Overwrites the three fields of an existing TriggerMode in place and creates nothing, so
        /// the entry must already exist inside the SpeedSetting.
        /// </summary>
        public static void SetTriggerMode(TriggerMode triggerMode, TriggerModeTypes triggersourceselect, int triggersourcevalue, int speedvalue)
        {
            triggerMode.Triggersourceselect = triggersourceselect;
            triggerMode.Triggersourcevalue = triggersourcevalue;
            triggerMode.Speedvalue = speedvalue;
        }

        /// <summary>
        /// Mirror of SetTriggerMode. The fields are compared in a fixed order: selector, then
        /// source value, then speed value. Only the first mismatch is reported.
        /// </summary>
        public static void CheckTriggerMode(TriggerMode triggerMode, TriggerModeTypes triggersourceselect, int triggersourcevalue, int speedvalue)
        {
            if (ProfileHelper.checkInactive())
                return;
            if (triggerMode.Triggersourceselect != triggersourceselect)
                throw new ProfileConstandException("TriggerMode.Triggersourceselect");
            if (triggerMode.Triggersourcevalue != triggersourcevalue)
                throw new ProfileConstandException("TriggerMode.Triggersourcevalue");
            if (triggerMode.Speedvalue != speedvalue)
                throw new ProfileConstandException("TriggerMode.Speedvalue");
        }

        /// <summary>
        /// Tachless layout: the tach source is BlockAddress(0, 0, 1) and the timeout is fixed. The
        /// default entry has speed 0, and all five entries use the same block length with
        /// Speedvalue int.MaxValue, so no speed threshold tells them apart.
        /// CheckSpeedsettingWithoutTach expects exactly these values.
        /// SetStaticSpeedsettingWithoutTach has the same body.
        /// </summary>
        public static void SetSpeedsettingWithoutTach(SpeedSetting speedSetting, int blockLen)
        {
            BlockAddress szeroBlk = new BlockAddress(0, 0, 1);
            speedSetting.Tachselect = szeroBlk;
            speedSetting.Timeout = SPEED_SETTING_TIMEOUT;

            speedSetting.Speedstarttriggermodedefault.Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
            speedSetting.Speedstarttriggermodedefault.Triggersourcevalue = blockLen;
            speedSetting.Speedstarttriggermodedefault.Speedvalue = 0;

            // Five entries are written by index, so Speedstarttriggermode must hold at least five
            // elements or indexing throws.
            for (int idx = 0; idx < 5; idx++)
            {
                speedSetting.Speedstarttriggermode[idx].Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
                speedSetting.Speedstarttriggermode[idx].Triggersourcevalue = blockLen;
                speedSetting.Speedstarttriggermode[idx].Speedvalue = int.MaxValue;
            }
        }

        /// <summary>
        /// Scales the thresholds from the reference values below and hands them to the general
        /// overload, so the timeout stays fixed and both fixed-length entries use blockLen.
        /// CheckSpeedsettingWithTach(nominalSpeed) repeats this derivation, so any change here must
        /// be made there too.
        /// </summary>
        public static void SetSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, int blockLen)
        {
            // Reference pair: at a nominal speed of 3000, the sub speed is 250 and the tolerance
            // is 50. For other nominal speeds, both scale linearly.
            double defaultNominalSpeed = 3000;
            double defaultSubSpeed = 250;
            double defaultSpeedTolerance = 50;
            double defaultOverspeedToNominalSpeedRatio = 1.0 / 6;
            byte defaultRotationsPerCycleInstationary = 2;
            byte defaultRotationsPerCycleStationary = 4;

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            // Worked example with nominalSpeed 1000: subspeed = (int)83.3 = 83, speedTolerance =
            // (int)16.7 = 16, overSpeed = (int)1166.7 = 1166. The tach entries then sit at 83,
            // 984, 1016 and 1166. With nominalSpeed 5, subspeed is lifted from 0 to 1 by Math.Max
            // and the tolerance is 0.
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            // The over speed is capped at ushort.MaxValue (65535). Once capped, the tolerance
            // becomes half the remaining gap. For nominal 60000: 70000 is capped to 65535, and the
            // tolerance is (int)2767.5 = 2767, so nominal plus tolerance (62767) stays below the
            // over speed entry.
            double overSpeed = Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            SetSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed,
               defaultRotationsPerCycleInstationary, defaultRotationsPerCycleStationary, blockLen);
        }

        /// <summary>
        /// Same derivation as the nominal overload, but the reference values and rotation counts
        /// come from the caller. defaultNominalSpeed is the divisor and must be nonzero.
        /// CheckSpeedsettingWithTachAndDefaults must receive the same arguments to accept the
        /// result.
        /// </summary>
        public static void SetSpeedsettingWithTachAndDefaults(SpeedSetting speedSetting, BlockAddress tachSource,
            double defaultNominalSpeed,
            double nominalSpeed,
            double defaultSubSpeed,
            double defaultSpeedTolerance,
            double defaultOverspeedToNominalSpeedRatio,
            int defaultRotationsPerCycleInstationary,
            int defaultRotationsPerCycleStationary,
            int blockLen)
        {
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            double overSpeed = Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            SetSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed,
               defaultRotationsPerCycleInstationary, defaultRotationsPerCycleStationary, blockLen);
        }

        /// <summary>
        /// Like the defaults variant, but it also calculates the timeout and the start and end
        /// block lengths. With CalculateSpeeds false, defaultSubSpeed, defaultSpeedTolerance and
        /// defaultOverSpeed are used as given, and defaultOverspeedToNominalSpeedRatio is ignored.
        /// </summary>
        public static void SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc(SpeedSetting speedSetting, BlockAddress tachSource,
            double defaultNominalSpeed,
            double nominalSpeed,
            double defaultSubSpeed,
            double defaultSpeedTolerance,
            double defaultOverSpeed,
            double defaultOverspeedToNominalSpeedRatio,
            int defaultRotationsPerCycleInstationary,
            int defaultRotationsPerCycleStationary,
            Decimation decimationRateDc,
            int blockLen,
            bool CalculateSpeeds = true)
        {
            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = CalculateSpeeds ? Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1) : defaultSubSpeed;
            double speedTolerance = CalculateSpeeds ? (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed) : defaultSpeedTolerance;

            double overSpeed = CalculateSpeeds ? Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue) : defaultOverSpeed;
            // This rule also runs when CalculateSpeeds is false. In that case an over speed of
            // 65535 or more is kept unchanged, and only the tolerance is replaced by half the gap
            // to nominalSpeed.
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            speedSetting.Tachselect = tachSource;
            // Timeout must be assigned before GetBlockLenStart, which reads it back from
            // speedSetting. Example with nominalSpeed 100: subspeed = (int)8.33 = 8, and
            // GetTimeout gives 120 / 8 = 15.
            speedSetting.Timeout = GetTimeout(subspeed, nominalSpeed);

            int blockLenStart = GetBlockLenStart(blockLen, speedSetting.Timeout, decimationRateDc);
            // The end block length is sized from overSpeed, not from nominalSpeed, so entry 3 gets
            // a block long enough for two periods at the over speed.
            int blockLenEnd = GetBlockLenEnd(blockLen, overSpeed, decimationRateDc);

            // Table layout: the default entry is the calculated start block with speed 0. Entries
            // 0 to 2 are key triggered at subspeed, nominal minus tolerance and nominal plus
            // tolerance. Entry 3 is the end block at the over speed, and entry 4 uses blockLen
            // with int.MaxValue.
            SetTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLenStart, 0);
            SetTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleInstationary, (int)subspeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleStationary, (int)(nominalSpeed - speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleInstationary, (int)(nominalSpeed + speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLenEnd, (int)overSpeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// General overload used by the scaling overloads. The timeout is always the fixed
        /// constant, and the default entry and entries 3 and 4 all use blockLen. Only entries 0 to
        /// 2 use key triggers, with the instationary rotation count around the band and the
        /// stationary count inside it.
        /// </summary>
        public static void SetSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, double subspeed, double speedTolerance, double overSpeed,
         int rotationsPerCycleInstationary, int rotationsPerCycleStationary, int blockLen)
        {
            speedSetting.Tachselect = tachSource;
            speedSetting.Timeout = SPEED_SETTING_TIMEOUT;

            SetTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLen, 0);

            SetTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)subspeed);
            // For typical inputs, the Speedvalues rise from entry 0 to entry 4: subspeed, nominal
            // minus tolerance, nominal plus tolerance, over speed, int.MaxValue.
            SetTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleStationary, (int)(nominalSpeed - speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)(nominalSpeed + speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)overSpeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// Two-stage layout with no tolerance band. The default entry is the timeout-sized start
        /// block. Entry 0 is key triggered at startspeed, and entry 1 is the end block at endSpeed.
        /// Entries 2 to 4 are identical blockLen entries with int.MaxValue.
        /// </summary>
        public static void SetSpeedsettingWithTachAndTimeoutCalc(SpeedSetting speedSetting, BlockAddress tachSource, double startspeed, double endSpeed,
            int rotationsPerCycleInstationary, int blockLen, Decimation decimationRateDc)
        {
            speedSetting.Tachselect = tachSource;
            // Assigned first because GetBlockLenStart takes the stored Timeout.
            speedSetting.Timeout = GetTimeout(startspeed, endSpeed);
            int blockLenStart = GetBlockLenStart(blockLen, speedSetting.Timeout, decimationRateDc);
            int blockLenEnd = GetBlockLenEnd(blockLen, endSpeed, decimationRateDc);

            SetTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLenStart, 0);

            SetTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)startspeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.FIXBLOCKLEN, blockLenEnd, (int)endSpeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
            SetTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
            SetTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// When the timeout exceeds 1, the start block covers the timeout: timeout times the
        /// integer value of the decimation enum. For example, a timeout of 15 with an enum value of
        /// 100 gives 1500. GetTimeout never returns less than 10, so the blockLen branch is reached
        /// only when a Check method passes a stored Timeout of 0 or 1.
        /// </summary>
        private static int GetBlockLenStart(int blockLen, uint timeout, Decimation decimationRateDc)
        {
            // No timeout, block length is the own one
            if (timeout <= 1)
            {
                return blockLen;
            }

            // Timeout defined, the new block length is the size of block for the given timeout
            return (int)(timeout * (int)decimationRateDc);
        }

        /// <summary>
        /// Prefers a block spanning 120 / endSpeed times the decimation value, but never shorter
        /// than blockLen. With endSpeed 120 and a decimation value of 1000, the preferred length is
        /// 1000, so a blockLen of 4096 is returned instead. Zero or negative speeds skip the
        /// calculation and return blockLen.
        /// </summary>
        private static int GetBlockLenEnd(int blockLen, double endSpeed, Decimation decimationRateDc)
        {
            if (endSpeed > 0)
            {
                int preferredblockLenEnd = (int)(60.0 / endSpeed * 2 * (int)decimationRateDc);

                if (preferredblockLenEnd > blockLen)
                    return preferredblockLenEnd;
            }

            return blockLen;
        }

        /// <summary>
        /// Calculates a timeout only when 0 &lt; startSpeed &lt; endSpeed; otherwise it returns the
        /// fixed constant. The value is 120 / startSpeed, truncated to uint and raised to at least
        /// 10, so only start speeds of 12 or less give more than 10. Examples: start 4 gives 30,
        /// start 83 gives (uint)1.44 = 1, which is raised to 10.
        /// </summary>
        private static uint GetTimeout(double startSpeed, double endSpeed)
        {
            if (startSpeed > 0 && startSpeed < endSpeed)
            {
                uint timeout = (uint)(60.0 / startSpeed * 2);
                if (timeout < SPEED_SETTING_TIMEOUT)
                    timeout = SPEED_SETTING_TIMEOUT;

                return timeout;
            }

            return SPEED_SETTING_TIMEOUT;
        }

        /// <summary>
        /// Mirror of SetSpeedsettingWithoutTach. It checks the tach source, timeout and default
        /// entry, then each indexed entry in order, so the exception message carries the index of
        /// the first bad entry.
        /// </summary>
        public static void CheckSpeedsettingWithoutTach(SpeedSetting speedSetting, int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;
            BlockAddress szeroBlk = new BlockAddress(0, 0, 1);
            if (speedSetting.Tachselect != szeroBlk)
                throw new ProfileConstandException("SpeedSetting.Tachselect");
            if (speedSetting.Timeout != SPEED_SETTING_TIMEOUT)
                throw new ProfileConstandException("SpeedSetting.Timeout");

            if (speedSetting.Speedstarttriggermodedefault.Triggersourceselect != TriggerModeTypes.FIXBLOCKLEN)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Triggersourceselect");
            if (speedSetting.Speedstarttriggermodedefault.Triggersourcevalue != blockLen)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Triggersourcevalue");
            if (speedSetting.Speedstarttriggermodedefault.Speedvalue != 0)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Speedvalue");

            for (int idx = 0; idx < 5; idx++)
            {
                if (speedSetting.Speedstarttriggermode[idx].Triggersourceselect != TriggerModeTypes.FIXBLOCKLEN)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Triggersourceselect");
                if (speedSetting.Speedstarttriggermode[idx].Triggersourcevalue != blockLen)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Triggersourcevalue");
                if (speedSetting.Speedstarttriggermode[idx].Speedvalue != int.MaxValue)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Speedvalue");
            }
        }

        /// <summary>
        /// Repeats the derivation of SetSpeedsettingWithTach(nominalSpeed) so the expected values
        /// match exactly. The inactive check happens inside the general overload, after these
        /// values are calculated.
        /// </summary>
        public static void CheckSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, int blockLen)
        {
            double defaultNominalSpeed = 3000;
            double defaultSubSpeed = 250;
            double defaultSpeedTolerance = 50;
            double defaultOverspeedToNominalSpeedRatio = 1.0 / 6;
            byte defaultRotationsPerCycleInstationary = 2;
            byte defaultRotationsPerCycleStationary = 4;

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            double overSpeed = Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            CheckSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed,
                defaultRotationsPerCycleInstationary, defaultRotationsPerCycleStationary, blockLen);
        }

        /// <summary>
        /// Mirror of SetSpeedsettingWithTachAndDefaults. It returns before any calculation when
        /// inactive.
        /// </summary>
        public static void CheckSpeedsettingWithTachAndDefaults(SpeedSetting speedSetting, BlockAddress tachSource,
            double defaultNominalSpeed,
            double nominalSpeed,
            double defaultSubSpeed,
            double defaultSpeedTolerance,
            double defaultOverspeedToNominalSpeedRatio,
            int defaultRotationsPerCycleInstationary,
            int defaultRotationsPerCycleStationary,
            int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            double overSpeed = Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            CheckSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed,
                defaultRotationsPerCycleInstationary, defaultRotationsPerCycleStationary, blockLen);
        }

        /// <summary>
        /// Expects exactly what the general SetSpeedsettingWithTach overload writes, including the
        /// fixed timeout, so a setting written by a timeout-calculating method fails here whenever
        /// its timeout is not 10.
        /// </summary>
        public static void CheckSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, double subspeed, double speedTolerance, double overSpeed,
            int rotationsPerCycleInstationary, int rotationsPerCycleStationary, int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;

            if (speedSetting.Tachselect != tachSource)
                throw new ProfileConstandException("SpeedSetting.Tachselect");
            if (speedSetting.Timeout != SPEED_SETTING_TIMEOUT)
                throw new ProfileConstandException("SpeedSetting.Timeout");

            CheckTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLen, 0);

            CheckTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)subspeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleStationary, (int)(nominalSpeed - speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)(nominalSpeed + speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)overSpeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// Mirror of SetSpeedsettingWithTachAndTimeoutCalc, but the stored Timeout is not compared.
        /// It only determines the expected start block length, so the default entry must agree with
        /// whatever timeout is stored.
        /// </summary>
        public static void CheckSpeedsettingWithTachAndTimeoutCalc(SpeedSetting speedSetting, BlockAddress tachSource, double startSpeed, double endSpeed,
            int rotationsPerCycleInstationary, int blockLen, Decimation decimationRateDc)
        {
            if (ProfileHelper.checkInactive())
                return;

            if (speedSetting.Tachselect != tachSource)
                throw new ProfileConstandException("SpeedSetting.Tachselect");

            // Example: a stored Timeout of 1 makes blockLen the expected default length; a stored
            // Timeout of 30 expects 30 times the decimation value.
            int blockLenStart = GetBlockLenStart(blockLen, speedSetting.Timeout, decimationRateDc);
            int blockLenEnd = GetBlockLenEnd(blockLen, endSpeed, decimationRateDc);

            CheckTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLenStart, 0);

            CheckTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, rotationsPerCycleInstationary, (int)startSpeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.FIXBLOCKLEN, blockLenEnd, (int)endSpeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// Mirror of SetSpeedsettingWithTachAndDefaultsAndTimeoutCalc. It needs the same arguments,
        /// including CalculateSpeeds, for the recalculated values to match.
        /// </summary>
        public static void CheckSpeedsettingWithTachAndDefaultsAndTimeoutCalc(SpeedSetting speedSetting, BlockAddress tachSource,
            double defaultNominalSpeed,
            double nominalSpeed,
            double defaultSubSpeed,
            double defaultSpeedTolerance,
            double defaultOverSpeed,
            double defaultOverspeedToNominalSpeedRatio,
            int defaultRotationsPerCycleInstationary,
            int defaultRotationsPerCycleStationary,
            Decimation decimationRateDc,
            int blockLen,
            bool CalculateSpeeds = true)
        {
            if (ProfileHelper.checkInactive())
                return;

            if (speedSetting.Tachselect != tachSource)
                throw new ProfileConstandException("SpeedSetting.Tachselect");

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = CalculateSpeeds ? Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1) : defaultSubSpeed;
            double speedTolerance = CalculateSpeeds ? (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed) : defaultSpeedTolerance;

            double overSpeed = CalculateSpeeds ? Math.Min((int)(nominalSpeed * (1 + defaultOverspeedToNominalSpeedRatio)), ushort.MaxValue) : defaultOverSpeed;
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            // The timeout is verified against GetTimeout before it is used for blockLenStart, so
            // the expected start length below rests on a timeout already known to match.
            if (speedSetting.Timeout != GetTimeout(subspeed, nominalSpeed))
                throw new ProfileConstandException("SpeedSetting.Timeout");

            int blockLenStart = GetBlockLenStart(blockLen, speedSetting.Timeout, decimationRateDc);
            int blockLenEnd = GetBlockLenEnd(blockLen, overSpeed, decimationRateDc);

            CheckTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLenStart, 0);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleInstationary, (int)subspeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleStationary, (int)(nominalSpeed - speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.KEYTRIGGER_NX, defaultRotationsPerCycleInstationary, (int)(nominalSpeed + speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLenEnd, (int)overSpeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }

        /// <summary>
        /// Same values as SetSpeedsettingWithoutTach; it is paired with
        /// CheckStaticSpeedsettingWithoutTach.
        /// </summary>
        public static void SetStaticSpeedsettingWithoutTach(SpeedSetting speedSetting, int blockLen)
        {
            BlockAddress szeroBlk = new BlockAddress(0, 0, 1);
            speedSetting.Tachselect = szeroBlk;
            speedSetting.Timeout = SPEED_SETTING_TIMEOUT;

            speedSetting.Speedstarttriggermodedefault.Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
            speedSetting.Speedstarttriggermodedefault.Triggersourcevalue = blockLen;
            speedSetting.Speedstarttriggermodedefault.Speedvalue = 0;

            for (int idx = 0; idx < 5; idx++)
            {
                speedSetting.Speedstarttriggermode[idx].Triggersourceselect = TriggerModeTypes.FIXBLOCKLEN;
                speedSetting.Speedstarttriggermode[idx].Triggersourcevalue = blockLen;
                speedSetting.Speedstarttriggermode[idx].Speedvalue = int.MaxValue;
            }
        }
        /// <summary>
        /// Mirror of SetStaticSpeedsettingWithoutTach, with the same field order and messages as
        /// CheckSpeedsettingWithoutTach.
        /// </summary>
        public static void CheckStaticSpeedsettingWithoutTach(SpeedSetting speedSetting, int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;
            BlockAddress szeroBlk = new BlockAddress(0, 0, 1);
            if (speedSetting.Tachselect != szeroBlk)
                throw new ProfileConstandException("SpeedSetting.Tachselect");
            if (speedSetting.Timeout != SPEED_SETTING_TIMEOUT)
                throw new ProfileConstandException("SpeedSetting.Timeout");

            if (speedSetting.Speedstarttriggermodedefault.Triggersourceselect != TriggerModeTypes.FIXBLOCKLEN)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Triggersourceselect");
            if (speedSetting.Speedstarttriggermodedefault.Triggersourcevalue != blockLen)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Triggersourcevalue");
            if (speedSetting.Speedstarttriggermodedefault.Speedvalue != 0)
                throw new ProfileConstandException("SpeedSetting.Speedstarttriggermodedefault.Speedvalue");

            for (int idx = 0; idx < 5; idx++)
            {
                if (speedSetting.Speedstarttriggermode[idx].Triggersourceselect != TriggerModeTypes.FIXBLOCKLEN)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Triggersourceselect");
                if (speedSetting.Speedstarttriggermode[idx].Triggersourcevalue != blockLen)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Triggersourcevalue");
                if (speedSetting.Speedstarttriggermode[idx].Speedvalue != int.MaxValue)
                    throw new ProfileConstandException("SpeedSetting.Speedstarttriggermode[" + idx + "].Speedvalue");
            }
        }

        /// <summary>
        /// Static layout: every entry is FIXBLOCKLEN with blockLen and no rotation counts. Only the
        /// Speedvalues differ, following the same sequence as the tach layout (subspeed, the
        /// tolerance band, over speed, int.MaxValue). The timeout is fixed.
        /// </summary>
        public static void SetStaticSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, double subspeed, double speedTolerance, double overSpeed, int blockLen)
        {
            speedSetting.Tachselect = tachSource;
            speedSetting.Timeout = SPEED_SETTING_TIMEOUT;

            SetTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLen, 0);
            SetTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)subspeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)(nominalSpeed - speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)(nominalSpeed + speedTolerance));
            SetTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)overSpeed);
            SetTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }
        /// <summary>
        /// Mirror of the explicit-threshold SetStaticSpeedsettingWithTach. It compares the tach
        /// source, the fixed timeout, then the six entries in order.
        /// </summary>
        public static void CheckStaticSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, double subspeed, double speedTolerance, double overSpeed, int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;

            if (speedSetting.Tachselect != tachSource)
                throw new ProfileConstandException("SpeedSetting.Tachselect");
            if (speedSetting.Timeout != SPEED_SETTING_TIMEOUT)
                throw new ProfileConstandException("SpeedSetting.Timeout");

            CheckTriggerMode(speedSetting.Speedstarttriggermodedefault, TriggerModeTypes.FIXBLOCKLEN, blockLen, 0);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[0], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)subspeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[1], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)(nominalSpeed - speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[2], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)(nominalSpeed + speedTolerance));
            CheckTriggerMode(speedSetting.Speedstarttriggermode[3], TriggerModeTypes.FIXBLOCKLEN, blockLen, (int)overSpeed);
            CheckTriggerMode(speedSetting.Speedstarttriggermode[4], TriggerModeTypes.FIXBLOCKLEN, blockLen, int.MaxValue);
        }
        /// <summary>
        /// The ratio here already includes the 1 and is multiplied directly, which gives the same
        /// over speed as the tach overloads' nominal times (1 + 1/6). The cap and the tolerance
        /// rule are unchanged, and no rotation defaults are needed.
        /// </summary>
        public static void SetStaticSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, int blockLen)
        {
            double defaultNominalSpeed = 3000;
            double defaultSubSpeed = 250;
            double defaultSpeedTolerance = 50;
            double defaultOverspeedToNominalSpeedRatio = 1 + (1.0 / 6);

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            double overSpeed = Math.Min((int)(nominalSpeed * defaultOverspeedToNominalSpeedRatio), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            SetStaticSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed, blockLen);
        }
        /// <summary>
        /// Mirror of SetStaticSpeedsettingWithTach(nominalSpeed). It returns before deriving
        /// anything when inactive, and the expected values are computed with the same formulas as
        /// the setter.
        /// </summary>
        public static void CheckStaticSpeedsettingWithTach(SpeedSetting speedSetting, BlockAddress tachSource, double nominalSpeed, int blockLen)
        {
            if (ProfileHelper.checkInactive())
                return;

            double defaultNominalSpeed = 3000;
            double defaultSubSpeed = 250;
            double defaultSpeedTolerance = 50;
            double defaultOverspeedToNominalSpeedRatio = 1 + (1.0 / 6);

            //Damit nicht auf den Speed Timeout geprüft wird an Anfang der Ausgabe.
            double subspeed = Math.Max((int)(nominalSpeed * defaultSubSpeed / defaultNominalSpeed), 1);
            double speedTolerance = (int)(nominalSpeed * defaultSpeedTolerance / defaultNominalSpeed);

            double overSpeed = Math.Min((int)(nominalSpeed * defaultOverspeedToNominalSpeedRatio), ushort.MaxValue);
            if (overSpeed >= ushort.MaxValue)
                speedTolerance = (int)((overSpeed - nominalSpeed) * 0.5);

            CheckStaticSpeedsettingWithTach(speedSetting, tachSource, nominalSpeed, subspeed, speedTolerance, overSpeed, blockLen);
        }
    }
}
