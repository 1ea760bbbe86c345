using System.Collections.Generic;

namespace was.duplicatefilefinder
{
	/// <summary>
	/// Groups files by size: two keys are equal when their values are equal.
	/// </summary>
	public class SizeKey<T>
	{
		public SizeKey(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }

		public override bool Equals(object obj)
		{
			var other = obj as SizeKey<T>;
			return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return EqualityComparer<T>.Default.GetHashCode(Value);
		}
	}
}
