using System;
using System.Collections.Generic;
using System.Reflection;
using Canis.messages.effect;
using solnerex.core.commands;
using UnityEngine;

namespace solnerex.core.match.commands
{
	/// <summary>
	/// Builds the command of a message with the constructor marked [MessageCommandConstructor] for
	/// its type. A played effect is built from the effect it carries. Messages that the ignore
	/// predicate names, and messages no command takes, give no command.
	/// </summary>
	public class MessageCommands
	{
		private static Dictionary<Type, ConstructorInfo> byMessageType;

		private readonly Func<object, bool> ignored;

		public MessageCommands(Func<object, bool> ignored)
		{
			this.ignored = ignored;
		}

		public Command Create(object message)
		{
			if (message is EffectPlayed played)
			{
				message = played.EffectMessage;
			}
			if (message == null || ignored(message))
			{
				return null;
			}
			byMessageType ??= findConstructors();
			for (Type type = message.GetType(); type != null; type = type.BaseType)
			{
				if (byMessageType.TryGetValue(type, out ConstructorInfo constructor))
				{
					return (Command)constructor.Invoke(new[] { message });
				}
			}
			Debug.Log("No command for message " + message.GetType().Name);
			return null;
		}

		private static Dictionary<Type, ConstructorInfo> findConstructors()
		{
			var found = new Dictionary<Type, ConstructorInfo>();
			foreach (Type type in typeof(MessageCommands).Assembly.GetTypes())
			{
				foreach (ConstructorInfo constructor in type.GetConstructors())
				{
					var mark = constructor.GetCustomAttribute<MessageCommandConstructorAttribute>();
					if (mark == null)
					{
						continue;
					}
					Type messageType = constructor.GetParameters()[0].ParameterType;
					if (mark.IsOverride || !found.ContainsKey(messageType))
					{
						found[messageType] = constructor;
					}
				}
			}
			return found;
		}
	}
}
