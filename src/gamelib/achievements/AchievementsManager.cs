/*
 * Exposes an achievement data asset, assigned in the Unity inspector, through a read-only
 * property.
 */
using UnityEngine;

namespace gamelib.achievements
{
    public class AchievementsManager : MonoBehaviour
    {
        [SerializeField]
        private AchievementData achievementData;
        public AchievementData AchievementData => achievementData;
    }

}
