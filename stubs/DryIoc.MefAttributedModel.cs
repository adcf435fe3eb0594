// Stand-in for DryIoc.MefAttributedModel (not served here): switches the container to MEF's attributed
// model and registers the [Export]ed classes of assemblies. System.ComponentModel.Composition does the
// work ([Export], [ImportingConstructor], [Import], [ImportMany], Lazy<T>, metadata, PartCreationPolicy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc.MefAttributedModel
{
    public static class AttributedModel
    {
        public static IContainer WithMefAttributedModel(this IContainer container)
        {
            ((Container)container).MefAttributedModel = true;
            return container;
        }

        /// <summary>Registers every exported class of the assemblies. Types that cannot be loaded here are skipped, as are parts that cannot be described.</summary>
        public static void RegisterExports(this IRegistrator registrator, IEnumerable<Assembly> assemblies)
        {
            var container = (Container)registrator;
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exception)
                {
                    types = exception.Types.Where(t => t != null).ToArray();
                }

                container.AddParts(types);
            }
        }
    }
}
