using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: A tombola ticket: who to look for among the customers (name, hair colour). One sits in the tombola drum
// (UITombola), one on the HUD (UIMarketMain), shown while the tombola runs.
public class UITombolaTicket : MonoBehaviour
{
    public void SetWinner(Customer customer)
    {
        Text name = GetComponentInChildren<Text>(true);
        if (name != null)
        {
            name.text = customer.Name;
        }

        Image hair = GetComponentsInChildren<Image>(true).FirstOrDefault(i => i.name.ToLower() == "hair");
        if (hair != null)
        {
            hair.color = customer.Entity.GetHairColor();
        }
    }
}
