/*
 * Keeps one downloader component per downloader type, created on first request as a child object
 * of this manager named after the type, and starts downloads through that cached instance.
 */
using UnityEngine;
using System.Collections.Generic;

using Logger;

public class DownloadManager : Singleton< DownloadManager >
{
	/// <summary>
	/// Keyed by the downloader type's full name.
	/// </summary>
	private Dictionary< string, Downloader< object > > m_Downloader = new Dictionary< string, Downloader< object > >();

	/// <summary>
	/// The first call creates a child GameObject, adds T to it and caches it. Later calls for the
	/// same type return the cached component.
	/// </summary>
	public Downloader< object > GetDownloader< T >() where T : Downloader< object >
	{
		string typeName = typeof( T ).ToString();

		Downloader< object > downloader;

		if ( !m_Downloader.TryGetValue( typeName, out downloader ) )
		{
			var gameObject = new GameObject( typeName );
			gameObject.transform.SetParent( this.transform );

			downloader = gameObject.AddComponent< T >();

			m_Downloader[ typeName ] = downloader;
		}

		return m_Downloader[ typeName ];
	}

	public void StartDownload< T >( Downloader< object >.OnDownloadEventListener onDownloadEventListener = null,
		Downloader< object >.OnDownloadProgressListener onDownloadProgressListener = null
	) where T : Downloader< object >{
		// Creates the downloader if needed, then forwards both listeners, which may be null, to
		// its StartDownload.
		this.GetDownloader< T >().StartDownload( onDownloadEventListener, onDownloadProgressListener );
	}
}
