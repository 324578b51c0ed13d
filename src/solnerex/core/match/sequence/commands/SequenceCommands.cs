/*
 * Creates sequence commands by name from a registry found by reflection. Unnamed or unregistered
 * sequences fall back to the subclass's Generic. The registry is static, so it is scanned once, on
 * the first Create of any subclass, and then shared by all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Canis.attributes;
using Canis.utils.ids;
using iron.match.sequences;
using solnerex.core.commands;

namespace solnerex.core.match.sequence.commands
{
	/// <summary>
	/// Builds the command of a sequence by its name: the constructor (or static method) marked
	/// [SequenceCommandConstructor(name)], else the game's generic sequence.
	/// </summary>
	public abstract class SequenceCommands
	{
		/// <summary>
		/// Maps each marked name to a delegate that calls the marked constructor or static method
		/// with (id, name, sequence). It stays null until the first Create.
		/// </summary>
		private static Dictionary<string, Func<SequenceID, string, IList<Command>, SequenceCommand>> byName;

		public SequenceCommand Create(SequenceID id, string name, ReadOnlyAttributes attributes, IList<Command> sequence)
		{
			byName ??= findConstructors();
			SequenceCommand command = name != null && byName.TryGetValue(name, out var create)
				? create(id, name, sequence)
				: Generic(id, name, attributes, sequence);
			// Attributes are set after construction in both branches, so a registered command gets
			// them even though its constructor does not take them.
			command.Attributes = attributes;
			return command;
		}

		protected abstract SequenceCommand Generic(SequenceID id, string name, ReadOnlyAttributes attributes, IList<Command> sequence);

		private static Dictionary<string, Func<SequenceID, string, IList<Command>, SequenceCommand>> findConstructors()
		{
			var found = new Dictionary<string, Func<SequenceID, string, IList<Command>, SequenceCommand>>();
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			foreach (Type type in typeof(SequenceCommands).Assembly.GetTypes())
			{
				foreach (MethodBase method in type.GetConstructors(flags).Cast<MethodBase>().Concat(type.GetMethods(flags)))
				{
					foreach (var mark in method.GetCustomAttributes<SequenceCommandConstructorAttribute>())
					{
						// When two members carry the same name, the one scanned later replaces the
						// earlier.
						found[mark.Name] = (id, name, sequence) => (SequenceCommand)(method is ConstructorInfo constructor
							? constructor.Invoke(new object[] { id, name, sequence })
							: method.Invoke(null, new object[] { id, name, sequence }));
					}
				}
			}
			return found;
		}
	}
}
