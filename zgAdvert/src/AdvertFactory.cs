/*
 * Fetches the ad list from the server named by the AdvertBaseUrl setting, using the shared
 * Instance. GetAds posts to /advert/getAds and, on a successful response, stores the list in the
 * static ADItems before raising the events. The remaining static members hold shared state that
 * other code reads and writes.
 */
using System.Collections.Generic;
using zgAdvert.Model;
using zgAdvert.Properties;
using System.Drawing;
using zgAdvert.Network;
using solroLor.Model;

namespace zgAdvert
{
    public class AdvertFactory
    {
        public delegate void ConnectedDelegate();
        public delegate void RecevieAdsDelegate(List<Model.ADItem> ads);

        public static bool isShowAd { get; set; }

        /// <summary>
        /// Null until a GetAds call succeeds or another caller assigns it; a failed request leaves
        /// the previous list in place.
        /// </summary>
        public static List<Model.ADItem> ADItems { get; set; }

        public event RecevieAdsDelegate AdsReceived;
        public event ConnectedDelegate Connected;

        public string Authorization { get; private set; }
        public static string AdvertBaseUrl { get; internal set; }
        public static string FileDir { get; private set; }
        public static string CacheDir { get; private set; }
        public static string DeviceId { get; set; }
        public static List<News> NewsItems { get; } = new List<News>();
        public static List<Poster> Posters { get; } = new List<Poster>();
        /// <summary>
        /// These getter-only lists are created once, so they are never null or replaced and can
        /// only change in place.
        /// </summary>
        public static List<Model.ADItem> CachedAdItems { get; } = new List<Model.ADItem>();
        public static string AdvertLocalUrl { get; set; }
        public static Bitmap back_bg { get; set; }
        public static string htmlstr { get; set; }

        //singlelton
        public static AdvertFactory Instance { get; } = new AdvertFactory();

        /// <summary>
        /// Asks the server named by the setting AdvertBaseUrl for the ads, off the calling thread.
        /// On success they are kept in ADItems, then Connected and AdsReceived are raised.
        /// </summary>
        public void GetAds()
        {
            AdvertBaseUrl = Config.AppSettings("AdvertBaseUrl");
            RequestBase request = new RequestBase(AdvertBaseUrl, "/advert/getAds") { Method = "POST" };
            NetworkCenter.Instance.SendRequest<RequestBase, GetAdsResponse>(request, response =>
            {
                // Returning here means a failed response raises neither event.
                if (!response.isSucceed)
                    return;
                ADItems = response.data;
                // Connected fires before AdsReceived, and both fire after ADItems is set, so
                // handlers of either event already see the new list.
                Connected?.Invoke();
                AdsReceived?.Invoke(ADItems);
            });
        }
    }
}
