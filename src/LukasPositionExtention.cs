/*
 * Returns one of five fixed three-value arrays of relative positions for a LukasPosition value,
 * and treats unknown values as CENTER.
 */
using UnityEngine;

public static class LukasPositionExtention
{
    private static float[] m_FarLeft = new float[] { 0.13f, 0.13f, 0.13f };
    private static float[] m_Left = new float[] { 0.30f, 0.30f, 0.30f };
    private static float[] m_Center = new float[] { 0.50f, 0.50f, 0.50f };
    private static float[] m_Right = new float[] { 0.70f, 0.70f, 0.70f };
    /// <summary>
    /// This is the only array whose values differ by index: its middle entry is 0.89, where the
    /// others are 0.87.
    /// </summary>
    private static float[] m_FarRight = new float[] { 0.87f, 0.89f, 0.87f };

    /// <summary>
    /// Returns the shared static array itself, so a caller that writes into it changes the result
    /// of every later call.
    /// </summary>
    public static float[] GetRelativePosition(LukasPosition lukasPosition)
    {
        switch(lukasPosition)
        {
            case LukasPosition.FAR_LEFT:
                return m_FarLeft;
            case LukasPosition.LEFT:
                return m_Left;
            case LukasPosition.CENTER:
                return m_Center;
            case LukasPosition.RIGHT:
                return m_Right;
            case LukasPosition.FAR_RIGHT:
                return m_FarRight;
            default:
                return m_Center;
        }
    }
}
