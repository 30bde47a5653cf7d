// Stand-in for the Muneris SDK: Muneris.BannerAd (banner ads); calls are recorded, no banner ever loads.
using System.Collections.Generic;

namespace Muneris.BannerAd
{
    public enum BannerPosition { PositionTop, PositionBottom }

    public enum BannerSize { Standard320x50, Tablet728x90 }

    public interface IBannerAdCallback
    {
        void OnBannerAdLoaded(BannerAdResponse response);
    }

    /// <summary>A loaded banner; Show/Hide/Remove are recorded in BannerAds.Calls.</summary>
    public class BannerAdResponse
    {
        public readonly string Zone;
        public BannerAdResponse(string zone) { Zone = zone; }
        public void Show() { BannerAds.Record("Show " + Zone); }
        public void Hide() { BannerAds.Record("Hide " + Zone); }
        public void Remove() { BannerAds.Record("Remove " + Zone); }
    }

    public static class BannerAds
    {
        /// <summary>Every banner call, in order, as text (tests read this).</summary>
        public static readonly List<string> Calls = new List<string>();

        public static void SetDefaultBannerAd(BannerPosition position, BannerSize size, bool autoRefresh)
        {
            Record("SetDefaultBannerAd " + position + " " + size + " " + autoRefresh);
        }

        public static void RegisterBannerAd(string zone, BannerPosition position, BannerSize size, bool autoRefresh)
        {
            Record("RegisterBannerAd " + zone + " " + position + " " + size + " " + autoRefresh);
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            global::Muneris.Muneris.Log("BannerAd " + call);
        }
    }
}
