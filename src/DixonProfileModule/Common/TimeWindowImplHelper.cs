/*
 * Shared, lazily built TimeWindow instances for ten fixed durations from 100 ms to 20000 ms. Each
 * getter builds its window on first read with the DixonProfileModule module id and its own label
 * key. It caches that window in a private static field and returns the same object afterwards, so
 * every caller sees one instance per duration and can compare by reference. Building a TimeWindow
 * resolves the i18n manager, so the first read of any getter needs the service locator to be set
 * up.
 */
using DixonProfileModule.Common;

namespace DixonProfileModule.Common
{
    public static class TimeWindowImplHelper
    {
        /// <summary>
        /// Backing fields stay null until their getter is first read; nothing here resets them.
        /// </summary>
        private static TimeWindow _oneHundredMs;
        private static TimeWindow _twoHundredMs;
        private static TimeWindow _fiveHundredMs;
        private static TimeWindow _oneThousandMs;
        private static TimeWindow _oneThousandSixHundredTwentyFiveMs;
        private static TimeWindow _twoThousandMs;
        private static TimeWindow _fiveThousandMs;
        private static TimeWindow _fiveThousandFourHundredSixtyOneMs;
        private static TimeWindow _tenThousandMs;
        private static TimeWindow _twentyThousandMs;


        #region common interface

        public static TimeWindow OneHundredMs
        {
            get
            {
                // The null check limits construction to the first read; later reads go straight to
                // the return.
                if (_oneHundredMs == null)
                {
                    // Example: the first read builds a 100 ms window labelled by lblOneHundredMs,
                    // and the second read returns that identical object.
                    _oneHundredMs = new TimeWindow("DixonProfileModule", "lblOneHundredMs", 100);
                }
                return _oneHundredMs;
            }
        }

        public static TimeWindow TwoHundredMs
        {
            get
            {
                if (_twoHundredMs == null)
                {
                    _twoHundredMs = new TimeWindow("DixonProfileModule", "lblTwoHundredMs", 200);
                }
                return _twoHundredMs;
            }
        }

        public static TimeWindow FiveHundredMs
        {
            get
            {
                if (_fiveHundredMs == null)
                {
                    _fiveHundredMs = new TimeWindow("DixonProfileModule", "lblFiveHundredMs", 500);
                }
                return _fiveHundredMs;
            }
        }

        public static TimeWindow OneThousandMs
        {
            get
            {
                if (_oneThousandMs == null)
                {
                    // Each getter repeats the same pattern; only the field, the label key and the
                    // millisecond value differ.
                    _oneThousandMs = new TimeWindow("DixonProfileModule", "lblOneThousandMs", 1000);
                }
                return _oneThousandMs;
            }
        }

        public static TimeWindow OneThousandSixHundredTwentyFiveMs
        {
            get
            {
                if (_oneThousandSixHundredTwentyFiveMs == null)
                {
                    // The duration is 1625 ms, not a round figure; if the label key or the value
                    // changes, the other must change with it.
                    _oneThousandSixHundredTwentyFiveMs = new TimeWindow("DixonProfileModule", "lblOneThousandSixHundredTwentyFiveMs", 1625);
                }
                return _oneThousandSixHundredTwentyFiveMs;
            }
        }

        public static TimeWindow TwoThousandMs
        {
            get
            {
                if (_twoThousandMs == null)
                {
                    _twoThousandMs = new TimeWindow("DixonProfileModule", "lblTwoThousandMs", 2000);
                }
                return _twoThousandMs;
            }
        }

        public static TimeWindow FiveThousandMs
        {
            get
            {
                if (_fiveThousandMs == null)
                {
                    _fiveThousandMs = new TimeWindow("DixonProfileModule", "lblFiveThousandMs", 5000);
                }
                return _fiveThousandMs;
            }
        }

        public static TimeWindow FiveThousandFourHundredSixtyOneMs
        {
            get
            {
                if (_fiveThousandFourHundredSixtyOneMs == null)
                {
                    // The same holds for 5461 ms, paired with
                    // lblFiveThousandFourHundredSixtyOneMs.
                    _fiveThousandFourHundredSixtyOneMs = new TimeWindow("DixonProfileModule", "lblFiveThousandFourHundredSixtyOneMs", 5461);
                }
                return _fiveThousandFourHundredSixtyOneMs;
            }
        }

        public static TimeWindow TenThousandMs
        {
            get
            {
                if (_tenThousandMs == null)
                {
                    _tenThousandMs = new TimeWindow("DixonProfileModule", "lblTenThousandMs", 10000);
                }
                return _tenThousandMs;
            }
        }

        public static TimeWindow TwentyThousandMs
        {
            get
            {
                if (_twentyThousandMs == null)
                {
                    // 20000 ms is the largest duration offered here; a new duration needs a new
                    // field and a getter in the same pattern.
                    _twentyThousandMs = new TimeWindow("DixonProfileModule", "lblTwentyThousandMs", 20000);
                }
                return _twentyThousandMs;
            }
        }

        #endregion
    }
}
