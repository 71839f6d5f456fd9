/// <summary>
/// Tells whether an actor's 2D position lies inside the market size rectangle from the origin,
/// edges included.
/// </summary>
public static class ActorExtensions
{
    public static bool InsideMarket(this Actor actor)
    {
        SVector2 size = Singleton<GameManager>.GetInstance().Market.Size;
        UnityEngine.Vector2 position = actor.Position;

        return position.x >= 0f && position.y >= 0f && position.x <= size.x && position.y <= size.y;
    }
}
