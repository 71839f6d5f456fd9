/*
 * Shows the next Tetris piece in a preview panel. Init builds the preview block group and then
 * shifts it by half a block, depending on its shape, so it sits centred in the panel.
 */
using Logger;
using UnityEngine;
using UnityEngine.UI;

public class TetrisPreviewPanel : MonoBehaviour
{
    [SerializeField]
    private UITetrisBlockGroup m_PreviewBlock;
    public UITetrisBlockGroup Block { get { return m_PreviewBlock; } }

    public void Init( BlockShape blockShape , float blockSize , Color blockColor, Sprite[] blockSprites )
    {
        // Does nothing when no preview block is assigned in the inspector.
        if (m_PreviewBlock == null)
            return;

        m_PreviewBlock.Init(blockShape, blockColor, blockSize, blockSprites,null);
        CenterBlock();
    }

    private void CenterBlock()
    {
        // Each offset is half of the block size on the axis where the shape is off-centre. For
        // example, with a block size of 40, a J shape moves 20 units right; shapes not listed keep
        // their position.
        switch(m_PreviewBlock.Shape)
        {
            case BlockShape.I:
            case BlockShape.TWO_PACK:
            case BlockShape.THREE_PACK:
                m_PreviewBlock.transform.localPosition = new Vector3(0.0f, m_PreviewBlock.BlockSize * 0.5f, 0.0f);
                break;
            case BlockShape.J:
                m_PreviewBlock.transform.localPosition = new Vector3(m_PreviewBlock.BlockSize*0.5f, 0.0f, 0.0f);
                break;
            case BlockShape.L:
            case BlockShape.SIX_PACK:
            case BlockShape.CORNER:
                m_PreviewBlock.transform.localPosition = new Vector3(-m_PreviewBlock.BlockSize*0.5f, 0.0f, 0.0f);
                break;
            case BlockShape.O:
            case BlockShape.FOUR_PACK:
                m_PreviewBlock.transform.localPosition = new Vector3(-m_PreviewBlock.BlockSize * 0.5f, m_PreviewBlock.BlockSize*0.5f, 0.0f);
                break;
            case BlockShape.S:
            case BlockShape.T:
            case BlockShape.Z:
                m_PreviewBlock.transform.localPosition = new Vector3(0.0f, m_PreviewBlock.BlockSize*0.5f, 0.0f);
                break;
        }

        
    }
}
