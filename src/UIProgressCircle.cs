using UnityEngine;

// NOTE: The busy indicator shown while the leaderboard loads.
public class UIProgressCircle : MonoBehaviour
{
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
