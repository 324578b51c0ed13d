/*
 * Outside the editor, deactivates this GameObject on desktop devices. Inside the editor it does so
 * only when runInEditor is set.
 */
using UnityEngine;

namespace iron.match.renderers
{
    public class DisableOnDesktop : MonoBehaviour
    {
        [SerializeField] private bool runInEditor = false;
        private void Start()
        {
            if(!runInEditor && Application.isEditor)
            {
                return;
            }
            gameObject.SetActive(SystemInfo.deviceType != DeviceType.Desktop);
        }
    }
}
