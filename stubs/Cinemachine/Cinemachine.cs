// Stand-in for Cinemachine: virtual cameras and the brain. No blending runs: an active virtual camera is live at once.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public bool IsBlending => false;
    }

    public sealed class CinemachineCore
    {
        public static CinemachineCore Instance { get; } = new CinemachineCore();

        public bool IsLive(CinemachineVirtualCamera vcam) => vcam != null && vcam.isActiveAndEnabled;
    }
}
