/*
 * Runs the falling-block game on a TetrisGrid and reports the outcome to the market. StartGame
 * sizes the cells from m_GridArea, builds a fresh grid with OnRowCleared as its row callback and
 * spawns the first block. Update then drops the falling block one cell per FALL_INTERVAL, while
 * drags and taps from the TetrisDragArea move or turn it through Move and Rotate. The falling
 * block is held as a pivot cell plus one offset per block, and Fits checks every new placement
 * against the grid before it is taken. When a drop fails, Land hands the block to the grid and
 * clears complete rows. It then either ends the game or spawns the block that PrepareNext chose
 * earlier for the preview.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// NOTE: The compactor game: blocks of waste fall into a grid GRID_WIDTH × GRID_HEIGHT; a drag moves the falling block
// (sideways and down, a cell per BlockSize), a tap turns it. Complete rows are packed (cleared). Packing as many rows
// as the compactor holds (argument 0, default 8) empties the compactor; the reward is the packed rows, shown as
// cardboxes by the result dialog (no currency is paid). A block that does not fit any more, or the end of the time
// (if a duration is given), fails the game.
public class UITetrisGame : UIGame<int, int>
{
    public const int GRID_WIDTH = 8;
    public const int GRID_HEIGHT = 12;

    /// <summary>
    /// Index into Args of the row target; RowCount falls back to DEFAULT_ROW_COUNT when Args is
    /// null or too short.
    /// </summary>
    public const int ARG_ROW_COUNT = 0;
    public const int DEFAULT_ROW_COUNT = 8;

    public const int BUTTON_CLOSE = 0;

    /// <summary>
    /// Seconds per one-cell drop. Update loops over the time it has gathered, so a frame of 2.5 s
    /// drops two cells and keeps 0.5 s.
    /// </summary>
    public const float FALL_INTERVAL = 1f;

    private const float DEFAULT_BLOCK_SIZE = 64f;

    /// <summary>
    /// Sideways shifts tried in this order when turning: in place, one left, one right, two left,
    /// two right. The first that fits wins; there is no upward shift.
    /// </summary>
    private static readonly int[] KICKS = { 0, -1, 1, -2, 2 };

    /// <summary>
    /// Pixel length of one cell, used both for layout and for turning drag distances into cells. It
    /// is static, so the last StartGame sets it for every instance.
    /// </summary>
    public static float BlockSize { get; private set; }

    [SerializeField]
    private RectTransform m_GridArea;
    [SerializeField]
    private UITetrisBlockGroup m_BlockGroupTemplate;
    [SerializeField]
    private TetrisPreviewPanel m_PreviewPanel;
    [SerializeField]
    private TetrisDragArea m_DragArea;
    [SerializeField]
    private Button m_ButtonClose;
    [SerializeField]
    private Text m_TextCounter;

    private UITimer m_TimerView;
    private TetrisGrid m_Grid;
    private UITetrisBlockGroup m_CurrentBlock;
    /// <summary>
    /// Grid cell of the falling block's centre block; each cell it covers is this pivot plus one
    /// entry of m_CurrentOffsets.
    /// </summary>
    private Vector2Int m_CurrentPivot;
    /// <summary>
    /// One offset per block, in the same order as m_CurrentBlock.Blocks, since UpdateBlock places
    /// blocks[i] by offsets[i]; rotation keeps that order.
    /// </summary>
    private Vector2Int[] m_CurrentOffsets;
    /// <summary>
    /// Chosen ahead by PrepareNext and shown in the preview; SpawnNext uses it and then picks the
    /// next one.
    /// </summary>
    private BlockShape m_NextShape;
    private Color m_NextColor;
    private int m_ClearedRows;
    private float m_FallTime;
    private Vector2 m_DragStart;
    private Vector2Int m_DragStartPivot;
    /// <summary>
    /// The falling block when the drag began; OnDrag ignores the drag once another block has taken
    /// its place.
    /// </summary>
    private UITetrisBlockGroup m_DragBlock;

    public int RowCount
    {
        get { return (Args != null && Args.Length > ARG_ROW_COUNT ? Args[ARG_ROW_COUNT] : DEFAULT_ROW_COUNT); }
    }

    public int ClearedRows
    {
        get { return m_ClearedRows; }
    }

    public TetrisGrid Grid
    {
        get { return m_Grid; }
    }

    public Vector2Int[] CurrentCells
    {
        get { return GetCells(m_CurrentPivot, m_CurrentOffsets); }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_TimerView = GetComponentInChildren<UITimer>(true);

        // Clearing and re-adding listeners and event handlers keeps a repeated Init from attaching
        // them twice.
        m_ButtonClose.onClick.RemoveAllListeners();
        m_ButtonClose.onClick.AddListener(() => OnClick(BUTTON_CLOSE));

        m_DragArea.BeginDragEvent -= OnBeginDrag;
        m_DragArea.BeginDragEvent += OnBeginDrag;
        m_DragArea.DragEvent -= OnDrag;
        m_DragArea.DragEvent += OnDrag;
        m_DragArea.SingleClickEvent -= OnSingleClick;
        m_DragArea.SingleClickEvent += OnSingleClick;
    }

    // NOTE: args[0]: the rows to pack; duration: seconds to play, 0 for no limit.
    public override void StartGame(int[] args, float duration = 0f)
    {
        Args = args;
        // Args is set first because OnReset and UpdateCounter read RowCount. OnReset also removes
        // a block left over from an earlier game.
        OnReset();

        Rect area = m_GridArea.rect;
        // The smaller ratio keeps cells square and the whole grid inside the area: a 512 × 960
        // rect gives min(64, 80) = 64.
        BlockSize = Mathf.Min(area.width / GRID_WIDTH, area.height / GRID_HEIGHT);
        if (BlockSize <= 0f)
        {
            BlockSize = DEFAULT_BLOCK_SIZE;
        }

        m_Grid = new TetrisGrid(GRID_WIDTH, GRID_HEIGHT, OnRowCleared);

        m_TimerView.gameObject.SetActive(duration > 0f);
        // The cast drops fractions, so 90.9 s shows as 1:30.
        m_TimerView.InitText((int)duration);

        base.StartGame(args, duration);

        // The first PrepareNext picks the block that SpawnNext puts in play; SpawnNext then calls
        // PrepareNext again to fill the preview.
        PrepareNext();
        SpawnNext();
        UpdateCounter();
    }

    public override void OnReset()
    {
        base.OnReset();

        DestroyCurrentBlock();
        if (m_Grid != null)
        {
            m_Grid.ClearGrid();
        }

        m_ClearedRows = 0;
        m_FallTime = 0f;
    }

    public override void Update()
    {
        base.Update();

        if (!IsRunning || m_CurrentBlock == null)
        {
            return;
        }

        m_FallTime += Time.deltaTime;
        // The loop checks the block and IsRunning again because a Fall can land the block and end
        // the game. After a landing, SpawnNext sets m_FallTime to 0, which also stops the loop.
        while (m_FallTime >= FALL_INTERVAL && m_CurrentBlock != null && IsRunning)
        {
            m_FallTime -= FALL_INTERVAL;
            Fall();
        }

        if (m_CurrentBlock != null)
        {
            UpdateBlock();
        }
    }

    public override void OnTimerPeriod(float time, float duration)
    {
        base.OnTimerPeriod(time, duration);

        // The cast truncates, so 4.7 s left shows as 4.
        m_TimerView.Time = (int)Timer.Remaining;
    }

    public override void OnTimerExpiration(float time, float duration)
    {
        m_TimerView.Time = 0;

        // Running out of time counts as a success only if the packed rows already reach RowCount.
        EndGame(m_ClearedRows >= RowCount);
    }

    public override int GetReward()
    {
        // Can exceed RowCount when one landing clears several rows: 7 packed plus 2 at once gives
        // 9.
        return m_ClearedRows;
    }

    public override void OnClick(int id)
    {
        base.OnClick(id);

        if (id != BUTTON_CLOSE)
        {
            return;
        }

        // Before the game has started, the close button only hides the game. During play it pauses
        // and asks, and OnCloseDialogClicked handles the answer.
        if (!IsStarted)
        {
            Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetTetrisGameVisibility(false);
            return;
        }

        PauseGame();

        Singleton<DialogManager>.GetInstance().CreateDualDialog(
            LanguageManager.GetInstance().GetString("dialog_tetris_game_1_title"),
            LanguageManager.GetInstance().GetString("dialog_tetris_game_cancel_message"),
            UIDialogDual.MODE_DUAL,
            SoundTag.FX_UI_NOTIFICATION_ERROR,
            "Textures/UI/ui_icon_dialog_question",
            OnCloseDialogClicked,
            true,
            false);
    }

    // NOTE: One step down; a block that cannot fall any further lands.
    public void Fall()
    {
        if (!Move(0, -1))
        {
            Land();
        }
    }

    // NOTE: Moves the falling block by whole cells if it fits there.
    public bool Move(int dx, int dy)
    {
        if (m_CurrentBlock == null)
        {
            return false;
        }

        Vector2Int pivot = m_CurrentPivot + new Vector2Int(dx, dy);
        // A blocked move leaves pivot and view unchanged; Fall treats that as the signal to land.
        if (!Fits(pivot, m_CurrentOffsets))
        {
            return false;
        }

        m_CurrentPivot = pivot;
        UpdateBlock();
        return true;
    }

    // NOTE: Turns the falling block clockwise about its centre block, pushed sideways where a wall or waste is in the way.
    public bool Rotate()
    {
        // O and FOUR_PACK share a 2 × 2 square whose pivot is a corner, so turning it would only
        // shift it one cell left; those shapes are therefore never turned.
        if (!IsRunning || m_CurrentBlock == null || m_CurrentBlock.Shape == BlockShape.O || m_CurrentBlock.Shape == BlockShape.FOUR_PACK)
        {
            return false;
        }

        // (x, y) becomes (y, -x), clockwise with y up: the block above the pivot, (0, 1), moves to
        // its right, (1, 0).
        Vector2Int[] offsets = Array.ConvertAll(m_CurrentOffsets, o => new Vector2Int(o.y, -o.x));
        foreach (int kick in KICKS)
        {
            Vector2Int pivot = m_CurrentPivot + new Vector2Int(kick, 0);
            if (Fits(pivot, offsets))
            {
                m_CurrentPivot = pivot;
                m_CurrentOffsets = offsets;
                UpdateBlock();
                return true;
            }
        }

        return false;
    }

    private void Land()
    {
        UITetrisBlockGroup block = m_CurrentBlock;
        // The block is detached before the grid work, so Update, Move and OnDrag find no falling
        // block during the landing.
        m_CurrentBlock = null;

        // NOTE: Its layout routine must not move the blocks once they lie in the grid.
        block.StopAllCoroutines();
        block.SetGridPositions(GetCells(m_CurrentPivot, m_CurrentOffsets));
        m_Grid.AddBlockGroupToGrid(block);
        // Rows counted through OnRowCleared are added to m_ClearedRows here, before the counter
        // and the end check read it.
        m_Grid.ClearCompleteRows();

        UpdateCounter();

        // Reaching the target ends the game at once as a success. Otherwise a spawn that does not
        // fit fails the game.
        if (m_ClearedRows >= RowCount)
        {
            EndGame(true);
        }
        else if (!SpawnNext())
        {
            EndGame(false);
        }
    }

    private void PrepareNext()
    {
        Array shapes = Enum.GetValues(typeof(BlockShape));
        // Every BlockShape value is equally likely, the pack shapes included; the integer
        // Random.Range excludes its upper bound.
        m_NextShape = (BlockShape)shapes.GetValue(Random.Range(0, shapes.Length));
        m_NextColor = BlockColors.Colors[Random.Range(0, BlockColors.Colors.Length)];
        m_PreviewPanel.Init(m_NextShape, BlockSize, m_NextColor, null);
    }

    // NOTE: The next block appears at the top; false if it does not fit any more.
    private bool SpawnNext()
    {
        Vector2Int[] offsets = GetOffsets(m_NextShape);
        int top = 0;
        foreach (Vector2Int offset in offsets)
        {
            top = Mathf.Max(top, offset.y);
        }

        // top is the highest offset row, so the block's top cell lands in row 11. For I, top is 1,
        // which gives pivot (3, 10) and cells in rows 8 to 11.
        Vector2Int pivot = new Vector2Int(GRID_WIDTH / 2 - 1, GRID_HEIGHT - 1 - top);
        if (!Fits(pivot, offsets))
        {
            // The check comes before Instantiate, so a failed spawn creates no object.
            return false;
        }

        UITetrisBlockGroup block = Instantiate(m_BlockGroupTemplate, m_GridArea);
        block.name = "Block";
        block.gameObject.SetActive(true);
        // The block group also gets Rotate as a callback; the lambda drops Rotate's bool result.
        block.Init(m_NextShape, m_NextColor, BlockSize, null, () => Rotate());

        m_CurrentBlock = block;
        m_CurrentPivot = pivot;
        m_CurrentOffsets = offsets;
        // Resets the drop time so the new block waits a full interval before its first fall.
        m_FallTime = 0f;
        UpdateBlock();

        PrepareNext();
        return true;
    }

    private void EndGame(bool success)
    {
        DestroyCurrentBlock();
        OnEnd(success);

        // A failure pays nothing. A success also sets the market's WasteProgress back to 0.
        int reward = success ? GetReward() : 0;
        if (success)
        {
            Singleton<GameManager>.GetInstance().Market.WasteProgress = 0f;
        }

        Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetTetrisGameVisibility(false);
        Singleton<DialogManager>.GetInstance().CreateTetrisGameDialog(success ? UIDialogMiniGame.TYPE_REWARD : UIDialogMiniGame.TYPE_FAILED, reward, null, false);
    }

    private void OnCloseDialogClicked(UIDialog dialog, int id)
    {
        if (id == UIDialogDual.BUTTON_POSITIVE)
        {
            // Confirming the quit ends the game as a failure without a result dialog and leaves
            // WasteProgress as it is.
            DestroyCurrentBlock();
            OnEnd(false);
            Singleton<GameManager>.GetInstance().Market.UI_ADAPTER.SetTetrisGameVisibility(false);
        }
        else
        {
            ResumeGame();
        }
    }

    private void OnRowCleared(int row)
    {
        // The row index is ignored; only the count matters.
        m_ClearedRows++;
    }

    private void OnBeginDrag(PointerEventData eventData)
    {
        m_DragStart = eventData.position;
        m_DragStartPivot = m_CurrentPivot;
        m_DragBlock = m_CurrentBlock;
    }

    // NOTE: The block the drag began on follows the finger cell by cell, sideways and down (never up); once it has landed,
    // the rest of the drag leaves the next block where it appeared.
    private void OnDrag(PointerEventData eventData)
    {
        if (!IsRunning || m_CurrentBlock == null || m_CurrentBlock != m_DragBlock)
        {
            return;
        }

        Vector2 delta = eventData.position - m_DragStart;
        int targetX = m_DragStartPivot.x + Mathf.RoundToInt(delta.x / BlockSize);
        // The vertical part is capped at 0, so a drag can only lower the block. With a BlockSize
        // of 64, a delta of (150, 40) gives +2 columns and 0 rows, while a delta y of -100 gives
        // -2 rows.
        int targetY = m_DragStartPivot.y + Mathf.Min(0, Mathf.RoundToInt(delta.y / BlockSize));

        // Moving one cell at a time stops the block at the first obstacle instead of jumping past
        // it.
        while (m_CurrentPivot.x != targetX && Move(Math.Sign(targetX - m_CurrentPivot.x), 0))
        {
        }
        // This only lowers the block while it fits and never lands it; landing is left to Fall.
        while (m_CurrentPivot.y > targetY && Move(0, -1))
        {
        }
    }

    private void OnSingleClick(PointerEventData eventData)
    {
        Rotate();
    }

    private void UpdateBlock()
    {
        Rect area = m_GridArea.rect;
        // The group sits at the centre of the pivot cell: with xMin -256, a pivot x of 3 and a
        // size of 64, x is -256 + 3.5 × 64 = -32.
        m_CurrentBlock.transform.localPosition = new Vector3(area.xMin + (m_CurrentPivot.x + 0.5f) * BlockSize, area.yMin + (m_CurrentPivot.y + 0.5f) * BlockSize, 0f);

        TetrisBlock[] blocks = m_CurrentBlock.Blocks;
        for (int i = 0; i < blocks.Length; i++)
        {
            blocks[i].transform.localPosition = new Vector3(m_CurrentOffsets[i].x * BlockSize, m_CurrentOffsets[i].y * BlockSize, 0f);
        }
        // Keeps the block group's cells in step with the view after every move or turn.
        m_CurrentBlock.SetGridPositions(CurrentCells);
    }

    private void UpdateCounter()
    {
        m_TextCounter.text = string.Format("{0}/{1}", m_ClearedRows, RowCount);
    }

    private void DestroyCurrentBlock()
    {
        if (m_CurrentBlock != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so the field is cleared at
            // once so that no one uses the block in the meantime.
            Destroy(m_CurrentBlock.gameObject);
        }
        m_CurrentBlock = null;
    }

    private bool Fits(Vector2Int pivot, Vector2Int[] offsets)
    {
        // A placement fits only if every cell is free according to the grid's IsFree; an empty
        // offsets array fits anywhere.
        foreach (Vector2Int cell in GetCells(pivot, offsets))
        {
            if (!m_Grid.IsFree(cell))
            {
                return false;
            }
        }
        return true;
    }

    private static Vector2Int[] GetCells(Vector2Int pivot, Vector2Int[] offsets)
    {
        // Null offsets give an empty array, so CurrentCells is empty before the first spawn.
        return offsets == null ? new Vector2Int[0] : Array.ConvertAll(offsets, o => pivot + o);
    }

    // NOTE: The cells of a shape relative to its centre block, in the order UITetrisBlockGroup lays out its blocks.
    private static Vector2Int[] GetOffsets(BlockShape shape)
    {
        switch (shape)
        {
            case BlockShape.I:
                return new[] { new Vector2Int(0, 1), new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(0, -2) };
            case BlockShape.J:
                return new[] { new Vector2Int(0, 1), new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(-1, -1) };
            case BlockShape.L:
                return new[] { new Vector2Int(0, 1), new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(1, -1) };
            case BlockShape.O:
            case BlockShape.FOUR_PACK:
                // The pivot is the top-left cell of the square.
                return new[] { new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(1, 0), new Vector2Int(1, -1) };
            case BlockShape.S:
                return new[] { new Vector2Int(0, -1), new Vector2Int(1, 0), new Vector2Int(0, 0), new Vector2Int(-1, -1) };
            case BlockShape.T:
                return new[] { new Vector2Int(-1, 0), new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, -1) };
            case BlockShape.Z:
                return new[] { new Vector2Int(-1, 0), new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(1, -1) };
            case BlockShape.TWO_PACK:
                return new[] { new Vector2Int(0, 0), new Vector2Int(0, -1) };
            case BlockShape.THREE_PACK:
                return new[] { new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(0, 1) };
            case BlockShape.CORNER:
                return new[] { new Vector2Int(0, 0), new Vector2Int(0, -1), new Vector2Int(1, 0) };
            case BlockShape.SIX_PACK:
                return new[] { new Vector2Int(0, 1), new Vector2Int(1, 1), new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(1, -1) };
            default:
                // Any shape not listed becomes a single cell.
                return new[] { new Vector2Int(0, 0) };
        }
    }
}
