// Headless UnityEngine stand-in: the handle of an asynchronous operation (Resources.UnloadUnusedAssets).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
