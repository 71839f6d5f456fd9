// Plug-in stand-in: the TortaVia translator namespace, which the game imports without calling it.
namespace TortaVia.Translator
{
}
