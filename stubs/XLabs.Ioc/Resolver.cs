// Stand-in for the XLabs service resolver (XLabs.Ioc.Resolver). It keeps no services of its own: it
// hands each request on to the program's container, which the program sets as ServiceProvider.
using System;

namespace XLabs.Ioc
{
    public static class Resolver
    {
        /// <summary>
        /// The program's container; Resolve asks it.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The service of type T from the program's container; throws when no container is set or
        /// it holds no such service.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            if (ServiceProvider == null)
            {
                throw new InvalidOperationException("No container is set: set Resolver.ServiceProvider first.");
            }

            return ServiceProvider.GetService(typeof(T)) as T
                ?? throw new InvalidOperationException("No service of type " + typeof(T).FullName + " is registered.");
        }
    }
}
