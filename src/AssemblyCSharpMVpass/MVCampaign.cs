/*
 * Serializable record of string fields describing one ad campaign, the type taken by
 * MVAdCampaignCallback; size, timestamp and index are strings too.
 */
using System;


namespace AssemblyCSharpMVpass
{
    [Serializable]
    public class MVCampaign
    {
        public string adId;
        public string packageName;
        public string appName;
        public string appDesc;
        public string appSize;
        public string iconUrl;
        public string imageUrl;
        public string adCall;
        public string type;
        public string timestamp;
        public string dataTemplate;
        public string index;
    }

}
