// Stand-in for TextMesh Pro (TMPro): written from the game's calls; only the namespace is named.
namespace TMPro { internal static class TMProPlaceholder { } }
