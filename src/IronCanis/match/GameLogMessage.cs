using System;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.json;
using Canis.utils.ids;
using Canis.utils.localization;
using IronCanis.data;
using IronCanis.data.attributes;

namespace IronCanis.match
{
	/// <summary>
	/// An entry of the game log, held as attributes (text, type, players, ...). The With methods
	/// give a copy with one attribute changed.
	/// </summary>
	public class GameLogMessage : MutableAttributes
	{
		private static readonly Random random = new Random();

		public GameLogMessage()
		{
		}

		/// <summary>
		/// The entry read back from its serialized attributes (keys the game does not know are dropped).
		/// </summary>
		public GameLogMessage(SerializableAttributes serialized)
		{
			foreach (var (key, value) in serialized)
			{
				AttributeDefinition definition = AttributeDefinitions.Find(key);
				if (definition != null)
				{
					Set(definition.FromJSON(value));
				}
			}
		}

		/// <summary>
		/// Cuts the flavor text to what a chat message holds.
		/// </summary>
		public void Truncate()
		{
			string flavor = GetFlavor();
			if (flavor != null && flavor.Length > MaxFlavorLength)
			{
				Set(IronAttributes.GameLogFlavor.Factory(flavor.Substring(0, MaxFlavorLength)));
			}
		}

		private const int MaxFlavorLength = 256;

		public int GetVersion() => GetAttribute(IronAttributes.GameLogVersion).Value ?? 0;

		/// <summary>
		/// The kind of entry; an entry without one counts as public.
		/// </summary>
		public LogTypes GetLogType()
		{
			return GetAttribute(IronAttributes.LogType).Value ?? LogTypes.Public;
		}

		public int GetID() => GetAttribute(IronAttributes.GameLogID).Value ?? 0;

		public AccountID GetRequester() => GetAttribute(IronAttributes.GameLogRequester).Value;

		public AccountID GetReceiver() => GetAttribute(IronAttributes.GameLogReceiver).Value;

		public string GetFlavor() => GetAttribute(IronAttributes.GameLogFlavor).Value;

		/// <summary>
		/// The key of the entry's text.
		/// </summary>
		public string GetText() => GetAttribute(IronAttributes.LogText).Value?.DisplayText;

		/// <summary>
		/// The houses the entry names, in the order its text names them.
		/// </summary>
		public List<FamilyHouses> GetLogPlayers() => GetAttribute(IronAttributes.GameLogPlayers).Value;

		public EntityID GetRegion() => GetAttribute(IronAttributes.EntityIDAttribute).Value ?? EntityID.Empty;

		public bool IsReconnect() => GetAttribute(IronAttributes.IsReconnect).Value == true;

		public GameLogMessage WithID(int id) => with(IronAttributes.GameLogID.Factory(id));

		public GameLogMessage WithRandomID() => WithID(random.Next());

		public GameLogMessage WithRequester(AccountID requester) => with(IronAttributes.GameLogRequester.Factory(requester));

		public GameLogMessage WithReceiver(AccountID receiver) => with(IronAttributes.GameLogReceiver.Factory(receiver));

		public GameLogMessage WithRegion(EntityID region) => with(IronAttributes.EntityIDAttribute.Factory(region));

		public GameLogMessage WithLogText(string key, TextVariables vars) => with(IronAttributes.LogText.Factory(new LocalizableTextVariables(key, vars)));

		/// <summary>
		/// The entry with a text already shown as it stands (not a key).
		/// </summary>
		public GameLogMessage WithLogText(string text) => with(IronAttributes.LogText.Factory(new LocalizableText(text)));

		public GameLogMessage WithLogType(LogTypes logType) => with(IronAttributes.LogType.Factory(logType));

		public GameLogMessage WithVersion(int version) => with(IronAttributes.GameLogVersion.Factory(version));

		public GameLogMessage WithRound(int round) => with(IronAttributes.Round.Factory(round));

		public GameLogMessage WithFlavor(string flavor) => with(IronAttributes.GameLogFlavor.Factory(flavor));

		public GameLogMessage WithIsReconnect(bool isReconnect) => with(IronAttributes.IsReconnect.Factory(isReconnect));

		/// <summary>
		/// Entries holding the same values are one entry, so a log delivered twice is held once.
		/// </summary>
		public override bool Equals(object obj) => obj is GameLogMessage other && other.values() == values();

		public override int GetHashCode() => values().GetHashCode();

		private string values() => JSON.ToJSON(this.Where(attribute => attribute.Value != null).OrderBy(attribute => attribute.Name).Select(attribute => new[] { attribute.Name, attribute.Value }));

		private GameLogMessage(ReadOnlyAttributes source) : base(source)
		{
		}

		private GameLogMessage with(IAttribute attribute)
		{
			var copy = new GameLogMessage(this);
			copy.Set(attribute);
			return copy;
		}
	}
}
