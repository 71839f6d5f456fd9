/*
 * Holds an actor's face expression, neutral until SetExpression changes it, and hands it back when
 * asked.
 */
using UnityEngine;

public class ActorAvatar : MonoBehaviour
{
    public enum FaceExpression
    {
        SAD,
        NEUTRAL,
        HAPPY
    }

    [SerializeField]
    private FaceExpression m_Expression = FaceExpression.NEUTRAL;

    public void SetExpression(FaceExpression expression)
    {
        m_Expression = expression;
    }

    public FaceExpression GetCurrentExpression()
    {
        return m_Expression;
    }
}
