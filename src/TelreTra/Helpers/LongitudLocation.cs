namespace TelreTra.Helpers
{
	/// <summary>
	/// Hemisphere of a longitude.
	/// </summary>
	public enum LongitudLocation
	{
		East,
		West
	}
}
