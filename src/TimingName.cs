/// <summary>
/// Names the two timings reported: download time and product-scan time.
/// </summary>
public enum TimingName
{
    DOWNLOADTIME,
    PRODUCTSCANTIME
}
