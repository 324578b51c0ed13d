/*
 * Holds one achievement's display values as a versioned data component; the constructor sets every
 * property, and all of them are read-only from outside.
 */
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.achievements
{
	public class IronAchievementData : VersionedDataComponent
	{
		public string Name { get; private set; }
		public string Description { get; private set; }
		public bool Complete { get; private set; }
		public Sprite Image { get; private set; }
		/// <summary>
		/// When true, the renderer shows localized placeholder text instead of Description.
		/// </summary>
		public bool Hidden { get; private set; }

		public IronAchievementData (string pName, string pDescription, Sprite pImage, bool pComplete, bool pHidden)
		{
			Name = pName;
			Description = pDescription;
			Image = pImage;
			Complete = pComplete;
			Hidden = pHidden;
		}
	}
}
