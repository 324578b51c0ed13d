/*
 * Picks the list of selectable houses for a match from the player count and expansion flags. Every
 * list begins with FamilyHouses.None.
 */
using IronCanis.data;

namespace gamelib.match.create
{
	public class MatchTypeHouseAvailability
	{
		private static FamilyHouses[] threePlayer =
		{
			FamilyHouses.None, FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon
		};

		private static FamilyHouses[] fourPlayer =
		{
			FamilyHouses.None, FamilyHouses.Stark, FamilyHouses.Greyjoy, FamilyHouses.Lannister, FamilyHouses.Baratheon
		};

		private static FamilyHouses[] fivePlayer =
		{
			FamilyHouses.None, FamilyHouses.Stark, FamilyHouses.Greyjoy, FamilyHouses.Lannister, FamilyHouses.Baratheon,
			FamilyHouses.Tyrell
		};

		private static FamilyHouses[] sixPlayer =
		{
			FamilyHouses.None, FamilyHouses.Stark, FamilyHouses.Greyjoy, FamilyHouses.Lannister, FamilyHouses.Baratheon,
			FamilyHouses.Tyrell, FamilyHouses.Martell
		};

		private static FamilyHouses[] affc =
		{
			FamilyHouses.None, FamilyHouses.Stark, FamilyHouses.Baratheon, FamilyHouses.Lannister, FamilyHouses.Arryn
		};


		public static FamilyHouses[] GetAvailableHouses(int playerCount, bool affcEnabled = false, bool adwdEnabled = false)
		{
			// The affc flag takes precedence over adwdEnabled and playerCount, and adwdEnabled
			// over playerCount.
			if (affcEnabled) return affc;
			if (adwdEnabled) return sixPlayer;

			// Counts 1 to 3 share the three-player list. Any other count not listed, including 0,
			// negatives and 7 or more, gets sixPlayer. For example, 4 with no flags returns None,
			// Stark, Greyjoy, Lannister, Baratheon.
			switch (playerCount)
			{
				case 1:
				case 2:
				case 3:
					return threePlayer;
				case 4:
					return fourPlayer;
				case 5:
					return fivePlayer;
				default:
					// The shared static arrays are returned directly, so a caller that writes into
					// one changes every later result.
					return sixPlayer;
			}
		}
	}
}
