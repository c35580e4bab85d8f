// Stand-in for Lean Localization's LeanLocalizationLoader (its core is not available here):
// reads its text assets, one phrase a line `Name = Text` (a literal \n is a line break, blank and
// # lines are skipped), into LeanLocalization for its SourceLanguage. Sources appended later
// (SourceTextOverrider does so in Awake) are read on the next lookup.
using System.Collections.Generic;
using UnityEngine;

namespace Lean {
    public class LeanLocalizationLoader : MonoBehaviour {
        private static readonly List<LeanLocalizationLoader> Loaders = new List<LeanLocalizationLoader>();

        public string SourceLanguage;
        public List<TextAsset> sources = new List<TextAsset>();

        private LeanLocalization loadedInto;
        private int loadedCount;

        protected virtual void Awake() {
            lock (LeanLocalization.Sync) Loaders.Add(this);
        }

        protected virtual void Start() {
            var instance = LeanLocalization.Instance;
            if (instance != null) {
                lock (LeanLocalization.Sync) Load(instance);
            }
        }

        protected virtual void OnDestroy() {
            lock (LeanLocalization.Sync) Loaders.Remove(this);
        }

        /// <summary>Reads every loader's sources not yet read into that localization (caller holds Sync).</summary>
        internal static void LoadPending(LeanLocalization instance) {
            foreach (var loader in Loaders) loader.Load(instance);
        }

        private void Load(LeanLocalization instance) {
            if (!ReferenceEquals(loadedInto, instance)) {
                loadedInto = instance;
                loadedCount = 0;
            }
            if (sources == null) return;
            for (; loadedCount < sources.Count; loadedCount++) {
                var source = sources[loadedCount];
                if (ReferenceEquals(source, null)) continue;
                foreach (var rawLine in source.text.Split('\n')) {
                    var line = rawLine.Trim();
                    if (line.Length == 0 || line[0] == '#') continue;
                    int equals = line.IndexOf('=');
                    if (equals <= 0) continue;
                    var text = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
                    instance.AddPhrase(line.Substring(0, equals).Trim()).AddTranslation(SourceLanguage).Text = text;
                }
            }
        }
    }
}
