// Stand-in for the publisher SDK (AsmodeeNet): a cell of the SDK's player list (the friends list), holding the
// player it shows.
using com.daysofwonder;
using UnityEngine;

namespace AsmodeeNet.UserInterface
{
    public class PlayerListModuleCell : MonoBehaviour
    {
        public Player Player { get; set; }
    }
}
