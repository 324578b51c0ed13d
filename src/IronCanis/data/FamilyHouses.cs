namespace IronCanis.data
{
	/// <summary>
	/// The houses (factions) of the game. Names that the code spells two ways stand for one value;
	/// a value prints as its first name, as long as the values stand in rising order (Invalid, read unsigned, last).
	/// </summary>
	public enum FamilyHouses
	{
		None = 0,
		NoHouse = None,
		none = None,
		Stark = 1,
		Starks = Stark,
		Lannister,
		Lannisters = Lannister,
		Baratheon,
		Baratheons = Baratheon,
		Greyjoy,
		Greyjoys = Greyjoy,
		Tyrell,
		Tyrells = Tyrell,
		Martell,
		Martells = Martell,
		Arryn,
		Arryns = Arryn,
		Targaryen,
		Tully,
		Neutral,
		NeutralForces = Neutral,
		Independent,
		Enrage,
		Khan,
		Tavern,
		Theatre,
		College,
		Observatory,
		Palace,
		Invalid = -1,
		Error = Invalid,
	}
}
