namespace ALVATIA.Map
{
	/// <summary>
	/// Wraps an integer id with flags for zero and positive values. Two ids are equal when their
	/// values are.
	/// </summary>
	public class ID
	{
		private readonly int _id;

		public ID()
		{
		}

		public ID(int i)
		{
			_id = i;
		}

		public int Id { get => _id; }
		public bool IsZero { get => _id == 0; }
		public bool NotZero { get => _id != 0; }
		public bool IsPositive { get => _id > 0; }

		/// <summary>
		/// The folder of the item that has this id.
		/// </summary>
		public string Path { get; set; }

		/// <summary>
		/// The folder and the id together, e.g. LiveMarkers/12.
		/// </summary>
		public string PathAndFile => $"{Path}/{_id}";

		public override bool Equals(object obj) => obj is ID other && other._id == _id;

		public override int GetHashCode() => _id;

		public static bool operator ==(ID a, ID b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(ID a, ID b) => !(a == b);

		public override string ToString() => _id.ToString();
	}
}
