// Plug-in stand-in: the SimpleJSON namespace, which the game imports without calling it.
namespace SimpleJSON
{
}
