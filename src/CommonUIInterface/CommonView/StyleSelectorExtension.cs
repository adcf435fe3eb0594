/*
 * XAML markup extension that supplies a ResourceDictionary by key from an IStyleContainer, which
 * it resolves through the service locator when it is constructed. When no container resolves, or
 * the container returns null for the key, it returns a new empty ResourceDictionary so that XAML
 * loading still gets a value.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace CommonUIInterface.CommonView
{
    [MarkupExtensionReturnType(typeof(ResourceDictionary))]
    public class StyleSelectorExtension : MarkupExtension
    {
        private string _key;
        private IStyleContainer container;

        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public StyleSelectorExtension(string key)
        {
            _key = key;

            // Any locator exception is swallowed and leaves container null, which sends
            // ProvideValue to the empty-dictionary path.
            try
            {
                container = CommonServiceLocator.ServiceLocator.Current.GetInstance<IStyleContainer>();
            }
            catch
            {
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (container != null)
            {
                // The Key property is read here rather than the constructor argument, so a Key set
                // after construction wins.
                return container.GetStyle(Key) ?? new ResourceDictionary();
            }

            return new ResourceDictionary();
        }
    }


}
