// Plug-in stand-in: the Firebase Analytics namespace, which the game imports without calling it.
namespace Firebase.Analytics
{
}
