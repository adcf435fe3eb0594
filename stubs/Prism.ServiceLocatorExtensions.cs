// Stand-in for Prism's ServiceLocatorExtensions (Prism library, not served here; they extend the
// CommonServiceLocator, in its namespace): TryResolve answers null where the locator cannot resolve.
// Written on IServiceProvider, which the locator implements, so this project needs no package for it.
using System;

namespace CommonServiceLocator
{
    public static class ServiceLocatorExtensions
    {
        public static T TryResolve<T>(this IServiceProvider locator) where T : class
        {
            try
            {
                return locator.GetService(typeof(T)) as T;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
