/// <summary>
/// Slide show kinds; SlideShows.GetSlideShow looks each up by this value.
/// </summary>
public enum SlideShowTag
{
    BARCODE_SCANNER = 0,
    BAKING_STATION = 1
}
