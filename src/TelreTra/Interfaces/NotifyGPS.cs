/*
 * Parameterless notification delegates for location, GPS status and tracklog changes, plus one
 * that carries a downloaded file name.
 */
namespace TelreTra.Interfaces
{
   public delegate void NotifyLocationChanged();

   public delegate void NotifyGPSStatusChanged();

   public delegate void NotifyTracklogUpdated();

   public delegate void NotifyTracklogStatusChanged();

   public delegate void QuadDownloaded(string fileName);
}
