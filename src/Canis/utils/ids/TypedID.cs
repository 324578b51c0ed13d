using System;
using System.Globalization;

namespace Canis.utils.ids
{
	/// <summary>
	/// A numeric id of one kind (entity, account, game, ...): two ids are equal when they are of the
	/// same kind and hold the same number.
	/// </summary>
	public abstract class TypedID : IEquatable<TypedID>
	{
		public readonly long _ID;

		protected TypedID(long id)
		{
			_ID = id;
		}

		protected TypedID(string id) : this(long.Parse(id, CultureInfo.InvariantCulture))
		{
		}

		public bool Equals(TypedID other)
		{
			return other is not null && other.GetType() == GetType() && other._ID == _ID;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TypedID);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(GetType(), _ID);
		}

		public override string ToString()
		{
			return _ID.ToString(CultureInfo.InvariantCulture);
		}

		public static explicit operator long(TypedID id) => id._ID;

		public static bool operator ==(TypedID left, TypedID right)
		{
			return left is null ? right is null : left.Equals(right);
		}

		public static bool operator !=(TypedID left, TypedID right)
		{
			return !(left == right);
		}
	}
}
