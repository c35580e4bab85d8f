// Stand-in for UnityEngine's Application and Debug (Unity is not available here), for a desktop player on
// Linux. persistentDataPath is the folder named by the environment variable PROGRAM_DATA_PATH (read each
// time; default ~/.local/share/Program), created when missing. Quit only sets QuitRequested for the host.
// Debug.Log* write to the console and raise Application.logMessageReceivedThreaded.
using System;
using System.IO;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional,
        Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceivedThreaded;

        public static string persistentDataPath {
            get {
                var p = Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Program");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine it runs on; Unity reports the platform
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        /// <summary>Settable by the host or tests (Unity reads it from the system).</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>Settable by the host or tests (Unity reads it from the system).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only stored here: nothing reads it to pace frames, whereas Unity caps the frame rate
        /// with it. EngineLoop.Step takes its own deltaTime instead.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Stand-in API: set by Quit for the host to read.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit() {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }
        /// <summary>
        /// Only logs the URL in this stub; Unity hands it to the system's default handler to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Only logs in this stub; no image file is written, unlike Unity.
        /// </summary>
        public static void CaptureScreenshot(string filename) => Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is drawn)");

        internal static void Raise(string condition, string stackTrace, LogType type) {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug {
        /// <summary>
        /// Always false in this stub; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(LogType type, object message, string stackTrace = "") {
            var text = message?.ToString() ?? "Null";
            var line = type == LogType.Log ? text : type + ": " + text;
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line);
            else Console.Error.WriteLine(line);
            Application.Raise(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message, Environment.StackTrace);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), Environment.StackTrace);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }
}
