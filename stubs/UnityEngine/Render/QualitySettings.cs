// Stand-in for Unity's QualitySettings: the chosen quality level and shadow setting are kept (nothing is drawn).
namespace UnityEngine
{
    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        static int level = 5;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }
}
