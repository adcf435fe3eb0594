using System;
using System.Windows.Media;
using Prism.Mvvm;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// A key (tacho) that the channels of a snapshot task are assigned to. In a config and in a
    /// snapshot file it is stored as text: "S_" and the name for a sync key (e.g. "S_1"), "K_" and
    /// the name for any other key; an empty text is a key without a name. Two keys with the same
    /// text are equal.
    /// </summary>
    public class SystemKey : BindableBase
    {
        private const string SyncKeyPrefix = "S_";
        private const string KeyPrefix = "K_";

        private string _name = string.Empty;
        private bool _isSyncKey;
        private Color _keyColor = Colors.CornflowerBlue;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public bool IsSyncKey
        {
            get { return _isSyncKey; }
            set
            {
                _isSyncKey = value;
                RaisePropertyChanged(nameof(IsSyncKey));
            }
        }

        /// <summary>
        /// Colour of the key's tacho line; the text form does not hold it, so a key read back has
        /// the colour of a new key.
        /// </summary>
        public Color KeyColor
        {
            get { return _keyColor; }
            set
            {
                _keyColor = value;
                RaisePropertyChanged(nameof(KeyColor));
                RaisePropertyChanged(nameof(KeyBrush));
            }
        }

        public Brush KeyBrush => new SolidColorBrush(KeyColor);

        /// <summary>
        /// The text form of a key; no key gives an empty text.
        /// </summary>
        public static string Convert(SystemKey key)
        {
            if (key == null)
            {
                return string.Empty;
            }

            return (key.IsSyncKey ? SyncKeyPrefix : KeyPrefix) + key.Name;
        }

        /// <summary>
        /// The key of a text form; a text without a prefix names a key that is not a sync key.
        /// </summary>
        public static SystemKey Convert(string value)
        {
            value = value ?? string.Empty;
            if (value.StartsWith(SyncKeyPrefix, StringComparison.Ordinal))
            {
                return new SystemKey { Name = value.Substring(SyncKeyPrefix.Length), IsSyncKey = true };
            }

            if (value.StartsWith(KeyPrefix, StringComparison.Ordinal))
            {
                return new SystemKey { Name = value.Substring(KeyPrefix.Length) };
            }

            return new SystemKey { Name = value };
        }

        public override bool Equals(object obj)
        {
            return obj is SystemKey other && Convert(this) == Convert(other);
        }

        public override int GetHashCode()
        {
            return Convert(this).GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
