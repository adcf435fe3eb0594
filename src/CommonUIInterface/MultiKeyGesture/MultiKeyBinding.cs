/*
 * Input binding that accepts only MultiKeyGesture values: the setter throws ArgumentException for
 * any other gesture, null included, and the attached converter lets XAML give the gesture as a
 * string.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace CommonUIInterface.MultiKeyGesture
{
    public class MultiKeyBinding : InputBinding
    {
        [TypeConverter(typeof(MultiKeyGestureConverter))]
        public override InputGesture Gesture
        {
            get
            {
                return base.Gesture as MultiKeyGesture;
            }
            set
            {
                if (value is MultiKeyGesture == false)
                {
                    throw new System.ArgumentException();
                }

                base.Gesture = value;
            }
        }
    }
}
