// NOTE: A behaviour shown for an entity (elements, actors): Init binds the entity, Invalidate redraws it from the entity,
// OnPostInvalidate follows once the redraw is done.
public abstract class EntityBehaviour : InputEventBehaviour
{
    protected Entity m_Entity;

    public virtual void Init(Entity entity)
    {
        m_Entity = entity;
    }

    public virtual void Invalidate()
    {
    }

    public virtual void OnPostInvalidate()
    {
    }
}
