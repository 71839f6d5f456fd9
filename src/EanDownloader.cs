/*
 * Keeps a cached list of EAN entries for the current country in step with the server, and saves
 * each entry's icon as a PNG. Run resets the icon counter and loads the cached list, and OnLoad
 * then asks the service for the list with the cached last-modified date. A not-modified reply ends
 * in success. A fresh list is merged, saved and followed by one icon request per entry. Each icon
 * reply advances the counter, and success is reported when the counter reaches the entry count.
 */
using System.IO;
using System.Linq;
using BestHTTP;
using UnityEngine;

public class EanDownloader : Downloader<object>, ISaveable<EANEntityList> {

    public const int EAN_TEXTURE_RESOLUTION = 512;

    private EANEntityList m_EanList;

    public GarderenService Service { get { return m_Service ?? (m_Service = new GarderenService()); } }
    
    private GarderenService m_Service;

    private int m_RequestCounter;

    /// <summary>
    /// Zero while no list is loaded; it is also the number of icon replies that completes the
    /// download.
    /// </summary>
    public int Count { get { return m_EanList != null ? m_EanList.Items.Count : 0; } }

    public EANEntityList GetEntity()
    {
        return m_EanList;
    }

    public void OnPreSave(EANEntityList entity)
    {
        try
        {
            Payload = entity.Items.ToArray();
        }
        catch (System.Exception e)
        {
            Logger.Log.General.PrintDebug("OnPreSave Failed in EanDownloader: " + e.StackTrace);
        }
        
    }

    public void OnPostSave(EANEntityList entity)
    {
        
    }

    public void OnLoad(EANEntityList entity)
    {
        // A null stored list is replaced by an empty one, so the country and date checks in
        // GetEanList always have an object to work on.
        m_EanList = entity ?? new EANEntityList();

        m_EanList.Restore();

        try
        {
            Payload = m_EanList.Items.ToArray();
        }
        catch (System.Exception e)
        {
            Logger.Log.General.PrintDebug("OnLoad Failed in EanDownloader: " + e.StackTrace);
        }

        
        GetEanList();
    }

    public override void OnSuccess()
    {
        m_EanList.Restore();
        base.OnSuccess();
    }

    private void OnEanListResponse(ResponseCode code, HTTPRequest request, HTTPResponse response, int lastModeDate)
    {
        switch (code)
        {
            case ResponseCode.NOT_MODIFIED:
                OnSuccess();
                break;
            case ResponseCode.SUCCESS:
                ValidateEanList(response, lastModeDate);
                break;
            default:
                Debug.Log("EanDownloader: Failed!");
                OnFailure();
                break;
        }
    }

    private void OnEanIconResponse(ResponseCode code, HTTPRequest request, HTTPResponse response, int lastModeDate)
    {
        // The counter rises on every reply, failed ones included, so an icon that fails to load
        // still counts toward completion.
        m_RequestCounter++;

        if(code != ResponseCode.FAILED)
        {
            // Replies are matched to entries by comparing the request URI text with each IconUrl.
            var ean = m_EanList.Items.FirstOrDefault(e => e.IconUrl == request.Uri.ToString());
            try
            {
                if(ean != null) SaveIcon(response, ean);
            }
            catch (System.Exception e)
            {
                Logger.Log.General.PrintDebug("SaveIcon Failed in EanDownloader: " + e.StackTrace);
            }
        }

        if(m_RequestCounter == Count)
        {
            OnSuccess();
        }
        else
        {
            // For example, 3 replies out of 12 entries reports 0.25.
            OnProgress((float)m_RequestCounter / Count);
        }       
    }

    public override void Run()
    {
        m_RequestCounter = 0;
        OnProgress(0f);
        SaveUtils.Load(this, this, "eans", null, -1);
    }

    private void GetEanList()
    {
        GetEanList(LanguageManager.GetInstance().CountryCode);
    }

    private void GetEanList(CountryCode code)
    {
        // A country change, or any code starting with a dash, sets LastModDate to -1, so the
        // request carries -1 instead of the cached date.
        if (m_EanList.CountryCode != code)
        {
            m_EanList.CountryCode = code;
            m_EanList.LastModDate = -1;
        }

        foreach(var ean in m_EanList.Items)
        {
            if(ean.Code.StartsWith("-"))
            {
                Debug.Log("Flawed Code found: " + ean.Code + " attempting redownload...");
                m_EanList.LastModDate = -1;
                break;
            }
        }

        Service.GetEanList(code, m_EanList.LastModDate, OnEanListResponse);
    }

    private void ValidateEanList(HTTPResponse response, int lastModeDate)
    {
        try
        {
            var json = response.DataAsText;

            m_EanList.Update(JsonUtility.FromJson<JsonEANList>(json), lastModeDate);
            m_EanList.Items.ForEach(ean => Service.GetEanIcon(ean, OnEanIconResponse));
            m_EanList.Items.ForEach(ean => Debug.Log("Ean: " + ean));
            SaveUtils.Save(this, this, "eans");  
            // An empty list sends no icon requests, so no icon reply would ever report success; it
            // must be reported here.
            if (Count == 0)
            {
                OnSuccess();
            }
        }
        catch
        {
            OnFailure();
        }
    }

    private void SaveIcon(HTTPResponse response, EANEntity ean)
    {
        // Icons are stored at 512 by 512 with trilinear filtering, and both textures are destroyed
        // once the PNG bytes are written.
        var t = response.DataAsTexture2D.Scale(EAN_TEXTURE_RESOLUTION, EAN_TEXTURE_RESOLUTION, FilterMode.Trilinear);
        t.name = ean.Name;
        File.WriteAllBytes(ean.IconPath, t.EncodeToPNG());
        Destroy(response.DataAsTexture2D);
        Destroy(t);
    }

}
