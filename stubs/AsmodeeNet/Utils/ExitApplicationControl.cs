// Stand-in for the publisher SDK (AsmodeeNet): leaves the application.
using UnityEngine;

namespace AsmodeeNet.Utils
{
    public class ExitApplicationControl : MonoBehaviour
    {
        public static void GlobalForceQuit()
        {
            Application.Quit();
        }
    }
}
