/*
 * Shows a slot's avatar: a friend slot uses the friend's player, the local player's slot uses the
 * authenticated player, and any other slot returns to the sprite the Image held at start.
 */
using AsmodeeNet.Foundation;
using com.daysofwonder;
using iron.logging;
using iron.match.create.components;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.create
{
    public class PlayerAvatarRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField] private Image avatarImage = null;

        private Sprite defaultAvatar = null;

        protected override void start()
        {
            base.start();

            // Captured once before any update, so AI and empty slots can be reset after a loaded
            // avatar has replaced the sprite.
            defaultAvatar = avatarImage.sprite;
        }

        protected override void dirtyUpdate()
        {
            Player avatarPlayer = null;
            // Friend is checked first, so a slot flagged both friend and local shows the friend's
            // avatar.
            if (model.IsFriend)
            {
                avatarPlayer = model.FriendPlayer;
            }
            else if (model.IsLocalPlayer)
            {
                avatarPlayer = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
            }

            if (avatarPlayer != null)
            {
                CoreApplication.Instance.AvatarManager.LoadPlayerAvatar(avatarPlayer, avatarImage);
            }
            else
            {
                avatarImage.sprite = defaultAvatar;
            }
        }
    }
}
