// Plug-in stand-in: the I2 Localization namespace, which the game imports without calling it.
namespace I2.Loc
{
}
