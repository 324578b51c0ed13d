/*
 * On each dirty update, shows only the image for the slot's unit type and sets the toggle from the
 * model's selected flag.
 */
using System.Collections.Generic;
using IronCanis.data;
using UnityEngine;
using UnityEngine.UI;


namespace iron.match.selection.mobile {
	
public class MobileUnitSelectionRenderer : VersionedSubscriber<MobileUnitSelectionDataComponent> {
	[SerializeField]
	Toggle toggle;
	[SerializeField]
	List<UnitImage> unitImages;

	[System.Serializable]
	class UnitImage {
		public Image Image;
		public IronTypes UnitType;
	}

	protected override void dirtyUpdate() {
		foreach (UnitImage unitImage in unitImages) {
			var showImage = unitImage.UnitType == model.UnitType;
			unitImage.Image.gameObject.SetActive(showImage);
			// If no image matches the type, the toggle keeps its previous state.
			if (showImage) {

				this.toggle.isOn = this.model.IsSelected();
			}
		}
	}
}

}
