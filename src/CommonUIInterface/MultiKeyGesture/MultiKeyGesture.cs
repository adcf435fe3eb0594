using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CommonUIInterface.MultiKeyGesture
{
    /// <summary>
    /// A sequence of keys pressed one after another while the modifiers are held, e.g. Ctrl+K
    /// then Ctrl+C. It matches on the last key; a wrong key, or more than a second between two
    /// keys, starts the sequence again.
    /// </summary>
    public class MultiKeyGesture : InputGesture
    {
        private static readonly TimeSpan MaximumDelay = TimeSpan.FromSeconds(1);

        private readonly IList<Key> _keys;
        private int _nextKeyIndex;
        private DateTime _lastKeyPress;

        public MultiKeyGesture(IEnumerable<Key> keys, ModifierKeys modifiers)
        {
            _keys = keys.ToList();
            Modifiers = modifiers;
        }

        public IEnumerable<Key> Keys => _keys;

        public ModifierKeys Modifiers { get; }

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (!(inputEventArgs is KeyEventArgs args) || !args.IsDown || args.IsRepeat)
                return false;

            var key = args.Key == Key.System ? args.SystemKey : args.Key;
            if (IsModifierKey(key))
                return false;

            if (_nextKeyIndex > 0 && DateTime.Now - _lastKeyPress > MaximumDelay)
                _nextKeyIndex = 0;

            if (Keyboard.Modifiers != Modifiers || key != _keys[_nextKeyIndex])
            {
                _nextKeyIndex = 0;
                return false;
            }

            _lastKeyPress = DateTime.Now;
            _nextKeyIndex++;
            if (_nextKeyIndex < _keys.Count)
                return false;

            _nextKeyIndex = 0;
            return true;
        }

        private static bool IsModifierKey(Key key)
        {
            return key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftShift || key == Key.RightShift
                || key == Key.LeftAlt || key == Key.RightAlt || key == Key.LWin || key == Key.RWin;
        }
    }
}
