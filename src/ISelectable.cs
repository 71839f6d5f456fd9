// NOTE: What the Selector can select (elements, actors): it asks first, then tells it when it is selected or left.
public interface ISelectable
{
    bool IsSelectionEnabled(int level);

    void OnSelected(Selector selector);

    void OnDeselected();
}
