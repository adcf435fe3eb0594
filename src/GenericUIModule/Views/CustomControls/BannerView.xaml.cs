/*
 * Shows a banner whose background colour, border colour and icon follow the Level dependency
 * property. The view is its own data context, and the three derived properties are computed from
 * Level on every read, with no change notification of their own. BannerLevelPropertyDescriptor
 * gives code access to value-change subscription for Level.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;

namespace GenericUIModule.Views.CustomControls
{
    /// <summary>
    /// Interaction logic for BannerView.xaml
    /// </summary>
    public partial class BannerView
    {
        /// <summary>
        /// Registered as "Level" to match the CLR wrapper below, with no metadata, so the default
        /// is the enum's default value and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty BannerLevelProperty =
            DependencyProperty.Register("Level", typeof(BannerLevel),
                typeof(BannerView));


        public readonly DependencyPropertyDescriptor BannerLevelPropertyDescriptor;

        private readonly GlobalResourceDictionary _globalResourceDictionary = new();

        public BannerView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control itself, so they reach Level and
            // the derived banner properties directly.
            DataContext = this;
            BannerLevelPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(BannerLevelProperty,
                typeof(BannerView));
        }


        public BannerLevel Level
        {
            get => (BannerLevel)GetValue(BannerLevelProperty);
            set => SetValue(BannerLevelProperty, value);
        }

        /// <summary>
        /// Config and Info share the same colours, and any value not listed falls back to them.
        /// </summary>
        public string BannerBackgroundColor => Level switch
        {
            BannerLevel.Config => "#FFC9DAEC",
            BannerLevel.Info => "#FFC9DAEC",
            BannerLevel.Warning => "LightYellow",
            BannerLevel.Error => "#FFFBC6C6",
            _ => "#FFC9DAEC"
        };

        public string BannerBorderColor => Level switch
        {
            BannerLevel.Config => "#3E78B3",
            BannerLevel.Info => "#3E78B3",
            BannerLevel.Warning => "#FFE8B159",
            BannerLevel.Error => "#cc4c33",
            _ => "#3E78B3"
        };

        /// <summary>
        /// Each read looks the icon up by key, and because of the "as" casts a missing resource, or
        /// one that is not an ImageSource, gives null rather than an exception.
        /// </summary>
        public ImageSource BannerIcon => Level switch
        {
            BannerLevel.Config => _globalResourceDictionary["ico_config"] as ImageSource,
            BannerLevel.Info => _globalResourceDictionary["ico_info"] as ImageSource,
            BannerLevel.Warning => _globalResourceDictionary["ico_warning"] as ImageSource,
            BannerLevel.Error => _globalResourceDictionary["ico_error"] as ImageSource,
            _ => _globalResourceDictionary["ico_info"] as ImageSource
        };
    }
}
