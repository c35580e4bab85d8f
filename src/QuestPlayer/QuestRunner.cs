/*
 * Drives one text quest on screen. It builds or receives a Quest, fills the quest's variables from
 * the game (ranger name, reward, location names, date), starts it and acts as its listener,
 * turning text, parameter, image and answer callbacks into UI updates. Answer button clicks go
 * back into the quest, or finish the quest through the game. Completed answer sets are saved to
 * the game's quest state. LoadGame uses that state to resume by copying saved values over a
 * freshly started quest. Text from the quest passes through UpdateText, which turns its custom
 * tags into TextMeshPro rich text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using QuestPlayer;
using QuestPlayer.Expressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace QuestPlayer
{
    public class QuestRunner : MonoBehaviour, IQuestListener, AnswerButton.IAnswerButtonListener
    {
        public ThemeableText questText;
        /// <summary>
        /// Enabled again by SetText so the text box can resize to fit new content.
        /// </summary>
        private ContentSizeFitter questTextContentSizeFitter;
        public ScrollRect questTextScrollRect;
        public GameObject paramsPanel;
        /// <summary>
        /// Colour put in place of &lt;clr&gt; in parameter text; other text uses the current
        /// theme's additional colour instead.
        /// </summary>
        public Color parametersAdditionalColor = new Color(0.427450979f, 0.8862745f, 1f);
        public TextMeshProUGUI parametersTextSizeFitter;
        public TextMeshProUGUI parametersText;
        public RawImage questImage;
        public AnswerList answerList;
        public ThemeApplier themeApplier;

        public AudioClip successSound;
        public AudioClip failureSound;

        /// <summary>
        /// Scales the theme font size into the largest size allowed for parameter text, e.g. a
        /// theme font size of 24 allows at most 18.
        /// </summary>
        public float parametersFontSizeFactor = 0.75f;

        /// <summary>
        /// Shared buffer reused by every UpdateText call; it is cleared at the start of each call
        /// and its result is copied out with ToString.
        /// </summary>
        public readonly StringBuilder tempUpdateTextStringBuilder = new StringBuilder();

        public Quest Quest { get; private set; }

        public DateTime Date
        {
            get => date;
            // Assigning Date also writes the formatted date into the quest variables, so Quest
            // must already be set before the first assignment.
            private set
            {
                date = value;
                Quest.vars.SetCurDate(FormatDate(date));
            }
        }

        /// <summary>
        /// Raw text as the quest gave it, before tag processing; this is the version that gets
        /// saved.
        /// </summary>
        public string Text { get; private set; }

        public string LoadedImageName { get; private set; }

        public string ParametersText { get; private set; }

        public List<Answer> Answers { get; private set; }

        public string QuestName { get; private set; }

        public TextAsset QuestData { get; set; }

        public QuestType QuestType { get; set; }

        public RandomEventActivityType EventType { get; set; }

        public event Action QuestStarted;
        public event Action AnswerSelected;

        /// <summary>
        /// When true, Win, Lose and Death answers end the quest at once instead of showing a
        /// button.
        /// </summary>
        private bool shouldCloseOnAddingWinOrLoseAnswer;

        private DateTime date;

        /// <summary>
        /// Processed parameter text, kept so a font size change can refit it; it stays null until
        /// SetParameters runs with a parameters panel present.
        /// </summary>
        private string lastParameters;

        /// <summary>
        /// Matches spans such as &lt;format=center,10&gt;text&lt;/format&gt;. The lazy body stops
        /// at the first closing tag, and because . does not match a newline, a span that crosses a
        /// line break is not matched.
        /// </summary>
        private readonly Regex formatRegex = new Regex(@"<format=(?<align>(left|right|center)),\s*(?<lenght>[0-9]+)>(?<text>.*?)</format>");
        /// <summary>
        /// Matches decimal RGB tags such as &lt;color=255,128,0&gt;, which UpdateText turns into
        /// hex colour tags.
        /// </summary>
        private readonly Regex colorRegex = new Regex(@"<color\s*=\s*(?<red>[0-9]+),\s*(?<green>[0-9]+),\s*(?<blue>[0-9]+)>");

        /// <summary>
        /// Set when starting from a saved state, so the first AllAnswersAdded call after the resume
        /// does not overwrite the save.
        /// </summary>
        private bool willLoadGame;
        /// <summary>
        /// Bytes the quest was built from, kept for Restart; null when the quest was passed in as
        /// an object.
        /// </summary>
        private byte[] questData;
        private int rewardMoney;

        private void Awake()
        {
            Answers = new List<Answer>();
            questTextContentSizeFitter = questText.gameObject.GetComponent<ContentSizeFitter>();
        }

        private void UpdateImage(Texture2D texture)
        {
            questImage.texture = texture;
        }

        public void StartQuest(Quest quest, string questName, RandomEventActivityType eventActivityType,
            QuestState questState = null, bool closeOnAddingWinOrLoseAnswer = false, int rewardMoney = 0)
        {
            // Stored so StartQuest can write it to the quest variables and Restart can pass the
            // same reward again.
            this.rewardMoney = rewardMoney;
            
            QuestState questStateCopy = null;

            // The copy is taken from the game's current quest state, not from the argument. It is
            // taken before UpdateQuestState runs with the new quest below, so it holds the values
            // as they were before that call.
            if (questState != null)
            {
                questStateCopy = Singleton<GameController>.Instance.Game.QuestState.Clone();
            }

            willLoadGame = questState != null;

            shouldCloseOnAddingWinOrLoseAnswer = closeOnAddingWinOrLoseAnswer;

            if (questState != null)
            {
                QuestType = questState.questType;
            }

            QuestName = questName;
            Quest = quest;
            QuestData = null;
            questData = null;
            EventType = eventActivityType;

            Singleton<GameController>.Instance.Game.UpdateQuestState(Quest);

            // Starts the quest fresh; any saved state is then copied over the started quest rather
            // than replacing it.
            StartQuest();

            if (questStateCopy != null)
            {
                // If the saved data does not fit this quest, for example because the arrays differ
                // in length, the restore throws here and the quest ends as a loss.
                try
                {
                    LoadGame(questStateCopy);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    FinishQuest(QuestFinishCause.Lose);
                }
            }
        }
        
        public void StartQuest(string questName, byte[] questData, RandomEventActivityType eventActivityType,
            QuestState questState = null, bool closeOnAddingWinOrLoseAnswer = false, int rewardMoney = 0)
        {
            var quest = new Quest(questName, questData);

            StartQuest(quest, quest.name, eventActivityType, questState, closeOnAddingWinOrLoseAnswer, rewardMoney);
            // Kept after the start above, which clears the bytes of an earlier quest.
            this.questData = questData;
        }

        private void StartQuest()
        {
            // The panel stays hidden until SetParameters gives it non-empty text.
            if (paramsPanel != null)
            {
                paramsPanel.SetActive(false);
            }

            ClearAnswers();

            // Answer button clicks come back to OnAnswerButtonClicked.
            answerList.SetListener(this);

            var vars = Quest.vars;
            var game = Singleton<GameController>.Instance.Game;

            vars.SetRangerName(game.playerName);
            vars.SetRewardMoney(rewardMoney.ToString());

            var starSystem = game.GetPlayerStarSystem();
            // Location names are set only when the player's star system has planet text constants.
            // The star's translated name is used for both the destination star and the origin
            // star.
            if (starSystem != null && starSystem.PlanetTextConsts != null)
            {
                vars.SetLocationNames(
                    starSystem.PlanetTextConsts.toPlanet,
                    starSystem.name.GetTranslation(),
                    starSystem.PlanetTextConsts.fromPlanet,
                    starSystem.name.GetTranslation());
            }

            // Goes through the Date setter, which also sets the quest's current date variable.
            Date = game.date;

            // The listener is attached before Start, so any callbacks the quest makes while
            // starting reach this runner.
            Quest.SetListener(this);

            var playerParams = game.ExportParams();
            Quest.Start(game, playerParams);
            
            if (QuestStarted != null)
            {
                QuestStarted();
            }
        }

        /// <summary>
        /// Restores progress by index. Each saved location, path and parameter array is walked by
        /// its own length and written into the same index of the running quest, so the running
        /// quest needs at least as many of each.
        /// </summary>
        public void LoadGame(QuestState questState)
        {
            var savedQuest = questState.quest;

            if (savedQuest == null)
            {
                return;
            }

            for (var i = 0; i < savedQuest.locations.Length; i++)
            {
                var savedLocation = savedQuest.locations[i];
                var questLocation = Quest.locations[i];
                questLocation.curDescription = savedLocation.curDescription;

                for (var j = 0; j < savedLocation.paramDeltas.Length; j++)
                {
                    var targetParam = questLocation.paramDeltas[j].param;
                    var sourceParam = savedLocation.paramDeltas[j].param;
                    targetParam.CurValue = sourceParam.CurValue;
                    targetParam.Hidden = sourceParam.Hidden;
                    targetParam.CriticalEventOverride = sourceParam.CriticalEventOverride;
                }
            }

            for (var i = 0; i < savedQuest.paths.Length; i++)
            {
                Quest.paths[i].passesMadeCount = savedQuest.paths[i].passesMadeCount;
                Quest.paths[i].isAvailable = savedQuest.paths[i].isAvailable;
            }

            var vars = Quest.vars;
            var savedVars = savedQuest.vars;

            for (var i = 0; i < savedVars.parameters.Length; i++)
            {
                var targetParam = vars.parameters[i];
                var sourceParam = savedVars.parameters[i];
                targetParam.CurValue = sourceParam.CurValue;
                targetParam.Hidden = sourceParam.Hidden;
                targetParam.CriticalEventOverride = sourceParam.CriticalEventOverride;
            }

            vars.CriticalEvent = savedVars.CriticalEvent;

            // The curDate copied here is replaced a few lines down, when assigning Date writes the
            // formatted questDate instead.
            vars.curDate = savedVars.curDate;
            vars.fromPlanet = savedVars.fromPlanet;
            vars.fromStar = savedVars.fromStar;
            vars.ranger = savedVars.ranger;
            vars.rewardMoney = savedVars.rewardMoney;
            vars.startingMoney = savedVars.startingMoney;
            vars.toPlanet = savedVars.toPlanet;
            vars.toStar = savedVars.toStar;


            Date = questState.questDate;

            Quest.SetListener(this);

            // Image, parameters and text are restored from the saved UI snapshot rather than
            // recomputed by the quest.
            SetImage(questState.imageName);
            SetParameters(questState.parameters);
            SetText(questState.text);
            
            // Saved Answer objects are added back directly, skipping UpdateText, because their
            // text was already processed before it was saved.
            ClearAnswers();

            for (var i = 0; i < questState.answers.Count; i++)
            {
                var savedAnswer = questState.answers[i];
                AddAnswer(savedAnswer);
            }
        }

        /// <summary>
        /// Joins the day, the translated month name and the year with spaces; day 5 of month 3
        /// gives "5 ", then the translation of monthMarch, a space and the year.
        /// </summary>
        public static string FormatDate(DateTime dateTime)
        {
            return $"{dateTime.Day} {FormatMonth(dateTime.Month)} {dateTime.Year}";
        }

        public static string FormatMonth(int month)
        {
            switch (month)
            {
                case 1: return "monthJanuary".GetTranslation();
                case 2: return "monthFebruary".GetTranslation();
                case 3: return "monthMarch".GetTranslation();
                case 4: return "monthApril".GetTranslation();
                case 5: return "monthMay".GetTranslation();
                case 6: return "monthJune".GetTranslation();
                case 7: return "monthJuly".GetTranslation();
                case 8: return "monthAugust".GetTranslation();
                case 9: return "monthSeptember".GetTranslation();
                case 10: return "monthOctober".GetTranslation();
                case 11: return "monthNovember".GetTranslation();
                case 12: return "monthDecember".GetTranslation();
                default: throw new ArgumentOutOfRangeException("month");
            }
        }

        /// <summary>
        /// Font size changes are followed only while the runner is enabled.
        /// </summary>
        private void OnEnable()
        {
            themeApplier.FontSizeChanged += OnFontSizeChanged;
        }

        private void OnDisable()
        {
            themeApplier.FontSizeChanged -= OnFontSizeChanged;
        }

        private void OnFontSizeChanged()
        {
            // Refits the last processed parameters to the new theme font size.
            FindBestTextSize(lastParameters);
        }

        /// <summary>
        /// Advances the game calendar and the quest date by the same number of days, which also
        /// updates the quest's date variable.
        /// </summary>
        public void TimePasses(int days)
        {
            Singleton<GameController>.Instance.Game.AddDays(days);
            Date = Date.AddDays(days);
        }

        /// <summary>
        /// The raw text is kept in Text for saving, while the processed version is shown.
        /// </summary>
        public void SetText(string text)
        {
            Text = text;
            text = UpdateText(text, TextType.MainText);

            // The size fitter is enabled so the text box grows to the new content before the
            // scroll position is reset.
            questTextContentSizeFitter.enabled = true;
            
            questText.SetInitialText(text);
            
            StartCoroutine(UpdateScrollRect());
        }

        private IEnumerator DisableContentSizeFitter()
        {
            yield return null;
            
            questTextContentSizeFitter.enabled = false;
        }

        /// <summary>
        /// Waits one frame so the layout can rebuild for the new text, then sets the normalized
        /// position to one, which puts a vertical ScrollRect at its top.
        /// </summary>
        private IEnumerator UpdateScrollRect()
        {
            yield return null;
            
            questTextScrollRect.normalizedPosition = Vector2.one;
        }

        /// <summary>
        /// Converts quest markup into TextMeshPro rich text. Format spans are padded, numeric
        /// colour tags become hex tags, and then simple tags are swapped by plain replacement. Null
        /// or empty text is returned unchanged.
        /// </summary>
        private string UpdateText(string text, TextType textType, bool replaceClrTag = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var newText = formatRegex.Replace(text, m =>
            {
                var align = m.Groups["align"].ToString();
                var resultText = m.Groups["text"].Value;
                // A length too large for int fails the parse, and the text is kept without
                // padding.
                if (!int.TryParse(m.Groups["lenght"].Value, out var length))
                {
                    return resultText;
                }

                switch (align)
                {
                    case "left":
                        resultText = resultText.PadRight(length);
                        break;
                    case "right":
                        resultText = resultText.PadLeft(length);
                        break;
                    // Center puts half the spare width on the left, rounded down, and the rest on
                    // the right; length 10 with "abc" gives 3 spaces, abc, then 4 spaces. Text
                    // already longer than the length is left as it is.
                    case "center":
                        var left = Math.Max(0, length - resultText.Length) / 2;
                        resultText = resultText.PadLeft(resultText.Length + left).PadRight(length);
                        break;
                }

                return resultText;
            });

            newText = colorRegex.Replace(newText, m =>
            {
                // A number that overflows int.Parse falls back to <clr>, which becomes a colour
                // only when replaceClrTag is set.
                try
                {
                    var red = int.Parse(m.Groups["red"].Value);
                    var green = int.Parse(m.Groups["green"].Value);
                    var blue = int.Parse(m.Groups["blue"].Value);
                    // Each component is divided by 255, so 255,128,0 gives red 1, green about 0.5
                    // and blue 0.
                    var color = new Color(red / 255f, green / 255f, blue / 255f);
                    return string.Format("<color=#{0}>", color.ToHexStringRGBA());
                }
                catch (Exception)
                {
                    return "<clr>";
                }
            });

            tempUpdateTextStringBuilder.Clear();

            // Only main text gets the 5em line indent at its start.
            if (textType == TextType.MainText)
            {
                tempUpdateTextStringBuilder.Append("<line-indent=5em>");
            }

            tempUpdateTextStringBuilder.Append(newText);

            // Without this flag, any <clr> tags stay in the text as they are.
            if (replaceClrTag)
            {
                var color = textType == TextType.Parameters
                    ? parametersAdditionalColor
                    : themeApplier.CurrentTheme.additionalColor;
                tempUpdateTextStringBuilder.Replace("<clr>", string.Format("<color=#{0}>", color.ToHexStringRGBA()));
            }

            tempUpdateTextStringBuilder.Replace("<clrEnd>", "</color>");
            // <br> becomes a real newline only after the format regex has run, so it does not
            // break up a format span.
            tempUpdateTextStringBuilder.Replace("<br>", "\n");
            tempUpdateTextStringBuilder.Replace("<fix>", "<font=\"RobotoMono-Regular SDF\">");
            tempUpdateTextStringBuilder.Replace("</fix>", "</font>");
            // Leftover format tags, such as those the regex did not match, are removed last, and
            // their text is left unpadded.
            tempUpdateTextStringBuilder.Replace("<format>", string.Empty);
            tempUpdateTextStringBuilder.Replace("</format>", string.Empty);

            return tempUpdateTextStringBuilder.ToString();
        }

        /// <summary>
        /// Does nothing, not even storing the raw text, when the scene has no parameters panel.
        /// </summary>
        public void SetParameters(string parameters)
        {
            if (paramsPanel == null)
            {
                return;
            }

            ParametersText = parameters;
            lastParameters = UpdateText(parameters, TextType.Parameters, replaceClrTag: true);

            // An empty or null result hides the panel.
            paramsPanel.SetActive(!string.IsNullOrEmpty(lastParameters));

            parametersTextSizeFitter.fontSizeMax = themeApplier.FontSize * parametersFontSizeFactor;

            FindBestTextSize(lastParameters);
        }

        /// <summary>
        /// Uses a separate sizer text to find a font size that fits. That size and the text are
        /// then copied to the visible parameters text.
        /// </summary>
        private void FindBestTextSize(string parameters)
        {
            // This is null before any parameters are set, which happens when the font size changes
            // first.
            if (parameters == null)
            {
                return;
            }
            
            // Clear and set to maximum value to get its size.
            parametersTextSizeFitter.text = string.Empty;
            parametersTextSizeFitter.fontSizeMax = themeApplier.FontSize * parametersFontSizeFactor;
            parametersTextSizeFitter.text = parameters;
            parametersTextSizeFitter.ForceMeshUpdate();

            // Get actual size.
            var fontSize = parametersTextSizeFitter.fontSize;
        
            // Apply actual size.
            parametersText.fontSize = fontSize;
            parametersText.text = parameters;
        }

        /// <summary>
        /// A null name leaves the current image and LoadedImageName unchanged.
        /// </summary>
        public void SetImage(string imageName)
        {
            if (questImage == null || imageName == null)
            {
                return;
            }

            LoadedImageName = imageName;
            UpdateImage(imageName);
        }

        /// <summary>
        /// The provider is given the Texture2D overload of UpdateImage as its callback, which
        /// applies the loaded texture.
        /// </summary>
        private void UpdateImage(string imageName)
        {
            Singleton<QuestImageProvider>.Instance.LoadImage(imageName, UpdateImage);
        }

        /// <summary>
        /// Sends a clicked answer back to the quest according to its type. Answers are cleared
        /// first so the quest's response adds a fresh set, and AnswerSelected fires before the
        /// quest moves on.
        /// </summary>
        public void OnAnswerButtonClicked(AnswerButton button)
        {
            ClearAnswers();

            if (AnswerSelected != null)
            {
                AnswerSelected();
            }

            switch (button.Type)
            {
                case AnswerType.Normal:
                case AnswerType.ContinueToAnswer:
                    Quest.SelectAnswer(button.Data);

                    break;
                // A Disabled answer does nothing beyond the clearing above.
                case AnswerType.Disabled:
                    break;
                case AnswerType.ContinueToLocation:
                    Quest.EnterLocation(button.Data);

                    break;
                case AnswerType.ContinueCritical:
                    // After the critical event is processed, AllAnswersAdded is called here to
                    // save whatever answers it produced.
                    Quest.ProcessCriticalEvent();
                    AllAnswersAdded();

                    break;
                // Win, Lose and Death end the quest through the game rather than through the quest
                // itself.
                case AnswerType.Win:
                    FinishQuest(QuestFinishCause.Win);

                    break;
                case AnswerType.Lose:
                    FinishQuest(QuestFinishCause.Lose);

                    break;
                case AnswerType.Death:
                    FinishQuest(QuestFinishCause.Death);

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Keeps the on-screen list and the Answers list in step.
        /// </summary>
        private void ClearAnswers()
        {
            answerList.Clear();
            Answers.Clear();
        }

        public void Restart()
        {
            // Restarting the quest named Episode07c adds one to the game's count of failed
            // attempts.
            if (QuestName == "Episode07c")
            {
                Singleton<GameController>.Instance.Game.finalQuestFailedAttemptCount++;
            }

            // Builds the quest again from the stored bytes with no saved state. questData is only
            // set by the overload that takes bytes; a quest given as an object starts again as it is.
            if (questData != null)
            {
                StartQuest(QuestName, questData, EventType, null, shouldCloseOnAddingWinOrLoseAnswer, rewardMoney);
            }
            else
            {
                StartQuest(Quest, QuestName, EventType, null, shouldCloseOnAddingWinOrLoseAnswer, rewardMoney);
            }
        }

        public void WinQuest()
        {
            Singleton<GameController>.Instance.Game.FinishQuest(QuestFinishCause.Win);
        }

        public void FinishQuest(QuestFinishCause finishCause)
        {
            Singleton<GameController>.Instance.Game.FinishQuest(finishCause);
        }

        public void SetBackgroundMusic(string backgroundMusic)
        {
        }

        public void PlaySound(string sound)
        {
        }

        /// <summary>
        /// Answers is what gets saved and what IsTerminalState checks; answerList holds the
        /// buttons.
        /// </summary>
        public void AddAnswer(Answer answer)
        {
            Answers.Add(answer);
            answerList.AddAnswer(answer);
        }

        /// <summary>
        /// A normal answer; its id is passed back to Quest.SelectAnswer when it is clicked.
        /// </summary>
        public void AddAnswer(string text, int answer)
        {
            var answerText = UpdateText(text, TextType.Answer);
            AddAnswer(new Answer(answerText, AnswerType.Normal, answer));
        }

        public void AddAnswerDisabled(string text)
        {
            var answerText = UpdateText(text, TextType.Answer);
            AddAnswer(new Answer(answerText, AnswerType.Disabled, 0));
        }

        public void AddAnswerContinueCritical()
        {
            AddAnswer(new Answer(null, AnswerType.ContinueCritical, 0));
        }

        /// <summary>
        /// The success sound plays even when the quest closes at once.
        /// </summary>
        public void AddAnswerWin()
        {
            Singleton<SoundManager>.Instance.PlayOneShot(successSound);

            if (shouldCloseOnAddingWinOrLoseAnswer)
            {
                FinishQuest(QuestFinishCause.Win);
                return;
            }

            string answerText = null;
            // Only the quest named Prison gets its own label; other quests pass null text.
            if (QuestName == "Prison")
            {
                answerText = "prisonLeave".GetTranslation();
            }

            AddAnswer(new Answer(answerText, AnswerType.Win, 0));
        }

        public void AddAnswerLose()
        {
            Singleton<SoundManager>.Instance.PlayOneShot(failureSound);

            if (shouldCloseOnAddingWinOrLoseAnswer)
            {
                FinishQuest(QuestFinishCause.Lose);
                return;
            }

            string answerText = null;
            if (QuestName == "Prison")
            {
                answerText = "prisonEscape".GetTranslation();
            }

            AddAnswer(new Answer(answerText, AnswerType.Lose, 0));
        }

        public void AddAnswerDeath()
        {
            Singleton<SoundManager>.Instance.PlayOneShot(failureSound);

            if (shouldCloseOnAddingWinOrLoseAnswer)
            {
                FinishQuest(QuestFinishCause.Death);
                return;
            }

            AddAnswer(new Answer(null, AnswerType.Death, 0));
        }

        /// <summary>
        /// locIndex goes to Quest.EnterLocation when the answer is clicked.
        /// </summary>
        public void AddAnswerContinueToLocation(int locIndex)
        {
            AddAnswer(new Answer(null, AnswerType.ContinueToLocation, locIndex));
        }

        /// <summary>
        /// id goes to Quest.SelectAnswer when the answer is clicked, the same as for a normal
        /// answer.
        /// </summary>
        public void AddAnswerContinueToAnswer(int id)
        {
            AddAnswer(new Answer(null, AnswerType.ContinueToAnswer, id));
        }

        /// <summary>
        /// Saves the date, raw text, image name, raw parameters and answers as the state to resume
        /// from. An empty answer set is never saved and leaves willLoadGame as it is.
        /// </summary>
        public void AllAnswersAdded()
        {
            if (Answers.Count == 0)
            {
                return;
            }

            if (!willLoadGame)
            {
                Singleton<GameController>.Instance.Game.UpdateQuestState(Date, Text,
                    LoadedImageName, ParametersText, Answers);
            }
            else
            {
                willLoadGame = false;
            }
        }

        /// <summary>
        /// True when any answer is a Win, Lose or Death button.
        /// </summary>
        public bool IsTerminalState()
        {
            for (var i = 0; i < Answers.Count; i++)
            {
                var answer = Answers[i];
                if (answer.type == AnswerType.Death || answer.type == AnswerType.Lose ||
                    answer.type == AnswerType.Win)
                {
                    return true;
                }
            }

            return false;
        }

        public void OnUndockButtonClicked()
        {
            ClearAnswers();
            // The answers are cleared before re-entering the starting location, so the new
            // location's answers start from an empty list.
            Quest.ReenterStartingLocation();
        }

        /// <summary>
        /// Chooses whether the line indent is added (main text only) and which colour replaces
        /// &lt;clr&gt; (parameters or theme). Answer gets neither special case.
        /// </summary>
        private enum TextType
        {
            MainText,
            Answer,
            Parameters
        }
    }
}
