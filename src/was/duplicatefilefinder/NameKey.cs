using System;
using System.Collections.Generic;

namespace was.duplicatefilefinder
{
	/// <summary>
	/// Groups files by name: two keys are equal when their values are equal, and the hash is the
	/// FNV-1a hash of the value's text.
	/// </summary>
	public class NameKey<T>
	{
		public NameKey(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }

		public override bool Equals(object obj)
		{
			var other = obj as NameKey<T>;
			return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return unchecked((int)Fnv1aHasher.Fnv1aHash(Convert.ToString(Value)));
		}
	}
}
