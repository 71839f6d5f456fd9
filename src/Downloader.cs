/*
 * Base for components that fetch an array of T and report to optional listeners. StartDownload
 * stores both listeners and calls the subclass's Run. The subclass later calls OnProgress,
 * OnSuccess or OnFailure, and each of these forwards to the stored listeners together with this
 * instance.
 */
using UnityEngine;

public abstract class Downloader<T> : MonoBehaviour {

    /// <summary>
    /// Replaced on every OnDownloadEvent call, so passing no payload there clears it.
    /// </summary>
    public T[] Payload { get; protected set; }

    private OnDownloadEventListener m_OnDownloadEventListener;
    private OnDownloadProgressListener m_OnDownloadProgressListener;

    public virtual void StartDownload(OnDownloadEventListener onDownloadEventListener = null, OnDownloadProgressListener onDownloadProgressListener = null)
    {
        m_OnDownloadEventListener = onDownloadEventListener;
        m_OnDownloadProgressListener = onDownloadProgressListener;
        Run();
    }

    public virtual void OnDownloadEvent(DownloadEvent e, T[] payload = null)
    {
        Payload = payload;

        if(m_OnDownloadEventListener != null)
        {
            m_OnDownloadEventListener(this, Payload, e);
        }
    }

    public virtual void OnProgress(float progress)
    {
        if(m_OnDownloadProgressListener != null)
        {
            m_OnDownloadProgressListener(this, progress);
        }
    }

    public virtual void OnSuccess()
    {
        // Reports full progress before the SUCCESS event, and passes the current Payload back in
        // so the event does not clear it.
        OnProgress(1f);
        OnDownloadEvent(DownloadEvent.SUCCESS, Payload);
    }

    public virtual void OnFailure()
    {
        OnDownloadEvent(DownloadEvent.FAILED, Payload);
    }

    public abstract void Run();

    public delegate void OnDownloadEventListener(Downloader<T> downloader, T[] payload, DownloadEvent e);
    public delegate void OnDownloadProgressListener(Downloader<T> downloader, float progress);
}
