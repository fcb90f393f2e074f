// Stand-in for Xamarin.Essentials.Launcher, whose netstandard build throws on this OS: there is no
// browser here, so the address that would open is printed.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"open {uri}");
            return Task.CompletedTask;
        }
    }
}
