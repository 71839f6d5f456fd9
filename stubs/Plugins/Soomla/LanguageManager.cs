// Plug-in stand-in: Soomla's localization entry, the name the developer sandboxes use; it points at the game's own
// LanguageManager.
namespace Soomla.Localization
{
    public static class LanguageManager
    {
        public static global::LanguageManager GetInstance()
        {
            return global::LanguageManager.GetInstance();
        }
    }
}
