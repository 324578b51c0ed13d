/*
 * Fills one leaderboard row from its model in dirtyUpdate, writing the rank, name and score as
 * text and loading the player's avatar by id into the image.
 */
using AsmodeeNet.Foundation;
using solnerex;
using iron.asmodee.leaderboards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.asmodee
{
    public class LeaderboardPlayer : VersionedSubscriber<LeaderboardPlayerDataComponent>
    {
        [SerializeField]
        private TMP_Text rank = default;

        [SerializeField]
        private TMP_Text name = default;

        [SerializeField]
        private TMP_Text score = default;

        [SerializeField]
        private Image avatar = default;

		protected override void dirtyUpdate()
		{
			rank.text = model.Rank.ToString();
            name.text = model.Name;
            score.text = model.Score.ToString();
            // The avatar arrives through a callback. On failure, the callback only logs a warning
            // with the player id and changes nothing else here.
            CoreApplication.Instance.AvatarManager.LoadPlayerAvatar(model.Id, avatar, delegate (bool success)
            {
                if (!success)
                {
                    UnityEngine.Debug.LogWarningFormat("Failed to load avatar for user {0}", model.Id);
                }
            });
        }
    }
}
