/*
 * Turns a string into a MultiKeyGesture made of one modifier set and an ordered list of keys; only
 * string sources are accepted. The modifier and key texts are handed to the standard WPF
 * converters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace CommonUIInterface.MultiKeyGesture
{
    public class MultiKeyGestureConverter : TypeConverter
    {
        private readonly KeyConverter _keyConverter;
        private readonly ModifierKeysConverter _modifierKeysConverter;

        public MultiKeyGestureConverter()
        {
            _keyConverter = new KeyConverter();
            _modifierKeysConverter = new ModifierKeysConverter();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Example: "Ctrl+A,B" splits into "Ctrl+A" and "B"; the first part gives modifier Ctrl
            // and key A, so the keys are A then B. Only the text before the first plus becomes
            // modifiers, and a first part without a plus throws at index 1.
            var fullRaw = (value as string).Split(',');
            var modifierRaw = fullRaw[0].Split('+');

            var modifierKeys = (ModifierKeys)_modifierKeysConverter.ConvertFrom(modifierRaw[0]);

            var keys = new List<Key>();
            keys.Add((Key)_keyConverter.ConvertFrom(modifierRaw[1]));
            for(int i = 1; i < fullRaw.Length; i++)
            {
                keys.Add((Key)_keyConverter.ConvertFrom(fullRaw[i]));
            }
            return new MultiKeyGesture(keys, modifierKeys);
        }
    }
}
