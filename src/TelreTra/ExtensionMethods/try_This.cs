using System;

namespace TelreTra.ExtensionMethods
{
    public static class try_This
    {
        /// <summary>
        /// Runs the action, and the fallback instead when the action throws.
        /// </summary>
        public static void Try(Action aAction, Action aOnError)
        {
            try
            {
                aAction();
            }
            catch (Exception)
            {
                aOnError();
            }
        }
    }
}
