namespace OMN3.Core
{
    public static class Global
    {
        /// <summary>
        /// Puts the text on the clipboard.
        /// </summary>
        public static void CopyToClipboard(string aText)
        {
            Xamarin.Essentials.Clipboard.SetTextAsync(aText);
        }
    }
}
