// NOTE: Something whose state SaveUtils keeps as an entity: it hands the entity over, is told before and after the
// entity is written, and gets the loaded entity back (null when nothing was saved yet).
public interface ISaveable<T>
{
    T GetEntity();

    void OnPreSave(T entity);

    void OnPostSave(T entity);

    void OnLoad(T entity);
}
