/*
 * Edits the ranger's name. Typed characters are filtered against the allowed set from a text
 * asset. A TextMeshPro label shows the name through a translated format and mirrors the raw input
 * once the field has first been clicked.
 */
using System;
using System.Text.RegularExpressions;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RangerNameTextInput : MonoBehaviour, IPointerClickHandler
{
    private InputField inputField;
    private TextMeshProUGUI textMeshProComponent;

    public TextAsset allowedCharsTextAsset;
    
    private bool isFirstEntry;
    
    private string unknownName;
    private string rangerNameFormat;
    
    private string allowedChars;
    private string defaultName;

    private void Awake()
    {
        allowedChars = allowedCharsTextAsset.text;

        rangerNameFormat = $"newGameRangerNameFormat".GetTranslation();
        unknownName = $"newGameRangerNameUnknown".GetTranslation();
        defaultName = $"newGameRangerNameDefault".GetTranslation();
        
        textMeshProComponent = GetComponentInChildren<TextMeshProUGUI>();
        textMeshProComponent.text = string.Format(rangerNameFormat, defaultName);

        inputField = GetComponent<InputField>();
        inputField.onValidateInput += OnValidateInput;
        inputField.onEndEdit.AddListener(OnEndEdit);
        
        // The field starts with the operating system user name, and the label is then formatted
        // from it, replacing the default label set above.
        inputField.text = Environment.UserName;
        
        textMeshProComponent.text = string.Format(rangerNameFormat, inputField.text);
    }

    private void OnEndEdit(string final)
    {
        var name = final.Trim();
        
        // Remove consecutive spaces.
        name = Regex.Replace(name, @"[\s]{2,}", " ");
        
        // After trimming and collapsing, "  Ann   Lee " becomes "Ann Lee"; an empty result falls
        // back to the translated default name.
        name = string.IsNullOrEmpty(name) ? defaultName : name;
        inputField.text = name;
        inputField.textComponent.text = name;
        textMeshProComponent.text = string.Format(rangerNameFormat, name);
    }

    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        if (allowedChars.Contains(addedChar.ToString()))
        {
            return addedChar;
        }

        // Returning the null character makes InputField drop the typed character.
        return '\0';
    }

    private void LateUpdate()
    {
        // After the first click, the label copies the input's text every frame while the field has
        // focus.
        if (isFirstEntry && inputField.isFocused)
        {
            textMeshProComponent.text = inputField.textComponent.text;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isFirstEntry)
        {
            // The input's own text is made fully transparent so only the label can be seen.
            inputField.textComponent.color = new Color(0f, 0f, 0f, 0f);
            textMeshProComponent.text = null;
            isFirstEntry = true;
        }
    }
}
