namespace ALVATIA.Map
{
	/// <summary>
	/// Wraps an integer id with flags for zero and positive values.
	/// </summary>
	public class ID
	{
		private readonly int _id;

		public ID()
		{
		}

		public ID(int i)
		{
		}

		public int Id { get; }
		public bool IsZero { get; }
		public bool NotZero { get; }
		public bool IsPositive { get; }
	}
}
