/*
 * Loads a card's image from an asset bundle and applies the texture to this object's UI renderers.
 * When the model changes, its Image attribute names the asset inside the serialized bundle, and
 * the inherited loading hands the texture back through loadTexture.
 */
using Canis.attributes;
using solnerex.core.data;
using solnerex.core.data.composition;
using iron.ui;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.cards
{
public class BundleCardTexture : AssetBundleTexture
{
       /// <summary>
       /// Bundle that every image asset is loaded from; assigned in the inspector.
       /// </summary>
       [SerializeField] private string bundleName = null;

       protected override void modelChanged()
       {
               var imageAttribute = model == null ? null : model.GetAttribute(IronAttributes.Image);

               if (imageAttribute != null && !string.IsNullOrWhiteSpace(imageAttribute.Value))
               {
                       loadAsset(bundleName, imageAttribute.Value);
               }
       }

       protected override void loadTexture(Texture texture)
       {
       	// The CanvasRenderer must exist because it is used without a check; UGUIMesh and RawImage
       	// are optional and updated only when present.
       	base.GetComponent<CanvasRenderer>().SetTexture(texture);
               UGUIMesh uguiMesh = GetComponent<UGUIMesh>();

               if (uguiMesh != null)
               {
                       uguiMesh.SetTexture(texture);
               }

               RawImage image = GetComponent<RawImage>();
               
               if(image != null)
               {
               	image.texture = texture;
               }
       }
}
}
