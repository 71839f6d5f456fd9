// NOTE: What is bought and placed through construction mode.
public interface IConstructable
{
    void OnEnterConstructionMode();

    void OnExitConstructionMode();

    bool IsInConstructionMode();

    void OnPurchase();
}
