// Stand-in for UnityEngine.Time, Application and Debug: frame time driven by Engine.Frame (1/60 s),
// the data folder from GAME_DATA_DIR, log lines to Engine.Output.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameLength = 1.0 / 60.0;
        internal static double t, ut, fixedT, levelT;
        internal static bool inFixed;
        internal static void Reset() { t = ut = fixedT = levelT = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false; }

        /// <summary>
        /// A fixed 1/60 s scaled by timeScale (0.5 gives 1/120 s), where Unity measures each real
        /// frame; inside fixed steps it is fixedDeltaTime, as in Unity.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : (float)(FrameLength * timeScale);
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => (float)FrameLength;
        /// <summary>
        /// Follows the simulated unscaled clock, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float timeSinceLevelLoad => (float)(t - levelT);
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Belarusian = 3, Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Ukrainian = 38, Unknown = 42,
    }

    public static class Application
    {
        /// <summary>The folder in GAME_DATA_DIR, else ./gamedata; created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "gamedata" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Fixed values here, whereas Unity reads the version from player settings and reports the
        /// real platform.
        /// </summary>
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "be" => SystemLanguage.Belarusian, "zh" => SystemLanguage.Chinese, "en" => SystemLanguage.English,
            "fr" => SystemLanguage.French, "de" => SystemLanguage.German, "it" => SystemLanguage.Italian,
            "ja" => SystemLanguage.Japanese, "ko" => SystemLanguage.Korean, "pl" => SystemLanguage.Polish,
            "pt" => SystemLanguage.Portuguese, "ru" => SystemLanguage.Russian, "es" => SystemLanguage.Spanish,
            "tr" => SystemLanguage.Turkish, "uk" => SystemLanguage.Ukrainian, _ => SystemLanguage.Unknown,
        };
    }

    public static class Debug
    {
        static void Out(string s) => Engine.Output?.Invoke(s);
        public static void Log(object message, Object context = null) => Out(message?.ToString() ?? "Null");
        public static void LogError(object message, Object context = null) => Out("Error: " + (message?.ToString() ?? "Null"));
        public static void LogException(Exception exception, Object context = null)
        {
            var at = exception.StackTrace?.Split('\n')[0].Trim();
            Out("Exception: " + exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : " (" + at + ")"));
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void Break() { }
    }
}
