/*
 * Enables the assigned sprite only while the current language is English and hides it otherwise,
 * each time translations update.
 */
using Lean;

public class HideOnLanguageChange : LeanLocalizedBehaviour
{
    public UnityEngine.SpriteRenderer spriteRenderer;

    public override void UpdateTranslation(LeanTranslation translation)
    {
        if (spriteRenderer != null && LeanLocalization.Instance != null)
        {
            spriteRenderer.enabled = LeanLocalization.Instance.CurrentLanguage == "English";
        }
    }
}
