/*
 * Chooses a card back image from the model's Phase attribute, loads it from the b_cardbacks bundle
 * and passes the texture to the CanvasRenderer and, when present, the UGUIMesh.
 */
using iron.ui;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.cards
{
    public class WesterosCardBackTexture : AssetBundleTexture
    {
        protected override void modelChanged()
        {
            // A missing phase is treated as phase 1.
            int currentPhase = model.GetAttribute(IronAttributes.Phase).Value ?? 1;
            var cardImage = getCardBackImage(currentPhase);

            if (!string.IsNullOrWhiteSpace(cardImage))
            {
                loadAsset("b_cardbacks", cardImage);
            }
        }

        private string getCardBackImage(int phase)
        {
            string cardBack = null;
            // Phases 1 to 3 each have their own image. Any other value, such as 0 or 4, gets the
            // phase 1 image, so the result is never null.
            switch (phase)
            {
                case 1:
                    cardBack = "T_crd_westeros_cardback_01";
                    break;
                case 2:
                    cardBack = "T_crd_westeros_cardback_02";
                    break;
                case 3:
                    cardBack = "T_crd_westeros_cardback_03";
                    break;
                default:
                    cardBack = "T_crd_westeros_cardback_01";
                    break;
            }
            return cardBack;
        }

        protected override void loadTexture(Texture texture)
        {
            GetComponent<CanvasRenderer>().SetTexture(texture);
            var mesh = GetComponent<UGUIMesh>();
            if (mesh != null)
            {
                mesh.SetTexture(texture);
            }
        }
    }
}
