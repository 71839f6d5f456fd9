// NOTE: What the ElementMap places: an Element, or an ElementEntity not yet built (ElementMap casts back to either).
public interface IElementMapable
{
}
