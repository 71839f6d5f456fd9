/*
 * Builds and lays out one multi-block piece in the UI. Init destroys any old blocks, spawns one
 * prefab copy per block of the given shape, tints them and optionally gives them sprites, then
 * starts a coroutine that sizes the group, sets its pivot and, a frame later, sizes and places
 * each block. The on-screen layout uses local positions scaled by the block size, while game logic
 * works on each block's integer GridPosition, which GetGridPositions, SetGridPositions, LetSink
 * and MoveGridPosByDelta read or shift together. The group's own GridPosition is a separate value,
 * and those block moves leave it unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITetrisBlockGroup : MonoBehaviour
{
    [SerializeField]
    private TetrisBlock[] m_Blocks;

    [SerializeField]
    private Color[] m_Colors;

    [SerializeField]
    private BlockShape m_BlockShape;

    /// <summary>
    /// Width and height in cells, set from the shape by SetBlockDimensions. A shape not listed
    /// there keeps the serialized value.
    /// </summary>
    [SerializeField]
    private Vector2Int m_BlockDimensions;

    [SerializeField]
    private float m_BlockSize;

    [SerializeField]
    private Vector2Int m_GridPosition;

    [SerializeField]
    private Button m_Button;

    [SerializeField]
    private TetrisBlock m_BlockPrefab;

    /// <summary>
    /// Assigned in Init. Until then, reading Pivot throws a NullReferenceException and SetPivot
    /// returns without doing anything.
    /// </summary>
    private RectTransform m_RectTransform;

    public BlockShape Shape 
    {
        get
        {
            return m_BlockShape;
        }
    }

    public Color BlockColor { get; private set; }

    public Sprite[] BlockSprites { get; private set; }

    public int BlockCountHorizontal 
    {
        get
        {
            return m_BlockDimensions.x;
        }
        private set
        {
            m_BlockDimensions.x = value;
        }
    }

    public int BlockCountVertical
    {
        get
        {
            return m_BlockDimensions.y;
        }
        private set
        {
            m_BlockDimensions.y = value;
        }
    }

    public TetrisBlock[] Blocks
    {
        get
        {
            return m_Blocks;
        }
    }

    public int BlockCount 
    {
        get
        {
            return m_Blocks.Length;
        }
    }

    /// <summary>
    /// Width of the whole group, not of one block. For example, 3 cells across at size 50 gives
    /// 150. The value is only right after InitRoutine has set the dimensions.
    /// </summary>
    public float BlockWitdh 
    {
        get
        {
            return this.BlockCountHorizontal * m_BlockSize;
        }
    }

    public float BlockHeight 
    {
        get
        {
            return this.BlockCountVertical * m_BlockSize;
        }
    }

    public float BlockSize
    {
        get
        {
            return m_BlockSize;
        }
    }

    public Vector2 Pivot
    {
        get
        {
            return m_RectTransform.pivot;
        }
    }

    public Vector2Int GridPosition
    {
        get
        {
            return this.m_GridPosition;
        }
        set
        {
            this.m_GridPosition = value;
        }
    }

    /// <summary>
    /// Sprites are matched to blocks by index, so a non-null array needs at least as many entries
    /// as the shape has blocks. Old click listeners are replaced only when both m_Button and
    /// clickListener are non-null; otherwise they stay.
    /// </summary>
    public void Init(BlockShape shape, Color color, float blockSize, Sprite[] sprites = null, UnityAction clickListener = null) 
    {
        m_BlockSize = blockSize;
        m_BlockShape = shape;
        this.BlockColor = color;
        this.BlockSprites = sprites;
        m_RectTransform = this.transform as RectTransform;
        if(m_Button != null && clickListener != null)
        {
            m_Button.onClick.RemoveAllListeners();
            m_Button.onClick.AddListener(clickListener);
        }
      
        // DestroyImmediate removes the old blocks from the hierarchy at once rather than at the
        // end of the frame. CreateBlocks then replaces the array.
        this.ClearBlocks();
        this.CreateBlocks(shape);
        m_Blocks.ForEach(block => block.BlockImage.color = this.BlockColor);
        if(sprites != null)
        {
            for(int i = 0; i < m_Blocks.Length; i++)
            {
                m_Blocks[i].BlockImage.sprite = this.BlockSprites[i];
            }
        }
        // The coroutine runs up to its first yield before StartCoroutine returns, so size and
        // pivot are set now. The blocks keep the prefab size and position until the next frame.
        StartCoroutine(InitRoutine());
    }

    private void CreateBlocks(BlockShape shape)
    {
        // Shapes not matched below, such as I, J, L, O, S, T and Z, keep this default of four
        // blocks.
        int blockCount = 4;
        switch (shape)
        {
            case BlockShape.TWO_PACK:
                blockCount = 2;
                break;
            case BlockShape.CORNER:
                blockCount = 3;
                break;
            case BlockShape.FOUR_PACK:
                blockCount = 4;
                break;
            case BlockShape.SIX_PACK:
                blockCount = 6;
                break;
            case BlockShape.THREE_PACK:
                blockCount = 3;
                break;
        }
        m_Blocks = new TetrisBlock[blockCount];
        for(int i = 0; i < blockCount; i++ )
        {
            // Each copy is parented to this transform, so the local positions set in
            // RearrangeBlocks are measured from this group's pivot.
            m_Blocks[i] = Instantiate<TetrisBlock>(m_BlockPrefab, this.transform);
        }
    }

    /// <summary>
    /// The null and empty checks cover a group with no blocks yet. Null entries, including blocks
    /// Unity has already destroyed, are skipped.
    /// </summary>
    private void ClearBlocks()
    {
        if(m_Blocks == null)
        {
            return;
        }
        if(m_Blocks.Length <= 0)
        {
            return;
        }
        foreach(var block in m_Blocks)
        {
            if(block != null)
            {
                DestroyImmediate(block.gameObject);
            }
        }
    }

    /// <summary>
    /// Reads m_BlockDimensions, so SetBlockDimensions must run first. For example, a 3x2 shape at
    /// size 40 becomes 120 by 80.
    /// </summary>
    private void ResizeBlockGroup(float blockSize)
    {
        var rectTrans = this.transform as RectTransform;
        float width = blockSize * this.BlockCountHorizontal;
        float height = blockSize * this.BlockCountVertical;
        if(rectTrans != null)
        {
            rectTrans.sizeDelta = new Vector2(width, height);
        }
    }

    /// <summary>
    /// Offsets are whole block sizes around the block at local origin, which sits on the group's
    /// pivot. Each case writes exactly as many indices as CreateBlocks made for that shape. A shape
    /// missing here leaves its blocks where they were.
    /// </summary>
    private void RearrangeBlocks(float blockSize)
    {
        switch (m_BlockShape)
        {
            case BlockShape.I:
                m_Blocks[0].transform.localPosition = new Vector3(0f, blockSize, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(0f, (-blockSize - blockSize), 0f);              
                break;
            case BlockShape.J:
                m_Blocks[0].transform.localPosition = new Vector3(0f, blockSize, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(-blockSize, -blockSize, 0f);                
                break;
            case BlockShape.L:
                m_Blocks[0].transform.localPosition = new Vector3(0f, blockSize, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(blockSize, -blockSize, 0f);               
                break;
            case BlockShape.O:
            case BlockShape.FOUR_PACK:
                m_Blocks[0].transform.localPosition = new Vector3(0f, 0, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(blockSize, 0f, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(blockSize, -blockSize, 0f);               
                break;
            case BlockShape.S:
                m_Blocks[0].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(blockSize, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(-blockSize, -blockSize, 0f);              
                break;
            case BlockShape.T:
                m_Blocks[0].transform.localPosition = new Vector3(-blockSize, 0f, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(blockSize, 0f, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(0f, -blockSize, 0f);               
                break;
            case BlockShape.Z:
                m_Blocks[0].transform.localPosition = new Vector3(-blockSize, 0f, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, 0f, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(blockSize, -blockSize, 0f);               
                break;
            case BlockShape.TWO_PACK:
                m_Blocks[0].transform.localPosition = new Vector3(0f, 0, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                break;
            case BlockShape.THREE_PACK:
                m_Blocks[0].transform.localPosition = new Vector3(0f, 0, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, blockSize, 0f);
                break;
            case BlockShape.CORNER:
                m_Blocks[0].transform.localPosition = new Vector3(0f, 0, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(blockSize, 0f, 0f);
                break;
            case BlockShape.SIX_PACK:
                m_Blocks[0].transform.localPosition = new Vector3(0f, blockSize, 0f);
                m_Blocks[1].transform.localPosition = new Vector3(blockSize, blockSize, 0f);
                m_Blocks[2].transform.localPosition = new Vector3(0f, 0, 0f);
                m_Blocks[3].transform.localPosition = new Vector3(blockSize, 0f, 0f);
                m_Blocks[4].transform.localPosition = new Vector3(0f, -blockSize, 0f);
                m_Blocks[5].transform.localPosition = new Vector3(blockSize, -blockSize, 0f);
                break;

        }
    }

    private void SetBlockDimensions(BlockShape blockShape)
    {
        switch(blockShape)
        {
            case BlockShape.I:
                m_BlockDimensions = new Vector2Int(1, 4);
                break;
            case BlockShape.J:
            case BlockShape.L:
                m_BlockDimensions = new Vector2Int(2, 3);
                break;
            case BlockShape.O:
            case BlockShape.FOUR_PACK:
            case BlockShape.CORNER:
                m_BlockDimensions = new Vector2Int(2, 2);
                break;
            case BlockShape.S:
            case BlockShape.T:
            case BlockShape.Z:
                m_BlockDimensions = new Vector2Int(3, 2);
                break;
            case BlockShape.TWO_PACK:
                m_BlockDimensions = new Vector2Int(1, 2);
                break;
            case BlockShape.SIX_PACK:
                m_BlockDimensions = new Vector2Int(2, 3);
                break;
            case BlockShape.THREE_PACK:
                m_BlockDimensions = new Vector2Int(1, 3);
                break;
        }
    }

    /// <summary>
    /// The pivot fractions choose which cell holds the origin. For example, O is 2x2, and (0.25,
    /// 0.75) falls half a cell from the left and one and a half cells up, the centre of the
    /// top-left cell, where block 0 is placed.
    /// </summary>
    private void SetPivot(BlockShape blockShape)
    {
        if(m_RectTransform == null)
        {
            return;
        }

        switch(blockShape)
        {
            case BlockShape.I:
                m_RectTransform.pivot = new Vector2(0.5f, 0.625f);
                break;
            case BlockShape.J:
                m_RectTransform.pivot = new Vector2(0.75f, 0.5f);
                break;
            case BlockShape.L:
            case BlockShape.SIX_PACK:
                m_RectTransform.pivot = new Vector2(0.25f, 0.5f);
                break;
            case BlockShape.O:
            case BlockShape.FOUR_PACK:
            case BlockShape.CORNER:
                m_RectTransform.pivot = new Vector2(0.25f, 0.75f);
                break;
            case BlockShape.S:
            case BlockShape.T:
            case BlockShape.Z:
            case BlockShape.TWO_PACK:
                m_RectTransform.pivot = new Vector2(0.5f, 0.75f);
                break;
            case BlockShape.THREE_PACK:
                m_RectTransform.pivot = new Vector2(0.5f, 0.5f);
                break;
        }
    }

    private void ResizeAllBlocks(float blockSize)
    {
        for(int i = 0; i < m_Blocks.Length; i++)
        {
            ResizeBlock(i, blockSize);
        }
    }

    private void ResizeBlock(int block, float blockSize)
    {
        var rectTrans = m_Blocks[block].transform as RectTransform;
        // Blocks whose transform is not a RectTransform keep their size.
        if(rectTrans == null)
        {
            return;
        }
        rectTrans.sizeDelta = new Vector2(blockSize, blockSize);
    }

    /// <summary>
    /// The Vector2 is widened to a Vector3 with z set to 0. The call does nothing for a block
    /// without a RectTransform.
    /// </summary>
    private void MoveBlockToPosition(int block, Vector2 position)
    {
        var rectTrans = m_Blocks[block].transform as RectTransform;

        if (rectTrans == null)
        {
            return;
        }
        rectTrans.localPosition = position;
    }

    /// <summary>
    /// Builds a new array and leaves the blocks unchanged, so a caller can test a move first. For
    /// example, a block at (4, 7) with offset (0, -1) yields (4, 6).
    /// </summary>
    public Vector2Int[] GetGridPositions(int offsetX = 0, int offsetY = 0)
    {
        var gridPositions = new Vector2Int[m_Blocks.Length];
        Vector2Int pos = new Vector2Int(offsetX, offsetY);
        for(int i = 0; i < m_Blocks.Length; i++)
        {
            gridPositions[i] = m_Blocks[i].GridPosition + pos;
        }
        return gridPositions;
    }

    /// <summary>
    /// Pairs entries with blocks by index. The array needs at least BlockCount entries, and any
    /// extra ones are ignored.
    /// </summary>
    public void SetGridPositions(Vector2Int[] gridPositions)
    {
        for(int i = 0; i < m_Blocks.Length; i++)
        {
            m_Blocks[i].GridPosition = gridPositions[i];
        }
    }

    /// <summary>
    /// Lowers each block's grid y by one. The group's GridPosition and the on-screen layout are not
    /// touched.
    /// </summary>
    public void LetSink()
    {
        foreach(var block in m_Blocks)
        {
            block.GridPosition = block.GridPosition + new Vector2Int(0, -1);
        }
    }

    /// <summary>
    /// Adds the same delta to every block, so the shape's relative layout on the grid is kept.
    /// </summary>
    public void MoveGridPosByDelta(Vector2Int delta)
    {
        foreach (var block in m_Blocks)
        {
            block.GridPosition = block.GridPosition + delta;
        }
    }
    /// <summary>
    /// Order matters here: ResizeBlockGroup reads the dimensions SetBlockDimensions just wrote.
    /// Block sizing and placement wait one frame after the yield.
    /// </summary>
    private IEnumerator InitRoutine()
    {
        this.SetBlockDimensions(m_BlockShape);
        this.ResizeBlockGroup(m_BlockSize);
        this.SetPivot(m_BlockShape);
        yield return null;
        this.ResizeAllBlocks(m_BlockSize);
        this.RearrangeBlocks(m_BlockSize);
    }

}
