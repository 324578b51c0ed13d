using System;

namespace iron.match.sequences
{
	/// <summary>
	/// Marks the constructor (or static method taking id, name and commands) that builds the
	/// command of the sequences of that name; one constructor may serve several names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = true)]
	public class SequenceCommandConstructorAttribute : Attribute
	{
		public SequenceCommandConstructorAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
