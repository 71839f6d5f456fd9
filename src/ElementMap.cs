/*
 * Keeps a fixed-size grid of Element references and answers placement questions about it.
 * Multi-part elements fill several cells, each pointing to the same Element. Those cells are the
 * element's part offsets added to its origin Position. Moving, flipping and deleting clear the old
 * cells and then write the new ones. The free-cell queries build on the bounds-checked indexer.
 * The queries either check a single cell or test a whole footprint by treating cells the element
 * already holds as free.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ElementMap
{
    public ElementMap(Vector2 size)
    {
        Size = size;
        Clear();
    }


	/// <summary>
	/// Flat array in column-major order: cell (x, y) is at x * Size.y + y, so with Size (4, 3) cell
	/// (2, 1) is index 7.
	/// </summary>
	private Element[] Entries { get; set; }
	/// <summary>
	/// OfType drops the null cells, but a multi-part element still appears once for every cell it
	/// occupies.
	/// </summary>
	private Element[] Elements { get { return Entries.OfType<Element>().ToArray(); } }
	public Vector2 Size { get; private set; }

	/// <summary>
	/// Reads outside the grid return null and writes are ignored, so callers and part offsets may
	/// reach past the edges.
	/// </summary>
	public Element this[int x, int y]
	{
		get
		{
			if(!IsWithinBounds(x, y)) return null;
			return Entries[(int)(x * Size.y + y)];
		}
		set
		{
			if(!IsWithinBounds(x, y)) return;
			Entries[(int)(x * Size.y + y)] = value;
		}
	}

	public void Clear()
	{
		// Size components are truncated to ints, and every earlier reference is dropped.
		Entries = new Element[(int)Size.x * (int)Size.y];
	}

	public bool IsEmpty()
	{
		return Elements.NullOrEmpty();
	}

	public Element GetEntry(int x, int y)
	{
		return this[x, y];
	}

	public Element GetEntry(Vector2 position)
	{
		return GetEntry((int)position.x, (int)position.y);
	}

    public Element[] GetElements()
    {
        // Distinct collapses the repeated entries of multi-part elements to one per element.
        return Elements.Distinct().ToArray();
    }

    public List<Vector2> GetFreePositions()
	{
		List<Vector2> result = new List<Vector2>();
		for (int x = 0; x < Size.x; x++)
		{
			for(int y = 0; y < Size.y; y++)
			{
				if(this[x, y] == null)
				{
					result.Add(new Vector2(x, y));
				}
			}
		}
		return result;
	}

	public void SetElement(Element element, int x, int y, Element value, bool flip = false)
	{
		if(element.HasMultiParts)
		{
			// With flip true, the parts of the opposite orientation are taken: Parts while
			// IsFlipped is now set, FlippedParts otherwise. FlipElement toggles the flag before
			// clearing, so this erases the footprint it had before the toggle.
			List<SVector2> parts = flip ? (element.IsFlipped ? element.Entity.Parts : element.Entity.FlippedParts) : element.Entity.FlipDependendParts;
			foreach(Vector2 v in parts)
            {
                this[x + (int)v.x, y + (int)v.y] = value;
            }
		}
		else
		{
			this[x, y] = value;
		}
	}

	public void SetElement(Element element, Vector2 position, Element value, bool flip = false)
	{
		SetElement(element, (int)position.x, (int)position.y, value, flip);
	}

	public void MoveElement(Element element, int x, int y)
	{
		// The old cells are cleared before the new ones are written, so cells shared by both
		// footprints end up holding the element. Nothing is checked here, and any occupants of the
		// target cells are overwritten.
		SetElement(element, (Vector2)element.Position, null);
		SetElement(element, x, y, element);
		element.Position = new Vector2(x, y);
	}

	public void MoveElement(Element element, Vector2 position)
	{
		MoveElement(element, (int)position.x, (int)position.y);
	}
	
	public bool FlipElement(Element element, out Vector2 newPosition, bool allowPositionChange = false)
	{
        bool flippedBefore = element.IsFlipped;

		// The flag is toggled first so that the free checks below test the new orientation's
		// parts. On failure it is restored from flippedBefore.
		element.Entity.IsFlipped = !element.IsFlipped;

		if(!allowPositionChange || !GetNearestFreePosition(element, (Vector2)element.Position, out newPosition))
		{
			newPosition = element.Position;
		}

		if(IsFree(element, newPosition))
		{
			SetElement(element, (Vector2)element.Position, null, true);
			SetElement(element, newPosition, element);
			element.Position = newPosition;
			return true;
		}
		else
		{
			element.Entity.IsFlipped = flippedBefore;
			return false;
		}
	}

	public bool DeleteElement(int x, int y)
	{
		if(IsWithinBounds(x, y) && this[x, y] != null)
		{
			SetElement(this[x, y], x, y, null);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public bool DeleteElement(Vector2 position)
	{
		return DeleteElement((int)position.x, (int)position.y);
	}
	
	public bool DeleteElement(Element element)
	{
		return DeleteElement((Vector2)element.Position);
	}

	public Element GetNeighbour(int x, int y, Vector2 direction)
	{
		// Directions must match exactly. Vector2.up reads y - 1 and Vector2.down reads y + 1, and
		// any other vector gives null.
		if(direction == Vector2.left)
		{
			return x - 1 >= 0 ? this[x - 1, y] : null;
		}
		else if(direction == Vector2.up)
		{
			return y - 1 >= 0 ? this[x, y - 1] : null;
		}
		else if(direction == Vector2.right)
		{
			return x + 1 < Size.x ? this[x + 1, y] : null;
		}
		else if(direction == Vector2.down)
		{
			return y + 1 < Size.y ? this[x, y + 1] : null;
		}
		return null;
	}

	public Element GetNeighbour(Vector2 position, Vector2 direction)
	{
		return GetNeighbour((int)position.x, (int)position.y, direction);
	}

	public Element GetNeighbour(Element element, Vector2 direction)
	{
		return GetNeighbour((Vector2)element.Position, direction);
	}

	public bool IsWithinBounds(int x, int y)
	{
		return x >= 0 && y >= 0 && x < Size.x && y < Size.y;
	}

	public bool IsWithinBounds(Vector2 position)
	{
		return IsWithinBounds((int)position.x, (int)position.y);
	}

	public bool IsFree(int x, int y, bool ignoreRubbish = false)
	{
		Element e = this[x, y];
		// Out of range the indexer yields null, and the bounds test still returns false. With
		// ignoreRubbish, only an object of exactly type Rubbish whose Obstacle is false counts as
		// free.
		return IsWithinBounds(x, y) && (e == null || (e != null && ignoreRubbish && e.GetType() == typeof(Rubbish) && !((Rubbish)e).Obstacle));
	}

	public bool IsFree(Vector2 position, bool ignoreRubbish = false)
	{
		return IsFree((int)position.x, (int)position.y, ignoreRubbish);
	}

	public bool IsFree(IElementMapable mapable, int x, int y)
	{
		if(mapable == null) return IsFree(x, y);

		// For an Element its Entity supplies the parts. Otherwise e stays null, so any occupied
		// cell blocks. Cells already held by e count as free, so an element can be re-tested over
		// its own footprint.
		Element e = mapable as Element;

		ElementEntity entity = (e) ? e.Entity : (ElementEntity)mapable;
		if(entity.HasMultiParts)
		{
            int cx, cy;

			foreach(Vector2 v in entity.FlipDependendParts)
			{
                cx = x + (int)v.x;
				cy = y + (int)v.y;
				if(!IsWithinBounds(cx, cy) || (this[cx, cy] != null && this[cx, cy] != e))
				{
					return false;
				}
			}
			return true;
		}
		else
		{
			return IsWithinBounds(x, y) && (this[x, y] == null || this[x, y] == e);
		}
	}

	public bool IsFree(IElementMapable mapable, Vector2 position)
	{
		return IsFree(mapable, (int)position.x, (int)position.y);
	}

	public Vector2 GetPositionWithinBounds(int x, int y)
	{
		// Clamps each axis into the grid; with Size (5, 4), (7, -2) becomes (4, 0).
		return new Vector2(Mathf.Clamp(x, 0, Size.x - 1), Mathf.Clamp(y, 0, Size.y - 1));
	}

	public bool GetRandomFreePosition(out Vector2 result)
	{
		return GetRandomFreePosition(null, out result);
	}

	/// <summary>
	/// Only cells that are empty on their own are candidates. Each is tried as the origin in
	/// shuffled order until the whole footprint fits. Returns zero and false otherwise.
	/// </summary>
	public bool GetRandomFreePosition(IElementMapable mapable, out Vector2 result)
	{
		var freePositions = GetFreePositions();
		if(!freePositions.NullOrEmpty())
		{
			freePositions = freePositions.Shuffle().ToList();
			foreach(Vector2 p in freePositions)
			{
				if(IsFree(mapable, p))
				{
					result = p;
					return true;
				}
			}
		}
		result = Vector2.zero;
		return false;
	}

	public Vector2 GetPositionWithinBounds(Vector2 position)
	{
		return GetPositionWithinBounds((int)position.x, (int)position.y);
	}

	public bool GetNearestFreePosition(IElementMapable mapable, Vector2 position, out Vector2 result)
	{
		return GetNearestFreePosition(mapable, (int)position.x, (int)position.y, out result);
	}

	/// <summary>
	/// Candidates are sorted by straight-line distance to the origin. From (2, 2), cell (2, 3) at
	/// distance 1 is tried before (3, 3) at about 1.41. Ties keep column-major order because
	/// OrderBy is stable.
	/// </summary>
	public bool GetNearestFreePosition(IElementMapable mapable, int x, int y, out Vector2 result)
	{
		if(IsWithinBounds(x, y))
		{
			Vector2 origin = new Vector2(x, y);
			if(IsFree(mapable, x, y))
			{
				result = origin;
				return true;
			}

			var freePositions = GetFreePositions();
			if(!freePositions.NullOrEmpty())
			{
				freePositions = freePositions.OrderBy(v => Vector2.Distance(v, origin)).ToList();
				foreach(Vector2 p in freePositions)
				{
					if(IsFree(mapable, p))
					{
						result = p;
						return true;
					}
				}
			}
		}
		result = Vector2.zero;
		return false;
	}

	/// <summary>
	/// Order is left, right, y + 1, y - 1. If none is free, the clamped input cell is returned even
	/// when occupied.
	/// </summary>
	public Vector2 GetNeighbourPosition(int x, int y)
	{
		if(IsFree(x - 1, y)) return new Vector2(x - 1, y);
		else if(IsFree(x + 1, y)) return new Vector2(x + 1, y);
		else if(IsFree(x, y + 1)) return new Vector2(x, y + 1);
		else if(IsFree(x, y - 1)) return new Vector2(x, y - 1);

		return GetPositionWithinBounds(x, y);
	}

	public Vector3 GetNeighbourPosition(Vector2 position)
	{
		return GetNeighbourPosition((int)position.x, (int)position.y);
	}

	public void Invalidate()
	{
	}

	public override string ToString()
	{
		string result = string.Empty;
		// Rows run from the highest y down, one "1" or "0" per cell. For a 2x2 grid with only (0,
		// 0) filled, the text is "0 0\n1 0".
		for (int y = (int)Size.y - 1; y >= 0; y--)
		{
			for(int x = 0; x < Size.x; x++)
			{
				result += (this[x, y] == null) ? "0" : "1";
				result += x < Size.x - 1 ? " " : string.Empty;
			}
			result += y > 0 ? "\n": string.Empty;
		}
		return result;
	}
}
