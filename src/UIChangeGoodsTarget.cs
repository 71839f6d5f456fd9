using UnityEngine;

// NOTE: Marks where a good bought in the change-goods dialog starts its flight (one per good, WOOD … METAL).
public class UIChangeGoodsTarget : MonoBehaviour
{
}
