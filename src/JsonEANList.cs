using System;
using System.Collections.Generic;

// NOTE: The EAN list of a country as the web service sends it.
[Serializable]
public class JsonEANList
{
    public List<JsonEAN> eans;

    [Serializable]
    public class JsonEAN
    {
        public string id;
        public string ean;
        public string name;
        public string iconUrl;
        public bool fairBio;
    }
}
