// Plug-in stand-in: the Soomla store types that the developer sandboxes alias without calling. No purchase
// is offered here.
namespace Soomla.Store
{
    public class Entity
    {
    }

    public static class SoomlaStore
    {
    }
}
