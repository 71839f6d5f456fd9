/*
 * UI cell of a Tetris board, holding its grid coordinate and the Image that draws it.
 */
using Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TetrisBlock : MonoBehaviour
{
    public Vector2Int GridPosition { get; set; }

    [SerializeField]
    private Image m_Image;
    public Image BlockImage { get { return m_Image; } set { m_Image = value; } }
}
