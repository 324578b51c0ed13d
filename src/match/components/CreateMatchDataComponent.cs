/*
 * Holds the settings chosen while creating a match, such as player count, expansion flags, friend
 * and live game flags and house selection. The setters mark the component dirty, most of them only
 * when the value really changes. The constructor starts at six players with both expansions off.
 */
using solnerex.core.data.composition;

namespace iron.match.components
{
    public class CreateMatchDataComponent : VersionedDataComponent
    {
        /// <summary>
        /// A plain public field; writing to it doesn't call markDirty.
        /// </summary>
        public bool Vassals;
        /// <summary>
        /// True only when both expansion flags are false.
        /// </summary>
        public bool NoExpansions => !DanceWithDragonsOn && !FeastForCrowsOn;
        public int PlayerCount { get; private set; }
        public bool DanceWithDragonsOn { get; private set; }
        public bool FeastForCrowsOn { get; private set; }
        public bool IsFriendGame { get; private set; }
        public bool IsLiveGame { get; private set; }
        public bool IsHouseSelectionEnabled { get; private set; } = true;

        public CreateMatchDataComponent()
        {
            // PlayerCount starts at 0, so setting 6 always marks the new component dirty.
            UpdateWith(6);
            UpdateWith(false, false);
        }

        public void UpdateWith(bool isFriendGame)
        {
            if (IsFriendGame != isFriendGame)
            {
                IsFriendGame = isFriendGame;
                markDirty();
            }
        }

        public void UpdateWith(int playerCount)
        {
            if (PlayerCount != playerCount)
            {
                PlayerCount = playerCount;
                markDirty();
            }
        }

        /// <summary>
        /// Unlike the other setters, this one marks dirty even when neither flag changes, so the
        /// constructor always ends dirty.
        /// </summary>
        public void UpdateWith(bool danceWithDragonsOn, bool feastForCrowsOn)
        {
            if (DanceWithDragonsOn != danceWithDragonsOn)
            {
                DanceWithDragonsOn = danceWithDragonsOn;
            }

            if (FeastForCrowsOn != feastForCrowsOn)
            {
                FeastForCrowsOn = feastForCrowsOn;
            }

            markDirty();
        }

        public void UpdateHouseSelectionEnabled(bool value)
        {
            if (IsHouseSelectionEnabled != value)
            {
                IsHouseSelectionEnabled = value;
                markDirty();
            }
        }

        public void UpdateIsLiveGame(bool isLiveGame)
        {
            if (IsLiveGame != isLiveGame)
            {
                IsLiveGame = isLiveGame;
                markDirty();
            }
        }
    }
}
