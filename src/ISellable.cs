// NOTE: What can be sold back in construction mode, and for how much.
public interface ISellable
{
    bool IsSellable();

    int GetSalesValue();
}
