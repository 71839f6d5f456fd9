/*
 * Makes sure the main Google Play expansion (OBB) file is present on Android. Off Android, or
 * without external storage, it fails at once, and an existing main OBB succeeds at once. Otherwise
 * a polling coroutine is started, the fetch begins, and success is reported once the main OBB path
 * appears.
 */
using System.Collections;
using Google;
using UnityEngine;

public class ObbDownloader : Downloader<object> {

    private const float VALIDATE_DOWNLOAD_INTERVAL_SECONDS = 2f;

    public override void Run()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            Logger.Log.General.PrintDebug("OBBDownloader: Use GooglePlayDownloader only on Android device!");
            OnFailure();
            return;
        }

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            Logger.Log.General.PrintDebug("OBBDownloader: External storage is not available!");
            OnFailure();
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath == null)
            {
                Logger.Log.General.PrintDebug("OBBDownloader: Fetching obb file(s)!");
                // No progress is reported while fetching; the only progress value sent is 1, from
                // OnSuccess.
                StartCoroutine(ValidateDownloadRoutine());

                GooglePlayDownloader.FetchOBB();
            }
            else
            {
                Logger.Log.General.PrintDebug("OBBDownloader: Already existing!");
                OnSuccess();
            }
        }
    }

    private IEnumerator ValidateDownloadRoutine()
    {
        // Re-reads the expansion path on every check, checks every two seconds, and has no limit
        // on the number of checks.
        while (GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()) == null)
        {
            yield return new WaitForSeconds(VALIDATE_DOWNLOAD_INTERVAL_SECONDS);
        }
        Logger.Log.General.PrintDebug("OBBDownloader: Finished!");
        OnSuccess();
    }
}
