/*
 * Tints the Image on this GameObject with a color chosen from the model's House attribute. The
 * color is chosen once each time the model changes, from serialized fields whose defaults can be
 * overridden in the inspector. Unlike HouseUISprite, this override does not call
 * base.modelChanged.
 */
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using Canis.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class HouseColorRenderer : Subscriber<EntityComponent>
    {
        [SerializeField]
        private Color StarkColor = Color.gray;
        
        [SerializeField]
        private Color TyrellColor = new Color(0.14509805f, 0.3882353f, 0.12156863f, 1f);
        
        [SerializeField]
        private Color LannisterColor = new Color(0.34117648f, 0.1254902f, 0.1254902f, 1f);
        
        [SerializeField]
        private Color MartellColor = new Color(0.5411765f, 0.4745098f, 0.38039216f, 1f);
        
        [SerializeField]
        private Color GreyjoyColor = Color.black;
        
        [SerializeField]
        private Color BaratheonColor = new Color(0.40784314f, 0.3529412f, 0.08235294f, 1f);

        /// <summary>
        /// Cached when the model changes, but read only inside modelChanged.
        /// </summary>
        private IAttribute<FamilyHouses?> familyHouse;

        protected override void modelChanged()
        {
            // find the house attribute of the player
            familyHouse = this.model.GetAttribute<FamilyHouses?>(IronAttributes.House);

            Color color;
            // A null house value matches no case and falls through to the default branch.
            switch (familyHouse.Value)
            {
                case FamilyHouses.Stark:
                    color = StarkColor;
                    break;
                case FamilyHouses.Tyrell:
                    color = TyrellColor;
                    break;
                case FamilyHouses.Lannister:
                    color = LannisterColor;
                    break;
                case FamilyHouses.Martell:
                    color = MartellColor;
                    break;
                case FamilyHouses.Greyjoy:
                    color = GreyjoyColor;
                    break;
                case FamilyHouses.Baratheon:
                    color = BaratheonColor;
                    break;
                // Neutral, null or any other unlisted house is shown in magenta.
                default:
                    color = Color.magenta;
                    break;
            }

            // Requires an Image on the same GameObject, and looks it up on every model change.
            GetComponent<Image>().color = color;
        }
    }
}
