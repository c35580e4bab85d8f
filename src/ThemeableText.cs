/*
 * Colors and sizes a TextMeshPro label from the current theme. It reads the theme from a
 * ThemeApplier when enabled or when its text is set. The color is dimmed when the parent Button is
 * not interactable. Each <clr> marker in the stored text becomes a color tag using the theme's
 * additional color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


[RequireComponent(typeof(TextMeshProUGUI))]
public class ThemeableText : MonoBehaviour
{
   public ThemeApplier themeApplier;

   private TextMeshProUGUI text;
   private Button button;
   private string initialText;

   public bool canChangeFont = true;

   void Awake()
   {
      text = GetComponent<TextMeshProUGUI>();
      // Looks only at the direct parent; button stays null when the parent has no Button.
      button = transform.parent.GetComponent<Button>();
   }

   private void OnEnable()
   {
      if (themeApplier == null)
      {
         return;
      }

      ApplyTheme(themeApplier.CurrentTheme);
      ApplyFontSize(themeApplier.FontSize);
   }

   public void SetInitialText(string initialText)
   {
      this.initialText = initialText;
      ApplyTheme(themeApplier.CurrentTheme);
      ApplyFontSize(themeApplier.FontSize);
   }

   public void ApplyTheme(ThemeApplier.Theme theme)
   {
      if (text == null) return;

      if (button != null)
      {
         text.color = button.interactable ? theme.mainColor : theme.disabledColor;
      }
      else
      {
         text.color = theme.mainColor;
      }

      if (initialText != null)
      {
         var hexStringRGB = theme.additionalColor.ToHexStringRGBA();
         // Rebuilt from initialText every time, so repeated theme changes do not stack tags on an
         // already replaced string.
         text.text = initialText.Replace("<clr>", $"<color=#{hexStringRGB}>");
      }
   }

   public void ApplyFontSize(float fontSize)
   {
      if (text == null) return;

      if (canChangeFont)
      {
         text.fontSize = fontSize;

         var scrollRect = GetComponentInParent<ScrollRect>();
         if (scrollRect != null)
         {
            // Reassigning the current position makes the ScrollRect recompute its content position
            // after the text was resized.
            scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
         }
      }
   }
}
