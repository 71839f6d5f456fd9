namespace DatabaseEnums
{
    // NOTE: The type of a mini-game dialog (UIDialogMiniGame.TYPE_*): PRICE is the start dialog that shows the price.
    public enum DialogTag
    {
        PRICE = 1
    }
}
