namespace TelreTra.Helpers
{
	/// <summary>
	/// Hemisphere of a latitude.
	/// </summary>
	public enum LatitudLocation
	{
		North,
		South
	}
}
