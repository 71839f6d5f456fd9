// NOTE: Product indices within a group; PROD_01 is the blank (empty) product of a shelf.
public enum ProductTypeTag
{
    PROD_01 = 0
}
