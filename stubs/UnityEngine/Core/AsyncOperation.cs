// Headless UnityEngine stand-in: the handle of an asynchronous scene load.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        private bool m_AllowSceneActivation = true;

        public bool isDone { get; private set; }

        public float progress
        {
            get { return isDone ? 1f : m_Progress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
