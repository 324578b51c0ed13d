/*
 * Sets a cross-promotion tile's label once its product has loaded: coming soon, play now when a
 * shop link exists, or learn more when there is none.
 */
using AsmodeeNet.Network.RestApi;
using AsmodeeNet.UserInterface.CrossPromo;
using Canis.utils.localization;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public sealed class MoreGamesAsmodeeLocalizer : MonoBehaviour
    {
        [SerializeField] private TileContainer tileContainer;
        [SerializeField] private TMP_Text labelText;

        private bool textSet;

        private void Update()
        {
            // This is polled each frame until textSet is true, so the label is written once and
            // the product status is not read again.
            if (textSet)
            {
                return;
            }

            if (tileContainer.Product != null)
            {
                if (tileContainer.Product.Status == ProductStatus.COMING_SOON)
                {
                    labelText.text = L.LT("CrossPromo.comingSoon");
                }
                else
                {
                    labelText.text = string.IsNullOrEmpty(tileContainer.Product.ShopDigitalUrl)
                        ? L.LT("CrossPromo.learnMore")
                        : L.LT("CrossPromo.playNow");
                }

                textSet = true;
            }
        }
    }
}
