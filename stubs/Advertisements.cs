// Stand-in for Unity Ads (UnityEngine.Advertisements): written from the game's calls; only the namespace is named.
namespace UnityEngine.Advertisements { internal static class AdvertisementPlaceholder { } }
