/*
 * Wires the first three buttons found under the UI object's canvas to LoadMarket with ids 0, 1 and
 * 2, and calls Load(false) on the AchievableManager singleton during Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class Home : MonoBehaviour
{
    public const int BUTTON_MARKET_1 = 0;
    public const int BUTTON_MARKET_2 = 1;
    public const int BUTTON_MARKET_3 = 2;

    public void Awake()
    {
        Canvas canvas = GameObject.Find("UI").GetComponentInChildren<Canvas>();
        // Buttons come in GetComponentsInChildren hierarchy order, so reordering the canvas
        // children changes which button opens which market; fewer than three buttons throws.
        List<Button> buttons = canvas.GetComponentsInChildren<Button>().ToList();

        buttons[BUTTON_MARKET_1].onClick.AddListener(() => OnClick(BUTTON_MARKET_1));
        buttons[BUTTON_MARKET_2].onClick.AddListener(() => OnClick(BUTTON_MARKET_2));
        buttons[BUTTON_MARKET_3].onClick.AddListener(() => OnClick(BUTTON_MARKET_3));

        Singleton<AchievableManager>.GetInstance().Load(false);
    }

    public void OnClick(int id)
    {
        Singleton<GameManager>.GetInstance().LoadMarket(id);
    }
}
