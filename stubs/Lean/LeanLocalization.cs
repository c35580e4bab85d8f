// Stand-in for Lean Localization's LeanLocalization (its core is not available here): holds the
// phrases and the current language, and updates every enabled LeanLocalizedBehaviour when the
// language changes. Lookups may come from a worker thread (galaxy generation), so they lock.
using System.Collections.Generic;
using UnityEngine;

namespace Lean {
    public class LeanLocalization : MonoBehaviour {
        public static LeanLocalization Instance;

        internal static readonly object Sync = new object();
        internal static readonly List<LeanLocalizedBehaviour> EnabledBehaviours = new List<LeanLocalizedBehaviour>();

        public string CurrentLanguage;
        public List<LeanPhrase> Phrases = new List<LeanPhrase>();

        private readonly Dictionary<string, LeanPhrase> phrasesByName = new Dictionary<string, LeanPhrase>();

        protected virtual void Awake() {
            Instance = this;
        }

        protected virtual void OnDestroy() {
            if (Instance == this) Instance = null;
        }

        public void SetLanguage(string newLanguage) {
            CurrentLanguage = newLanguage;
            foreach (var behaviour in EnabledBehaviours.ToArray()) {
                behaviour.UpdateLocalization();
            }
        }

        /// <summary>The phrase of that name, made when missing.</summary>
        public LeanPhrase AddPhrase(string phraseName) {
            lock (Sync) {
                if (!phrasesByName.TryGetValue(phraseName, out var phrase)) {
                    phrase = new LeanPhrase { Name = phraseName };
                    Phrases.Add(phrase);
                    phrasesByName[phraseName] = phrase;
                }
                return phrase;
            }
        }

        /// <summary>The phrase's translation in the current language, or null.</summary>
        public static LeanTranslation GetTranslation(string phraseName) {
            var instance = Instance;
            if (ReferenceEquals(instance, null) || phraseName == null) return null;
            lock (Sync) {
                LeanLocalizationLoader.LoadPending(instance);
                return instance.phrasesByName.TryGetValue(phraseName, out var phrase)
                    ? phrase.FindTranslation(instance.CurrentLanguage)
                    : null;
            }
        }

        public static string GetTranslationText(string phraseName) {
            var translation = GetTranslation(phraseName);
            return translation != null ? translation.Text : null;
        }
    }
}
