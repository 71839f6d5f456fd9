/*
 * Keeps the Tetris board as a 2D array of blocks indexed [x, y], with row 0 at the bottom. It
 * places finished block groups, finds and clears complete rows and drops the rows above. The size
 * and cell array are static, so building a new TetrisGrid replaces the board that every instance
 * reads. Clearing a cell destroys the block's GameObject. Moving rows also shifts the block's
 * GridPosition and its local position by UITetrisGame.BlockSize, keeping the data and the visuals
 * in step.
 */
using Logger;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class TetrisGrid
{
    /// <summary>
    /// These are static, so they are shared by all TetrisGrid instances.
    /// </summary>
    private static int m_Witdh;
    private static int m_Height;
    private static TetrisBlock[,] m_Grid;

    public RowClearedListener OnRowCleared;

    public TetrisGrid(int width, int height,RowClearedListener RowClearedListener = null)
    {
        m_Grid = new TetrisBlock[width, height]; 
        m_Witdh = width;
        m_Height = height;

        // add listener
        OnRowCleared -= RowClearedListener;
        OnRowCleared += RowClearedListener;
    }

    public TetrisBlock this[int x,int y]
    {
        get
        {
            return m_Grid[x, y];
        }

        private set
        {
            m_Grid[x, y] = value;
        }
    }


    /// <summary>
    /// Positions off the board count as not free, so a move check can treat the edges like filled
    /// cells.
    /// </summary>
    public bool IsFree (Vector2Int position)
    {
        if (!IsPositionOnGrid(position))
            return false;

        return m_Grid[position.x, position.y] == null;
    }

    public bool IsPositionOnGrid (Vector2Int position)
    {
        return ( position.x >= 0 && position.x < m_Witdh && position.y >= 0 && position.y < m_Height );
    }

    private void AddToGrid (TetrisBlock block, Vector2Int position)
    {
        m_Grid[position.x, position.y] = block;
    }

    public void AddBlockGroupToGrid(UITetrisBlockGroup blockGroup)
    {
        // Each block is moved to the group's parent while keeping its world position, so
        // destroying the group object afterwards does not destroy the blocks.
        blockGroup.Blocks.ForEach(block =>
        {
            block.transform.SetParent(blockGroup.transform.parent, true);
        });

        blockGroup.Blocks.ForEach(block =>
        {
            AddToGrid(block, block.GridPosition);
        });

        GameObject.Destroy(blockGroup.gameObject);
    }

    public void ClearGrid()
    {
        for( int j = 0; j < m_Height; j++ )
        {
            for ( int i = 0; i < m_Witdh; i++ )
            {
                ClearGridAtPosition(new Vector2Int(i,j));
            }
        }
    }

    public void ClearGridAtPosition(Vector2Int position)
    {
        // Empty cells are skipped, so clearing a cell twice, or clearing the whole board, never
        // destroys anything twice.
        if (m_Grid[position.x, position.y] == null || m_Grid[position.x, position.y].gameObject == null)
            return;

        GameObject.Destroy(m_Grid[position.x, position.y].gameObject);
        m_Grid[position.x, position.y] = null;
    }

    public void ClearRow(int row)
    {
        for ( int i = 0; i < m_Witdh; i++ )
        {
            ClearGridAtPosition(new Vector2Int(i, row));
        }

        // Listeners get the index of the cleared row before the rows above are moved down.
        if ( OnRowCleared != null )
        {
            OnRowCleared(row);
        }
    }

    public bool IsRowComplete(int row)
    {
        for ( int i = 0; i < m_Witdh; i++ )
        {
            if (m_Grid[i, row] == null)
                return false;
        }

        return true;
    }

    public bool ClearCompleteRows()
    {
        bool cleared = false; 

        for ( int j = 0; j < m_Height; j++ )
        {
            // After row j is cleared, every row above drops one place. j-- then checks the same
            // index again, because the row that fell into it may also be full; for example, if
            // rows 2 and 3 are full, both are cleared while j stays at 2.
            if (IsRowComplete(j))
            {
                ClearRow(j);
                DecreaseRowsAbove(j);
                j--;

                cleared = true;
            }
        }

        return cleared;
    }

    public int[] GetCompleteRows ()
    {
        // Row indices come out in ascending order, bottom first.
        List<int> rows = new List<int>();

        for ( int j = 0; j < m_Height; j++ )
        {
            if (IsRowComplete(j))
            {
                rows.Add(j);
            }
        }

        return rows.ToArray();
    }

    public void SetRowVisibility ( int row , bool visible)
    {
        for( int i = 0; i < m_Witdh; i++ )
        {
            if( m_Grid[i, row] != null)
            {
                m_Grid[i, row].SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// This writes row y into row y - 1 without checking that row, so callers must empty y - 1
    /// first. DecreaseRowsAbove does that by working upward from a cleared row. Row 0 holds no
    /// blocks here, or index -1 would be read.
    /// </summary>
    public void DecreaseRow( int y )
    {
        for(int i = 0; i < m_Witdh; i++ )
        {
            if( m_Grid[i,y] != null )
            {
                // move down
                m_Grid[i, y - 1] = m_Grid[i, y];
                m_Grid[i, y] = null;

                // update block position
                m_Grid[i, y - 1].GridPosition += new Vector2Int(0, -1);
                m_Grid[i, y - 1].transform.localPosition -= new Vector3(0, UITetrisGame.BlockSize, 0);
            }
        }
    }

    public void DecreaseRowsAbove( int y)
    {
        // This starts at the cleared row itself, which is empty, so the first call moves nothing,
        // and each later row falls into the row just emptied.
        for(int i = y; i < m_Height; i++ )
        {
            DecreaseRow(i);
        }
    }

    public override string ToString()
    {
        string x = "TetrisGrid: [m_Witdh: " + m_Witdh + "][m_Height: " + m_Height + "] : ";

        // The outer loop runs over columns and the inner loop over rows, so the text groups cells
        // by column.
        for ( int j = 0; j < m_Witdh; j++ )
        {
            x += " [ ";

            for ( int i = 0; i < m_Height; i++ )
            {
                x += " [[" + j + "," + i + "]: " + m_Grid[j, i] + " ] ";
            }

            x += " ] ";
        }

        return x;
    }

    public delegate void RowClearedListener ( int row );
}
