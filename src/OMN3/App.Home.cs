using System;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using TelreTra.Interfaces;

namespace OMN3
{
    public partial class App
    {
        static App()
        {
            IoC.GetInstance = (aType, aKey) => serviceProvider?.GetService(aType);
        }

        /// <summary>
        /// The print window the home page's printer button opens; null when none is registered.
        /// </summary>
        public static IPrintWindow rtbPrinter => serviceProvider?.GetService<IPrintWindow>();
    }
}
