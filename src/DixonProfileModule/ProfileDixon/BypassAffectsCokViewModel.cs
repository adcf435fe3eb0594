/*
 * Per-channel view model for three bypass flags that the UI shows through attributes. The flags
 * are loaded from and saved to the BasisInfo block of an AtgContainer under keys that end in the
 * channel number. Each flag setter raises BypassAffectsChanged only on a real change. A change
 * detector compares the flags with the values captured after construction or after the last
 * ReadFromContainer and reports through HasChanges. WriteToContainer does not reset that baseline.
 */
using System;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using Prism.Mvvm;
using DravaRia.AtgCommunication;
using DixonProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon
{
    [I18NAttribute("DixonProfileModule")]
    public class BypassAffectsCokViewModel : BindableBase, IBypassAffectsCokViewModel
    {
        /// <summary>
        /// Loaded once by the static constructor; supplies the format text for the two display-name
        /// properties.
        /// </summary>
        private static readonly System.Windows.ResourceDictionary resStrings;
        /// <summary>
        /// The one block address that both ReadFromContainer and WriteToContainer use.
        /// </summary>
        private static readonly BlockAddress _ba_BasisInfo = new BlockAddress(10, 1, 0);

        /// <summary>
        /// Key prefixes; the channel number is appended, so channel 2 reads and writes
        /// "BypassAffectsCok2", "Bypass1and2AffectsCok2" and "Bypass4and5AffectsCok2".
        /// </summary>
        private static readonly string BsonPathBypassAffectsCok = "BypassAffectsCok";
        private static readonly string BsonPathBypass1and2AffectsCok = "Bypass1and2AffectsCok";
        private static readonly string BsonPathBypass4and5AffectsCok = "Bypass4and5AffectsCok";

        private readonly int channelNumber;

        /// <summary>
        /// Raised by the three flag setters after a value actually changes, not by IsEditable or
        /// HasChanges.
        /// </summary>
        public event Action BypassAffectsChanged;

        /// <summary>
        /// Runs once, on first use of the type, so the service locator must already return an i18n
        /// manager that can supply "SharedDictionaries_Gobal".
        /// </summary>
        static BypassAffectsCokViewModel()
        {
            resStrings = ServiceLocator.Current
                .GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal");
        }

        /// <summary>
        /// showOnlyCardBypass picks which flags are offered: either only BypassAffectsCok, preset
        /// true, or the two digital-output pairs, preset by channel. Example: channel 1 presets
        /// 1and2 true and 4and5 false, channel 2 the reverse, and any other channel leaves both
        /// false.
        /// </summary>
        public BypassAffectsCokViewModel(int channelNumber, bool showOnlyCardBypass = false)
        {
            this.channelNumber = channelNumber;

            if (showOnlyCardBypass)
            {
                // These setters raise BypassAffectsChanged here too, but no handler can be
                // attached yet.
                BypassAffectsCok = true;
                BypassAffectsCokAvailable = true;
            }
            else
            {
                Bypass1and2AffectsCokAvailable = true;
                Bypass4and5AffectsCokAvailable = true;
                Bypass1and2AffectsCok = channelNumber == 1;
                Bypass4and5AffectsCok = channelNumber == 2;
            }

            // Called last so the preset values become the baseline and HasChanges starts false.
            InitChangeDetector();
        }

        /// <summary>
        /// All three flags are written, including ones not offered in this mode.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            var basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            basisInfo.SetValue(BsonPathBypassAffectsCok + channelNumber, BypassAffectsCok);
            basisInfo.SetValue(BsonPathBypass1and2AffectsCok + channelNumber, Bypass1and2AffectsCok);
            basisInfo.SetValue(BsonPathBypass4and5AffectsCok + channelNumber, Bypass4and5AffectsCok);
        }

        public void ReadFromContainer(AtgContainer container)
        {
            var basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            // The pair fallbacks match the constructor presets, while BypassAffectsCok falls back
            // to true on every channel.
            BypassAffectsCok = basisInfo.GetValueOrFallback(BsonPathBypassAffectsCok + channelNumber, true);
            Bypass1and2AffectsCok = basisInfo.GetValueOrFallback(BsonPathBypass1and2AffectsCok + channelNumber, channelNumber == 1);
            Bypass4and5AffectsCok = basisInfo.GetValueOrFallback(BsonPathBypass4and5AffectsCok + channelNumber, channelNumber == 2);

            // The loaded values become the new baseline, so a fresh read never counts as a change.
            changeDetector.SetOriginals();
        }

        /// <summary>
        /// Referred to by name in each flag's Active attribute, so renaming it breaks that link.
        /// </summary>
        private bool _isEditable = true;
        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }

#region BypassCOK

        public bool BypassAffectsCokAvailable { get; private set; }

        private bool _bypassAffectsCok;
        [System.ComponentModel.DisplayName("lblBypassAffectsChannelOk")]
        [System.ComponentModel.Description("lblBypassAffectsChannelOk")]
        [Group("BypassCOK")]
        [Order(10)]
        [Visible("!BypassAffectsCokAvailable")]
        [Active("!IsEditable")]
        public bool BypassAffectsCok
        {
            get { return _bypassAffectsCok; }
            set
            {
                // Without this guard BypassAffectsChanged would fire on every assignment, even of
                // the same value.
                if (_bypassAffectsCok != value)
                {
                    SetProperty(ref _bypassAffectsCok, value);
                    BypassAffectsChanged?.Invoke();
                }
            }
        }

        public bool Bypass1and2AffectsCokAvailable { get; private set; }

        // Though the following two strings can be constant, they are properties protecting us against later changes
        public string Bypass1and2DisplayName => string.Format(resStrings["lblBypassDO_AffectsCh_Cok"] as string, 1, 2, channelNumber);

        /// <summary>
        /// The attributes refer to Bypass1and2DisplayName, which formats the
        /// "lblBypassDO_AffectsCh_Cok" text with 1, 2 and the channel number. That entry must be a
        /// string, or string.Format receives null and throws.
        /// </summary>
        private bool _bypass1and2AffectsCok;
        [System.ComponentModel.DisplayName("!Bypass1and2DisplayName")]
        [System.ComponentModel.Description("!Bypass1and2DisplayName")]
        [Group("BypassCOK")]
        [Order(20)]
        [Visible("!Bypass1and2AffectsCokAvailable")]
        [Active("!IsEditable")]
        public bool Bypass1and2AffectsCok
        {
            get { return _bypass1and2AffectsCok; }
            set
            {
                if (_bypass1and2AffectsCok != value)
                {
                    SetProperty(ref _bypass1and2AffectsCok, value);
                    BypassAffectsChanged?.Invoke();
                }
            }
        }

        public bool Bypass4and5AffectsCokAvailable { get; private set; }

        // Though the following two strings can be constant, they are properties protecting us against later changes
        public string Bypass4and5DisplayName => string.Format(resStrings["lblBypassDO_AffectsCh_Cok"] as string, 4, 5, channelNumber);

        /// <summary>
        /// Same pattern, formatted with 4, 5 and the channel number, e.g. 4, 5, 2 on channel 2.
        /// </summary>
        private bool _bypass4and5AffectsCok;
        [System.ComponentModel.DisplayName("!Bypass4and5DisplayName")]
        [System.ComponentModel.Description("!Bypass4and5DisplayName")]
        [Group("BypassCOK")]
        [Order(30)]
        [Visible("!Bypass4and5AffectsCokAvailable")]
        [Active("!IsEditable")]
        public bool Bypass4and5AffectsCok
        {
            get { return _bypass4and5AffectsCok; }
            set
            {
                if (_bypass4and5AffectsCok != value)
                {
                    SetProperty(ref _bypass4and5AffectsCok, value);
                    BypassAffectsChanged?.Invoke();
                }
            }
        }
#endregion
        #region HasChanges

        /// <summary>
        /// Registers the three flags and takes their current values as originals; HasChanges is set
        /// only through the callback.
        /// </summary>
        private void InitChangeDetector()
        {
            changeDetector = new ChangeDetector<BypassAffectsCokViewModel>(this);
            changeDetector.SetHasChanges = b => HasChanges = b;

            changeDetector.Add(x => x.BypassAffectsCok);
            changeDetector.Add(x => x.Bypass1and2AffectsCok);
            changeDetector.Add(x => x.Bypass4and5AffectsCok);

            changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set { SetProperty(ref _hasChanges, value); }
        }
        private bool _hasChanges;
        /// <summary>
        /// Created from the constructor, so it is not null once construction finishes.
        /// </summary>
        private ChangeDetector<BypassAffectsCokViewModel> changeDetector;
        #endregion
    }
}
