using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIBakingInfo : UIComponent {
	#region properties
	public List<Image> Images { get; private set; }

	public int ProductIndex { get; private set; }
	#endregion

	#region methods
	public override void Init(CanvasTag canvas, bool active = true) {
		base.Init(canvas, active);

		// Find images and remove the reference from the slot panel
		Images = Content.GetChild(0).GetComponentsInChildren<Image>(true).ToList();
		// The first Image under child 0 belongs to the slot panel itself. It is dropped so that
		// Images[i] lines up with variation i.
		Images.RemoveAt(0);
	}
	/// <summary>
	/// Set the specified product and type.
	/// </summary>
	/// <param name="productIndex">Product index.</param>
	public void Set(int productIndex) {
		ProductIndex = productIndex;

		IDFactory idFactory = new IDFactory();
		// Update background images only for now
		for(int i = 0; i < UIBakingSideboard.VARIATION_COUNT; i++) {
			// Icon ids use 1-based variations. Images must hold at least VARIATION_COUNT entries.
			string iconId = idFactory.GetBakingProductIconId(ProductIndex, i + 1);
			Images[i].sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductSprite(iconId, ProductGroup.BACKERY, ProductIndex);
		}
	}
	#endregion
}
