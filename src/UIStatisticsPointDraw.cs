/*
 * Draws one data series as a UILineRenderer line plus a dot marker on each point. Init fetches the
 * line renderer. SetPoints hands the normalized points to it, and SetMarkers, called after
 * SetPoints, converts the renderer's points into local positions of this RectTransform. It places
 * one dot per point by reusing the template dot, the first grandchild, and cloning it for every
 * further point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class UIStatisticsPointDraw : UIComponent
{
    [SerializeField] private Vector2[] m_PointsToDraw;
    [SerializeField] private readonly List<GameObject> m_DotList = new List<GameObject>();
    [SerializeField] public Vector2[] Points { get; set; }
    
    [SerializeField] public UILineRenderer LineRenderer { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        LineRenderer = GetComponent<UILineRenderer>();

        base.Init(canvas, active);
    }

    public void SetPoints(Vector2[] points)
    {
        Points = points;
        LineRenderer.Points = points;
    }

    public void SetMarkers()
    {
        m_PointsToDraw = LineRenderer.Points;

        var tmpRectTransform = GetComponent<RectTransform>();
        var width = tmpRectTransform.rect.width;
        var height = tmpRectTransform.rect.height;

        // Offsets from the pivot to the lower-left corner; for example, a width of 200 with pivot
        // x 0.5 gives a start x of -100.
        float startPosX = -tmpRectTransform.pivot.x * tmpRectTransform.rect.width;
        float startPosY = -tmpRectTransform.pivot.y * tmpRectTransform.rect.height;

        // With margins on, the drawing area shrinks by the margin and its start moves in by half
        // of it, so the area stays centred.
        if (LineRenderer.UseMargins)
        {
            width -= LineRenderer.Margin.x;
            height -= LineRenderer.Margin.y;
            startPosX += LineRenderer.Margin.x / 2;
            startPosY += LineRenderer.Margin.y / 2;
        }
        
        // Starts at 1 so the template dot at index 0 survives while the clones from the previous
        // call are destroyed.
        for (int i = 1; i < m_DotList.Count; i++)
        {
            Destroy(m_DotList[i]);
        }
        m_DotList.Clear();

        m_DotList.Add(transform.GetChild(0).GetChild(0).gameObject);
        // The template is hidden when there are no points and shown otherwise.
        m_DotList[0].SetActive(m_PointsToDraw.Length > 0);

        if (m_PointsToDraw.Length == 1)
        {
            // Worked example: point (0.5, 1) with a width of 180 and a start x of -90 lands at x =
            // 0 and y at the top edge.
            m_DotList[0].transform.localPosition = new Vector2(m_PointsToDraw[0].x * width + startPosX, m_PointsToDraw[0].y * height + startPosY);
        }
        else
            for (int i = 1; i < m_PointsToDraw.Length; i++)
            {
                //Convert points to ui-space points
                var previousPoint = m_PointsToDraw[i - 1];
                var point = m_PointsToDraw[i];

                previousPoint = new Vector2(previousPoint.x * width + startPosX, previousPoint.y * height + startPosY);
                point = new Vector2(point.x * width + startPosX, point.y * height + startPosY);

                // The template takes point 0 on the first pass, and each pass clones it for point
                // i, so n points use the template plus n - 1 clones.
                if (i == 1)
                {
                    m_DotList[0].transform.localPosition = previousPoint;
                }

                var tmpNewDot = Instantiate(m_DotList[0]);
                tmpNewDot.transform.SetParent(m_DotList[0].transform.parent);
                tmpNewDot.transform.localScale = Vector3.one;
                // Clones share the template's parent and get scale reset to one, so localPosition
                // uses the same space as the template.
                tmpNewDot.transform.localPosition = point;
                m_DotList.Add(tmpNewDot);
            }
    }
}
