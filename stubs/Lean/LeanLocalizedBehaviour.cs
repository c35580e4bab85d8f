// Stand-in for Lean Localization's LeanLocalizedBehaviour (its core is not available here): a
// component showing one phrase, updated when enabled and when the language changes.
using UnityEngine;

namespace Lean {
    public abstract class LeanLocalizedBehaviour : MonoBehaviour {
        public string PhraseName;

        public void SetPhraseName(string newPhraseName) {
            PhraseName = newPhraseName;
            UpdateLocalization();
        }

        public void UpdateLocalization() {
            UpdateTranslation(LeanLocalization.GetTranslation(PhraseName));
        }

        public abstract void UpdateTranslation(LeanTranslation translation);

        protected virtual void OnEnable() {
            LeanLocalization.EnabledBehaviours.Add(this);
            UpdateLocalization();
        }

        protected virtual void OnDisable() {
            LeanLocalization.EnabledBehaviours.Remove(this);
        }
    }
}
