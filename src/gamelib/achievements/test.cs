/*
 * Defines an asset type, creatable from the Unity menu, that holds a serialized list of
 * achievement entries, with a lookup by ID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace gamelib.achievements
{
    [CreateAssetMenu(menuName = "Iron/AchievementData")]
    public class AchievementData : ScriptableObject
    {
        [SerializeField]
        private List<AchievementDataEntry> achievements;
        public List<AchievementDataEntry> Achievements => achievements;

        public AchievementDataEntry GetAchievementByID(int pID)
        {
            // SingleOrDefault returns null when no entry matches and throws
            // InvalidOperationException when two entries share the ID.
            return achievements.SingleOrDefault(a => a.ID == pID);
        }
    }

    [System.Serializable]
    public class AchievementDataEntry
    {
        public string name;
        public int ID;
        public string NameKey;
        public string DescriptionKey;
        public Sprite Image;
        public bool Hidden ;
        public string AndroidID ;
    }
}
