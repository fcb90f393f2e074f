using System;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    public static class Waiting
    {
        /// <summary>
        /// Runs the main-thread queue until the condition holds, for ten seconds at most, and
        /// asserts that it holds.
        /// </summary>
        public static async Task For(Func<bool> aCondition)
        {
            for (int i = 0; i < 200 && !aCondition(); i++)
            {
                MainThreadQueue.RunPending();
                await Task.Delay(50);
            }
            Assert.True(aCondition());
        }
    }
}
