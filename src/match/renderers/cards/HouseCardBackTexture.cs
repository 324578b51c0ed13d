/*
 * Chooses a house-specific card back image from the model's House attribute and loads it from the
 * card back bundle. getCardBackImage maps each house to a texture name and resolves Neutral cards
 * through the house of the grandparent entity. loadTexture then applies the loaded texture to the
 * CanvasRenderer and to any UGUIMesh.
 */
using Canis.attributes;
using solnerex.core.data;
using solnerex.core.data.composition;
using iron.ui;
using IronCanis.data;
using IronCanis.data.attributes;
using Logging;
using UnityEngine;

namespace iron.match.renderers.cards
{
public class HouseCardBackTexture : AssetBundleTexture
{
    protected override void modelChanged()
    {
        // A missing house value becomes None, which falls through to the default Baratheon back.
        FamilyHouses house = model.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.None;
        string cardBackImage = getCardBackImage(house);
                
        if (!string.IsNullOrWhiteSpace(cardBackImage))
        {
            loadAsset("b_cardbacks", cardBackImage);                   
        }
    }

    private string getCardBackImage(FamilyHouses house)
    {
        string cardBackImage = null;
        
        switch(house)
        {
            case FamilyHouses.Baratheon:
                cardBackImage = CBackBaratheon;
                break;
            case FamilyHouses.Greyjoy:
                cardBackImage = CBackGreyjoy;
                break;
            case FamilyHouses.Lannister:
                cardBackImage = CBackLannister;
                break;
            case FamilyHouses.Martell:
                cardBackImage = CBackMartell;
                break;
            case FamilyHouses.Stark:
                cardBackImage = CBackStark;
                break;
            case FamilyHouses.Tyrell:
                cardBackImage = CBackTyrell;
                break;
            case FamilyHouses.Arryn:
                cardBackImage = CBackArryn;
                break;
            case FamilyHouses.Neutral:
                // A Neutral card takes the house of its model's parent's parent; if either link is
                // missing, the house is None. Example: a grandparent house of Stark recurses once
                // and returns the Stark back.
                FamilyHouses neutralHouse = model.Parent?.Parent?.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.None;
                // A Neutral grandparent would land in this same case again on every recursion, so
                // it is resolved to the Baratheon back directly.
                cardBackImage = neutralHouse == FamilyHouses.Neutral ? CBackBaratheon : getCardBackImage(neutralHouse);
                break;
            // None and any house without a case fall back to the Baratheon back, so this method
            // never returns null.
            default:
                cardBackImage = CBackBaratheon;
                break;
        }
        
        return cardBackImage;
    }

    protected override void loadTexture(Texture texture)
    {
       	base.GetComponent<CanvasRenderer>().SetTexture(texture);
               iron.ui.UGUIMesh uguiMesh = GetComponent<iron.ui.UGUIMesh>();

               if (uguiMesh != null)
               {
                       uguiMesh.SetTexture(texture);
               }
    }

    private const string CBackStark = "T_crd_housecard_cardback_stark";
    private const string CBackLannister = "T_crd_housecard_cardback_lannister";
    private const string CBackBaratheon = "T_crd_housecard_cardback_baratheon";
    private const string CBackTyrell = "T_crd_housecard_cardback_tyrell";
    private const string CBackGreyjoy = "T_crd_housecard_cardback_greyjoy";
    private const string CBackMartell = "T_crd_housecard_cardback_martell";
    private const string CBackArryn = "T_crd_housecard_cardback_arryn";
}
}
