/*
 * Plain holder for a gain and two offsets; a new instance starts at gain 1 and zero offsets.
 */
namespace SpeedyConverterModule.Profile
{
    public class GainAndOffsetObject
    {
        /// <summary>
        /// Starts at 1 so an unset gain leaves values unchanged when multiplied.
        /// </summary>
        private float _gain = 1f;

        private float _offset;
        private float _freqOffset;

        public float Gain
        {
            get
            {
                return _gain;
            }
            set
            {
                _gain = value;
            }
        }

        public float Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public float FreqOffset
        {
            get
            {
                return _freqOffset;
            }
            set
            {
                _freqOffset = value;
            }
        }
    }
}
