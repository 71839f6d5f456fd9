// NOTE: (sic) the name the scanner uses.
public enum TimingCategoy
{
    SCANNER
}
