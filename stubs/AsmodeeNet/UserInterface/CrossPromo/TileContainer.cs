// Stand-in for the publisher SDK (AsmodeeNet): a cross-promotion tile, showing the product the SDK gives it once known.
using AsmodeeNet.Network.RestApi;
using UnityEngine;

namespace AsmodeeNet.UserInterface.CrossPromo
{
    public class TileContainer : MonoBehaviour
    {
        /// <summary>
        /// Null until the publisher's catalogue answered.
        /// </summary>
        public ShowcaseProduct Product { get; set; }
    }
}
