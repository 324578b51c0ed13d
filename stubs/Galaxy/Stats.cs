// Stand-in for the store SDK (Galaxy.Api): the user's stats and achievements, kept in-process and answered at once.
using System.Collections.Generic;

namespace Galaxy.Api
{
    /// <summary>
    /// Stats and achievements live in process memory, and each listener is called synchronously
    /// inside the request, whereas Galaxy answers later through callbacks delivered by ProcessData;
    /// a successful retrieve also copies stored achievements into the pending set.
    /// </summary>
    public class GalaxyID
    {
        public readonly ulong Value;

        public GalaxyID(ulong value)
        {
            Value = value;
        }

        public override bool Equals(object other) => other is GalaxyID id && id.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString();
    }

    public abstract class IUserStatsAndAchievementsRetrieveListener
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED
        }

        public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);
        public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);
    }

    public abstract class IStatsAndAchievementsStoreListener
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED
        }

        public abstract void OnUserStatsAndAchievementsStoreSuccess();
        public abstract void OnUserStatsAndAchievementsStoreFailure(FailureReason failureReason);
    }

    public class IStats
    {
        private readonly HashSet<string> stored = new HashSet<string>();
        private readonly HashSet<string> set = new HashSet<string>();
        private bool retrieved;

        /// <summary>
        /// Only the signed-in user's stats can be retrieved.
        /// </summary>
        public void RequestUserStatsAndAchievements(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener listener)
        {
            if (!GalaxyInstance.User().SignedIn() || !userID.Equals(GalaxyInstance.User().GetGalaxyID()))
            {
                listener.OnUserStatsAndAchievementsRetrieveFailure(userID, IUserStatsAndAchievementsRetrieveListener.FailureReason.FAILURE_REASON_UNDEFINED);
                return;
            }
            retrieved = true;
            set.UnionWith(stored);
            listener.OnUserStatsAndAchievementsRetrieveSuccess(userID);
        }

        /// <summary>
        /// Unlocks the achievement locally; it is kept only once stored.
        /// </summary>
        public void SetAchievement(string name)
        {
            set.Add(name);
        }

        public bool GetAchievement(string name) => stored.Contains(name);

        public void StoreStatsAndAchievements(IStatsAndAchievementsStoreListener listener)
        {
            if (!retrieved)
            {
                listener.OnUserStatsAndAchievementsStoreFailure(IStatsAndAchievementsStoreListener.FailureReason.FAILURE_REASON_UNDEFINED);
                return;
            }
            stored.UnionWith(set);
            listener.OnUserStatsAndAchievementsStoreSuccess();
        }
    }
}
