// Stand-in for the publisher SDK (AsmodeeNet): loads players' avatars into images; every avatar is a blank
// placeholder sprite, as the engine stand-in's are.
using System;
using System.Collections.Generic;
using com.daysofwonder;
using UnityEngine;
using UnityEngine.UI;

namespace AsmodeeNet.Foundation
{
    public class AvatarManager
    {
        private readonly Dictionary<int, Sprite> avatars = new Dictionary<int, Sprite>();

        public void LoadPlayerAvatar(int userId, Image image, Action<bool> onLoaded)
        {
            if (!avatars.TryGetValue(userId, out Sprite avatar))
            {
                avatars[userId] = avatar = new Sprite { name = "avatar-" + userId };
            }
            image.sprite = avatar;
            onLoaded?.Invoke(true);
        }

        public void LoadPlayerAvatar(Player player, Image image, Action<bool> onLoaded = null)
        {
            LoadPlayerAvatar(player.WWWId, image, onLoaded);
        }
    }
}
