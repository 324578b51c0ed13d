/*
 * Holds the state of one player slot while a match is being created: empty, AI, friend, vassal,
 * placeholder or named player, plus house, image and a friend-game flag. Each SetAs method
 * switches the slot to one kind by clearing the other kinds' flags, and each marks the component
 * dirty so its version moves. Reset puts the slot back to empty with no house and no AI level.
 */
namespace iron.match.create.components
{
    using Canis.attributes;
    using com.daysofwonder;
    using Canis.utils.complex;
    using Canis.utils.localization;
    using solnerex.core.data.composition;
    using IronCanis.data;
    using solnerex.util;

    public class PlayerSlotData : VersionedDataComponent
    {
        bool empty;
        FamilyHouses house = FamilyHouses.Invalid;
        public bool IsFriendGame { get; private set; }
        int aiLevel;
        bool isVassal;
        bool playerPlaceholder;
        string name;
        bool isLocalPlayer;
        bool isFriend;
        Player friendPlayer;
        string image;


        public PlayerSlotData()
        {
            Reset();
        }

        public void Reset()
        {
            empty = true;
            aiLevel = -1;
            playerPlaceholder = false;
            // An empty slot is named "create.addplayer". Reset leaves isFriend, friendPlayer and
            // IsFriendGame as they were.
            name = "create.addplayer";

            image = null;
            isVassal = false;
            isLocalPlayer = false;
            house = FamilyHouses.Invalid;
            markDirty();
        }

        public bool Empty { get { return empty; } }
        public FamilyHouses House { get { return house; } }
        public int AILevel { get { return aiLevel; } }
        /// <summary>
        /// Any aiLevel of 0 or above counts as AI and -1 marks a human or empty slot; SetAsVassal
        /// uses 0, so vassal slots count as AI too.
        /// </summary>
        public bool IsAI { get { return aiLevel >= 0; } }
        public bool IsVassal { get { return isVassal; } }
        public bool PlayerPlaceholder { get { return playerPlaceholder; } }
        public string Name { get { return name; } }
        public bool IsLocalPlayer { get { return isLocalPlayer; } }
        public bool IsFriend { get { return isFriend; } }
        public Player FriendPlayer { get { return friendPlayer; } }

        /// <summary>
        /// Only this setter skips markDirty when the value is unchanged.
        /// </summary>
        public string Image
        {
            get { return image; }
            set
            {
                if (image != value)
                {
                    image = value;
                    markDirty();
                }
            }
        }

        /// <summary>
        /// SetFriendGame and SetHouse mark dirty even when the value is unchanged.
        /// </summary>
        public void SetFriendGame(bool isFriendGame)
        {
            IsFriendGame = isFriendGame;
            markDirty();
        }

        public void SetAsAI(int aiLevel)
        {
            empty = false;
            playerPlaceholder = false;
            this.aiLevel = aiLevel;
            isVassal = false;
            isFriend = false;
            friendPlayer = null;
            // Only levels 1 to 3 set a name; any other level keeps the earlier name, for example
            // "create.addplayer" after Reset.
            switch (aiLevel)
            {
            case 1: name = L.LT("ai.easy"); break;
            case 2: name = L.LT("ai.medium"); break;
            case 3: name = L.LT("ai.hard"); break;
            }
            markDirty();
        }

        /// <summary>
        /// player must not be null, since its Name is read.
        /// </summary>
        public void SetAsFriend(Player player)
        {
            empty = false;
            playerPlaceholder = false;
            aiLevel = -1;
            isVassal = false;
            isFriend = true;
            friendPlayer = player;
            name = player.Name;
            markDirty();
        }
        
        public void SetAsVassal()
        {
            empty = false;
            playerPlaceholder = false;
            // A vassal slot has aiLevel 0 and isVassal true, so both IsAI and IsVassal report
            // true.
            aiLevel = 0;
            isVassal = true;
            isFriend = false;
            friendPlayer = null;
            name = "vassal";
            markDirty();
        }

        public void SetHouse(FamilyHouses pHouse)
        {
            house = pHouse;
            markDirty();
        }

        public void SetAsPlayerPlaceholder()
        {
            empty = false;
            playerPlaceholder = true;
            aiLevel = -1;
            isVassal = false;
            isFriend = false;
            friendPlayer = null;
            name = "generic.defaultPlayerName";
            markDirty();
        }

        /// <summary>
        /// Only this method sets isLocalPlayer; the other SetAs methods leave it as it was, and
        /// only Reset clears it.
        /// </summary>
        public void SetAsPlayer(string name, bool localPlayer)
        {
            empty = false;
            playerPlaceholder = false;
            aiLevel = -1;
            isVassal = false;
            friendPlayer = null;
            isFriend = false;
            this.name = name;
            isLocalPlayer = localPlayer;
            markDirty();
        }
    }
}
