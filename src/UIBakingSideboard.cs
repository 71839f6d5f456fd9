using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: The sideboard of the baking game: one plate per recipe variation (plate i holds variation i % 3), each
// showing the product of its variation. A plate put into an oven is replaced by a fresh one at its place.
public class UIBakingSideboard : UIComponent
{
    public const int VARIATION_COUNT = 3;

    private List<UIBakingPlate> m_Plates;

    public List<UIBakingPlate> Plates
    {
        get { return m_Plates ?? (m_Plates = GetComponentsInChildren<UIBakingPlate>(true).ToList()); }
    }

    public void InitPlates(int productIndex)
    {
        IDFactory idFactory = new IDFactory();
        for (int i = 0; i < Plates.Count; i++)
        {
            UIBakingPlate plate = Plates[i];
            plate.Variation = i % VARIATION_COUNT;
            plate.Image.sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductSprite(
                idFactory.GetBakingProductIconId(productIndex, plate.Variation + 1), ProductGroup.BACKERY, productIndex);
            plate.SetHome();
            plate.TargetPosition = plate.transform.position;
        }
    }

    public void Clear()
    {
        ResetPlatePositions();
        Plates.ForEach(p => p.gameObject.SetActive(true));
    }

    public void ResetPlatePositions()
    {
        Plates.ForEach(p => p.ResetPosition());
    }

    public void Refill(UIBakingPlate plate)
    {
        plate.ResetPosition();
    }
}
