/*
 * Contract with a settable orientation string, a synchronous and an awaitable shutdown, and a call
 * that opens battery optimization settings.
 */
using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
   public interface IXFService
   {
      string CurrentOrientation { get; set; }

      void ShutDown();

      Task FastShutDown();

      void OpenBatteryOptimizationSettings();
   }
}
