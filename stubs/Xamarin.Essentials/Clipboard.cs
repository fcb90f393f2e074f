// Stand-in for Xamarin.Essentials.Clipboard, whose netstandard build throws on this OS: the text
// copied is held.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        private static string _text;

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }
    }
}
