    /*
     * Sets enabledObject's active state once on Awake, from disableInstead alone.
     */
    using UnityEngine;
    using UnityEngine.EventSystems;

    namespace iron.util
    {
        public class ToggleByMobilePlatform : MonoBehaviour
        {
            [SerializeField]
            GameObject enabledObject;
            [SerializeField]
            bool disableInstead;

            void Awake()
            {
                bool state = false;
                // With state fixed at false, !(false == disableInstead) equals disableInstead.
                enabledObject.SetActive(!(state == disableInstead));
            }
        }
    }
