/*
 * Unlocks one or more achievements on two backends: the Asmodee user-award endpoint and the GOG
 * Galaxy stats API. execute first starts the Asmodee request without yielding on it. For GOG it
 * then requests the user's stats and polls each frame until statsRetreived is set, sets every
 * achievement, stores them, and polls again until statsStored is set. Both listeners hold this
 * command and set these public flags on success and on failure, so the coroutine finishes once
 * both callbacks arrive. OnAchievementsGranted logs the Asmodee result and one analytics event per
 * achievement.
 */
using Asmodee.Core;
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.IGAPI;
using AsmodeeNet.Foundation.IGAPI.Data;
using System.Collections;
using UnityEngine;
using solnerex.core.commands;
using iron.prefs;
using IronCanis.achievements;
using IronCanis.match;
using Source.client.enums;
using iron.iap;
using AsmodeeNet.Network.RestApi;
using solnerex.core.settings.playerPrefs.definitions;
using Utils;
using AsmodeeNet.Network;
using Galaxy.Api;

namespace iron.achievements
{
    public class SendAchievementCompleteCommand : Command
    {
        /// <summary>
        /// The single-ID constructor wraps its argument in a one-element array, so execute always
        /// loops over an array.
        /// </summary>
        IronCanis.achievements.IronAchievements[] IDs;
        public bool statsStored = false;
        public bool statsRetreived;
        /// <summary>
        /// GOG achievement keys are this prefix followed by the enum's integer value; for example,
        /// value 12 gives "iron12".
        /// </summary>
        readonly string ironAchievementPrefix = "iron";

        public SendAchievementCompleteCommand(IronCanis.achievements.IronAchievements pID)
        {
            IDs = new IronCanis.achievements.IronAchievements[]{
                pID
            };
        }

        public SendAchievementCompleteCommand(IronCanis.achievements.IronAchievements[] pIDs)
        {
            IDs = pIDs;
        }

        protected override IEnumerator execute()
        {
            // The Asmodee grant is attempted only while the OAuth gate has user details; otherwise
            // only the GOG path runs.
            if (CoreApplication.Instance.OAuthGate.UserDetails != null)
            {
                AwardData[] awards = new AwardData[IDs.Length];
                for (int i = 0; i < IDs.Length; i++)
                {
                    awards[i] = new AwardData((int)IDs[i]);
                }
                UserAwardAddEndpoint achievementsGrantEndpoint = new UserAwardAddEndpoint(awards, CoreApplication.Instance.OAuthGate);
                // The coroutine does not yield on this call; the outcome is handled in the
                // OnAchievementsGranted callback.
                achievementsGrantEndpoint.Execute(OnAchievementsGranted);
            }
            else
            {
                Debug.LogWarning("[SendAchievementCompletedCommand] User is not currently logged in, ignoring achievement unlock on Asmodee");
            }

            if (!CollectionUtil.IsEmpty(IDs))
            {
                // The flag is reset before the request so the loop below waits for this request's
                // callback.
                statsRetreived = false;
                GalaxyInstance.Stats().RequestUserStatsAndAchievements(GalaxyInstance.User().GetGalaxyID(),new GoGUserStatsAndAchievementsRetrieveListener(this));
                // This loop yields one frame per pass and ends when either retrieve callback
                // fires.
                while(!statsRetreived)
                {
                    Debug.Log (string.Format ("[SendAchievementCompleteCommand] waiting for stats. {0}", statsRetreived));
                    yield return null;
                }

                Debug.Log ("[SendAchievementCompleteCommand] retrieved stats.");

                foreach (var achivementID in IDs)
                {
                    var id = string.Format ("{0}{1}", ironAchievementPrefix, (int)achivementID);
                    statsStored = false;
                    GalaxyInstance.Stats ().SetAchievement (id);
                    Debug.Log ("Grant achievement to user " + id);
                }

                // This one call stores every achievement set above; the store listener then sets
                // statsStored.
                GalaxyInstance.Stats().StoreStatsAndAchievements(new GogStatsAndAchievementsStoreListener(this));
                while(!statsStored)
                {
                    Debug.Log (string.Format ("[SendAchievementCompleteCommand] waiting for stats stored. {0}", statsStored));
                    yield return null;
                }
                Debug.Log (string.Format ("[SendAchievementCompleteCommand] stats stored. {0}", statsStored));
            }
        }

        void OnAchievementsGranted(WebError error)
        {
            // On error, the method returns before the grant log and the analytics events.
            if (error != null)
            {
                // If Asmodee cannot find the achievement, it is likely because
                // the achievement has not been created on the dev portal OR
                // the achievement status is 'Draft' and not 'active'
                Debug.LogError("If Asmodee cannot find the achievement, it is likely because the achievement has not been created on the dev portal OR the achievement status is 'Draft' and not 'active'");
                return;
            }

            Debug.Log(string.Format("Asmodee : Achievement {0} granted to user {1}", Utils.StringUtil.JoinString(IDs, ","), CoreApplication.Instance.OAuthGate.UserDetails.UserId));

            // Log an event for each achievement
            foreach (var a in IDs)
                AnalyticsEvents.LogAchievementUnlockEvent(a.ToString(), null);
        }

        /// <summary>
        /// Both of its callbacks set the command's statsRetreived, which releases the first wait
        /// loop in execute.
        /// </summary>
        public class GoGUserStatsAndAchievementsRetrieveListener : IUserStatsAndAchievementsRetrieveListener
        {
            SendAchievementCompleteCommand command;

            public GoGUserStatsAndAchievementsRetrieveListener (SendAchievementCompleteCommand c)
            {
                command = c;
            }

            public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
            {
                Debug.Log(string.Format("[GoGUserStatsAndAchievementsRetrieveListener] OnUserStatsAndAchievementsRetrieveSuccess({0})",userID));
                command.statsRetreived = true;
            }

            public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener.FailureReason failureReason)
            {
                Debug.Log(string.Format("[GoGUserStatsAndAchievementsRetrieveListener] OnUserStatsAndAchievementsRetrieveFailure({0}, {1})",userID,failureReason));
                command.statsRetreived = true;
            }

        }
    }
}
