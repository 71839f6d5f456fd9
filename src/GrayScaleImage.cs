using UnityEngine;
using UnityEngine.UI;

// NOTE: An image drawn in grey (locked or unavailable content) or in colour, with its alpha and stencil test; the
// grey mode is kept as state (nothing is drawn headless).
public class GrayScaleImage : Image
{
    [SerializeField]
    private bool m_GrayScale;
    [SerializeField]
    private StencilComparison m_StencilComparison = StencilComparison.Never;

    public void SetMode(bool grayScale)
    {
        m_GrayScale = grayScale;
    }

    public void SetMode(bool grayScale, float alpha, StencilComparison stencilComparison)
    {
        m_GrayScale = grayScale;
        m_StencilComparison = stencilComparison;
        Color current = color;
        color = new Color(current.r, current.g, current.b, alpha);
    }
}
