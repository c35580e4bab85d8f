/*
 * Loads a quest from a binary buffer and then plays it step by step through an IQuestListener. The
 * constructor reads, in a fixed order, a version header and some header fields. It then reads the
 * Variables, the locations and the paths, linking each location and path to that one shared
 * Variables object. Play begins with Start, which resets state and calls EnterLocation. The
 * listener is given answers whose chosen path index comes back through SelectAnswer, and that
 * leads to EnterLocation again. The textWasChanged flag carries between these calls so that only
 * one new text is shown before the player must answer, and SetListener must be called before any
 * play method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using QuestPlayer.Expressions;
using UnityEngine;
using Random = System.Random;

namespace QuestPlayer
{
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class Quest
    {
        /// <summary>
        /// Arguments are the quest, a location Num and a path Num: EnterLocation raises it with
        /// (loc.Num, 0), SelectAnswer with (0, mov.Num) and ProcessCriticalEvent with (0, 0).
        /// </summary>
        public event Action<Quest, int , int> CheckAchievements;

        /// <summary>
        /// A file is accepted only when its version lies in this range, and only a version equal to
        /// MaxSupportedVersion carries the extra major, minor and build block.
        /// </summary>
        public const int MinSupportedVersion = 1111111125;
        public const int MaxSupportedVersion = 1111111127;

        /// <summary>
        /// One generator shared by all quests, used when choosing which path is offered for each
        /// answer text.
        /// </summary>
        private static readonly Random random = new Random();

        [SerializeField]
        public string name;

        [SerializeField]
        public Location[] locations;

        [SerializeField]
        public Path[] paths;

        [SerializeField]
        public Variables vars;

        public string Description { get; private set; }

        /// <summary>
        /// Set only through SetListener, and every play method calls it, so it must be set before
        /// Start, EnterLocation or SelectAnswer.
        /// </summary>
        private IQuestListener listener;

        /// <summary>
        /// Set by ProcessEvent when a text is shown, and cleared by Start, when a continue answer
        /// is offered and after a full answer list is sent.
        /// </summary>
        private bool textWasChanged;

        [SerializeField]
        public int majorVersion = 1;

        [SerializeField]
        public int minorVersion = 0;

        public Race TargetRaceSet { get; private set; }

        /// <summary>
        /// CheckInTextExpressions writes a description here before each TextProcess call, so if a
        /// call fails the field still names the text being processed.
        /// </summary>
        public string checkedExpressionLocation;

        public Quest()
        {
        }

        /// <summary>
        /// Each read advances the buffer, so the reads must stay in this exact order even where a
        /// value is discarded.
        /// </summary>
        public Quest(string name, byte[] data)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.name = name;

            var buf = new LoadBuffer(data);

            var version = buf.ReadInt();
            if (version > MaxSupportedVersion || version < MinSupportedVersion)
            {
                throw new Exception(string.Format("QuestName: {0}, Version not supported: {1}", name, version));
            }

            // Versions above the maximum were rejected just above, so this branch runs only for a
            // version equal to MaxSupportedVersion.
            if (version >= MaxSupportedVersion)
            {
                majorVersion = buf.ReadInt();
                minorVersion = buf.ReadInt();
                buf.ReadString(); // Build - not used
            }
            else
            {
                majorVersion = 1;
                minorVersion = 0;
            }

            // These header fields are read only to move past them, and only TargetRaceSet is kept.
            buf.ReadByte();
            buf.ReadBool();
            TargetRaceSet = (Race)buf.ReadByte();
            buf.ReadByte();
            buf.ReadByte();
            buf.ReadInt();
            buf.ReadInt();
            buf.ReadInt();
            buf.ReadInt();
            buf.ReadInt();
            buf.ReadInt();
            buf.ReadInt();

            // Variables are loaded before locations and paths because their Link calls need the
            // loaded parameters.
            vars = new Variables();
            vars.Load(buf);

            var numLocs = buf.ReadInt();
            var numMoves = buf.ReadInt();
            // The first of these two strings is discarded and the second becomes Description.
            buf.ReadString();
            Description = buf.ReadString();

            locations = new Location[numLocs];
            for (var l = 0; l < locations.Length; l++)
            {
                var loc = new Location();
                // Locations get the file version for their Load, while paths are loaded without
                // it.
                loc.Load(buf, version);
                loc.Link(vars);
                locations[l] = loc;
            }
            paths = new Path[numMoves];
            for (var m = 0; m < paths.Length; m++)
            {
                var mov = new Path();
                mov.Load(buf);
                mov.Link(vars);
                paths[m] = mov;
            }
        }

        /// <summary>
        /// InitValues runs first so every parameter has a value, and then every stored text is
        /// passed through TextProcess in turn. Those texts are parameter view strings, critical
        /// messages, path start and end texts, path and location delta overrides, and location
        /// descriptions. Location descriptions are numbered from 1 in the description and parameter
        /// strings from 0.
        /// </summary>
        public void CheckInTextExpressions()
        {
            vars.InitValues();

            foreach (var par in vars.parameters)
            {
                for (var i = 0; i < par.viewStrings.Length; i++)
                {
                    checkedExpressionLocation = "par " + par.Name + " string " + i;
                    vars.TextProcess(par.viewStrings[i].text);
                }

                if (par.CriticalEvent != null)
                {
                    checkedExpressionLocation = "par " + par.Name + " critical message";
                    vars.TextProcess(par.CriticalEvent.text);
                }
            }

            foreach (var p in paths)
            {
                checkedExpressionLocation = "path " + p.Num + " start message";
                vars.TextProcess(p.StartPathMessage);

                checkedExpressionLocation = "path " + p.Num + " end message";
                vars.TextProcess(p.EndPathEvent.text);

                foreach (var delta in p.paramDeltas)
                {
                    checkedExpressionLocation = "path " + p.Num + " delta for " + delta.param.Name;
                    vars.TextProcess(delta.criticalEventOverride.text);
                }
            }

            foreach (var l in locations)
            {
                for (var i = 0; i < l.descriptions.Length; i++)
                {
                    var d = l.descriptions[i];
                    checkedExpressionLocation = "location " + l.Num + " description " + (i + 1);
                    vars.TextProcess(d.text);
                }

                foreach (var delta in l.paramDeltas)
                {
                    checkedExpressionLocation = "location " + l.Num + " delta for " + delta.param.Name;
                    vars.TextProcess(delta.criticalEventOverride.text);
                }
            }
        }

        /// <summary>
        /// An external parameter missing from exParams is checked as 0, and the method returns
        /// false at the first external parameter whose value fails ValueIsValid.
        /// </summary>
        public bool CheckStartingParams(PlayerParams exParams)
        {
            foreach (var par in vars.parameters)
            {
                if (par.IsExtParam && !par.ValueIsValid(exParams.GetInt(par.Name, 0)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// External parameters are written back under their own names. A non-external enabled money
        /// parameter is written as "ext_Money", so if several qualify the last one written wins.
        /// </summary>
        public void ExportParams(PlayerParams playerParams)
        {
            foreach (var par in vars.parameters)
            {
                if (par.IsExtParam)
                {
                    playerParams.SetInt(par.Name, par.CurValue);
                }
                else if (par.Money && par.Enabled)
                {
                    playerParams.SetInt("ext_Money", par.CurValue);
                }
            }
        }

        /// <summary>
        /// InitValues runs before UpdateVars so that player values overwrite the defaults, and pass
        /// counters are cleared before the first location is entered.
        /// </summary>
        public void Start(Game game, PlayerParams playerParams)
        {
            textWasChanged = false;
            var startLocIndex = FindStartingLocationIndex();
            if (startLocIndex == -1)
            {
                throw new Exception(string.Format("QuestName: {0} Can't find starting location", name));
            }

            vars.InitValues();
            UpdateVars(playerParams);

            foreach (var move in paths)
            {
                move.ClearPasses();
            }

            foreach (var loc in locations)
            {
                loc.ClearPasses();
            }

            EnterLocation(startLocIndex);
        }

        public void UpdateVars(PlayerParams playerParams)
        {
            for (var i = 0; i < vars.parameters.Length; i++)
            {
                var par = vars.parameters[i];

                if (par.IsExtParam)
                {
                    par.AssignValue(playerParams.GetInt(par.Name, 0));
                }
            }

            vars.SetPlayerMoney(playerParams.Money);
        }

        /// <summary>
        /// Returns the array index, not the Num, of the first location whose type is Start, or -1
        /// if there is none.
        /// </summary>
        private int FindStartingLocationIndex()
        {
            var startLocIndex = -1;
            for (var i = 0; i < locations.Length; i++)
            {
                var l = locations[i];
                if (l.LocationType == LocationType.Start)
                {
                    startLocIndex = i;
                    break;
                }
            }
            return startLocIndex;
        }

        /// <summary>
        /// Takes an index into locations. If text is already pending and the location is not Void,
        /// the player first gets a continue answer that re-enters this same index. The flag is
        /// cleared so that the re-entry proceeds normally, while Void locations skip this pause.
        /// </summary>
        public void EnterLocation(int locIndex)
        {
            var loc = locations[locIndex];

            if (textWasChanged && loc.LocationType != LocationType.Void)
            {
                textWasChanged = false;
                listener.AddAnswerContinueToLocation(locIndex);
                listener.AllAnswersAdded();
                return;
            }

            // Deltas, days and the pass count are applied before criticals are checked, and the
            // check result is kept before the description can change any text.
            loc.ApplyParamDeltas();
            if (loc.DaysCost != 0)
            {
                listener.TimePasses(loc.DaysCost);
            }

            loc.IncPassesMadeCount();

            listener.SetParameters(vars.GetParametersText());
            var criticalEventExists = vars.CheckCriticals();

            var locDescEvent = loc.GetDescription();
            if (locDescEvent != null)
            {
                // Any pending text would have returned above unless the location is Void, so here
                // the description is shown only when no text is pending.
                if (!textWasChanged || loc.LocationType != LocationType.Void)
                {
                    ProcessEvent(locDescEvent);

                    if (CheckAchievements != null)
                    {
                        CheckAchievements(this, loc.Num, 0);
                    }
                }
            }

            // A critical event ends the step: if a description was just shown, the player gets a
            // continue answer before the critical event is processed.
            if (criticalEventExists)
            {
                if (textWasChanged)
                {
                    listener.AddAnswerContinueCritical();
                }
                else
                {
                    ProcessCriticalEvent();
                }

                listener.AllAnswersAdded();
                return;
            }

            // For Win, Death and Fail, a shown description means the player first gets a final
            // answer and the code falls through to AllAnswersAdded. Otherwise the quest finishes
            // at once, with no answer list sent.
            if (loc.LocationType == LocationType.Win)
            {
                if (textWasChanged)
                {
                    listener.AddAnswerWin();
                } else
                {
                    listener.FinishQuest(QuestFinishCause.Win);
                    return;
                }
            }
            else if (loc.LocationType == LocationType.Death)
            {
                if (textWasChanged)
                {
                    listener.AddAnswerDeath();
                }
                else
                {
                    listener.FinishQuest(QuestFinishCause.Death);
                    return;
                }
            }
            else if (loc.LocationType == LocationType.Fail)
            {
                if (textWasChanged)
                {
                    listener.AddAnswerLose();
                }
                else
                {
                    listener.FinishQuest(QuestFinishCause.Lose);
                    return;
                }
            }
            else
            {
                // Collecting available paths and groupping for answers
                var answers = new List<PathAndText>();
                // A path is collected only if it starts at this location's Num, has passes left
                // and leads to a location that has passes left. A missing target location counts
                // as having no passes left. A closed path is kept only when AlwaysShow is set and
                // its start message is non-empty.
                var allTexts = new HashSet<string>();
                for (var i = 0; i < paths.Length; i++)
                {
                    var mov = paths[i];
                    if (mov.FromLocation != loc.Num)
                    {
                        continue;
                    }

                    if (!mov.PassesLeft())
                    {
                        continue;
                    }

                    var toLocSatisfyPasses = false;
                    foreach (var l in locations)
                    {
                        if (l.Num != mov.ToLocation)
                        {
                            continue;
                        }

                        toLocSatisfyPasses = l.PassesLeft();
                        break;
                    }

                    if (!toLocSatisfyPasses)
                    {
                        continue;
                    }

                    mov.CheckIfOpen();
                    if (!mov.isAvailable && (!mov.AlwaysShow || string.IsNullOrEmpty(mov.StartPathMessage)))
                    {
                        continue;
                    }

                    // Paths are grouped by their processed text, and allTexts holds each distinct
                    // text once.
                    var txt = vars.TextProcess(mov.StartPathMessage);
                    answers.Add(new PathAndText(mov, i, txt));
                    allTexts.Add(txt);
                }

                // Selecting one path for each text
                var pathsAvailable = new List<PathAndText>();
                var answersWithEqualTexts = new List<PathAndText>();
                // For each text, available paths take precedence and a closed AlwaysShow path is
                // kept only as a lone placeholder. For example, a closed A, then an available B,
                // then an available C gives [A], then [B], then [B, C].
                foreach (var text in allTexts)
                {
                    answersWithEqualTexts.Clear();
                    foreach (var ans in answers)
                    {
                        if (ans.text != text)
                        {
                            continue;
                        }

                        if (!ans.path.isAvailable && !ans.path.AlwaysShow)
                        {
                            continue;
                        }

                        if (!ans.path.isAvailable && answersWithEqualTexts.Count > 0)
                        {
                            continue;
                        }

                        if (answersWithEqualTexts.Count == 0 || answersWithEqualTexts[0].path.isAvailable)
                        {
                            answersWithEqualTexts.Add(ans);
                        }
                        else
                        {
                            answersWithEqualTexts[0] = ans;
                        }
                    }

                    double maxProbability = 0;
                    foreach (var ans in answersWithEqualTexts)
                    {
                        if (ans.path.Probability > maxProbability)
                        {
                            maxProbability = ans.path.Probability;
                        }
                    }

                    // A lone path is offered with chance equal to its Probability against a sample
                    // in [0, 1), so 0.3 passes about 30% of the time and 1 or more always passes.
                    if (answersWithEqualTexts.Count == 1)
                    {
                        var sample = random.NextDouble();
                        if (maxProbability >= sample)
                        {
                            pathsAvailable.Add(answersWithEqualTexts[0]);
                        }
                    }
                    else
                    {
                        // Proability less than 1 percent of the maximum should be removed
                        for (var i = answersWithEqualTexts.Count - 1; i >= 0; i--)
                        {
                            // For example, with probabilities 100 and 0.5 the threshold is 1, so
                            // the 0.5 path is dropped.
                            if (answersWithEqualTexts[i].path.Probability <= maxProbability * 0.01)
                            {
                                answersWithEqualTexts.RemoveAt(i);
                            }
                        }

                        // With every probability at zero nothing is left, and the text is not offered.
                        if (answersWithEqualTexts.Count == 0)
                        {
                            continue;
                        }

                        // Calculating a new sum
                        double probabilitySum = 0;
                        for (var i = 0; i < answersWithEqualTexts.Count; i++)
                        {
                            probabilitySum += answersWithEqualTexts[i].path.Probability;
                        }

                        // Finding path
                        var sample = random.NextDouble() * probabilitySum;
                        var selectedPath = answersWithEqualTexts[answersWithEqualTexts.Count - 1];
                        foreach (var ans in answersWithEqualTexts)
                        {
                            if (ans.path.Probability > sample)
                            {
                                selectedPath = ans;
                                break;
                            }

                            sample -= ans.path.Probability;
                        }

                        pathsAvailable.Add(selectedPath);
                    }
                }

                if (pathsAvailable.Count == 0)
                {
                    throw new Exception(string.Format("QuestName: {0} No available answers. Location index: {1}", name, loc.Num));
                }

                // Check the special situation - single path link which must be processed without user input.
                if (pathsAvailable.Count == 1 && string.IsNullOrEmpty(pathsAvailable[0].text))
                {
                    SelectAnswer(pathsAvailable[0].index);
                    return;
                }

                pathsAvailable.Shuffle();
                // The bubble sort keeps the order of equal ShowOrder values, so answers with the
                // same ShowOrder stay in the order Shuffle left them in.
                SortAnswers(pathsAvailable); // This sort should be after shuffling
                foreach (var ans in pathsAvailable)
                {
                    // Sometimes empty answers may be in proceed.
                    if (!string.IsNullOrEmpty(ans.text))
                    {
                        // A closed path reaches this point only as an AlwaysShow placeholder, and
                        // it is shown without an index so it cannot be chosen.
                        if (ans.path.isAvailable)
                        {
                            listener.AddAnswer(ans.text, ans.index);
                        }
                        else
                        {
                            listener.AddAnswerDisabled(ans.text);
                        }
                    }
                }

                // Once the answers are listed, the next SelectAnswer starts with no text pending.
                textWasChanged = false;
            }

            listener.AllAnswersAdded();
        }

        /// <summary>
        /// Sorts in place by ascending ShowOrder. It swaps only when the left value is strictly
        /// greater, so [3a, 1, 3b] becomes [1, 3a, 3b] and the two 3s keep their order.
        /// </summary>
        private static void SortAnswers(List<PathAndText> answers)
        {
            // Use Bubble sorting just because it is stable for equal values.
            for (int i = 1; i <= answers.Count; i++)
            {
                for (int j = 0; j < answers.Count - i; j++)
                {
                    if (answers[j].path.ShowOrder > answers[j + 1].path.ShowOrder)
                    {
                        var tmp = answers[j];
                        answers[j] = answers[j + 1];
                        answers[j + 1] = tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Takes an index into paths. If text is pending and this path has an end text, the player
        /// first gets a continue answer that returns to this same path index. After the end text is
        /// shown, EnterLocation will usually pause with a continue answer unless the target is
        /// Void.
        /// </summary>
        public void SelectAnswer(int no)
        {
            var mov = paths[no];

            if (textWasChanged && !string.IsNullOrEmpty(mov.EndPathEvent.text))
            {
                textWasChanged = false;
                listener.AddAnswerContinueToAnswer(no);
                listener.AllAnswersAdded();
                return;
            }

            mov.ApplyParamDeltas();
            if (mov.DaysCost != 0)
            {
                listener.TimePasses(mov.DaysCost);
            }

            mov.IncPassesMadeCount();

            listener.SetParameters(vars.GetParametersText());
            var criticalEventExists = vars.CheckCriticals();

            // The target is found by matching Num, and findLoc holds its array index because
            // EnterLocation expects an index.
            var findLoc = -1;
            for (var i = 0; i < locations.Length; i++)
            {
                var loc = locations[i];
                if (loc.Num == mov.ToLocation)
                {
                    findLoc = i;
                    break;
                }
            }

            if (findLoc == -1)
            {
                throw new Exception(string.Format("QuestName: {0} Can't find location {1}", name, mov.ToLocation));
            }

            ProcessEvent(mov.EndPathEvent);
            if (!string.IsNullOrEmpty(mov.EndPathEvent.text) || !string.IsNullOrEmpty(mov.StartPathMessage))
            {
                // Yes, this prevents empty answers from checking achievements.
                if (CheckAchievements != null)
                {
                    CheckAchievements(this, 0, mov.Num);
                }
            }

            if (criticalEventExists)
            {
                if (textWasChanged)
                {
                    listener.AddAnswerContinueCritical();
                }
                else
                {
                    ProcessCriticalEvent();
                }

                listener.AllAnswersAdded();
            }
            else
            {
                EnterLocation(findLoc);
            }
        }

        /// <summary>
        /// Each of the four fields is used only when non-empty. Only text sets textWasChanged and
        /// notifies the game through the GameController singleton.
        /// </summary>
        private void ProcessEvent(Event evnt)
        {
            if (!string.IsNullOrEmpty(evnt.text))
            {
                var txt = vars.TextProcess(evnt.text);
                listener.SetText(txt);
                Singleton<GameController>.Instance.Game.QuestTextChanged(this);
                textWasChanged = true;
            }

            if (!string.IsNullOrEmpty(evnt.image))
            {
                listener.SetImage(evnt.image);
            }

            if (!string.IsNullOrEmpty(evnt.sound))
            {
                listener.PlaySound(evnt.sound);
            }

            if (!string.IsNullOrEmpty(evnt.backgroundMusic))
            {
                listener.SetBackgroundMusic(evnt.backgroundMusic);
            }
        }

        /// <summary>
        /// Throws if Variables holds no critical event. The event type decides which final answer
        /// is added, and Normal adds none. AllAnswersAdded is left to the caller, as EnterLocation
        /// and SelectAnswer do.
        /// </summary>
        public void ProcessCriticalEvent()
        {
            var evnt = vars.CriticalEvent;
            if (evnt == null)
            {
                throw new Exception(string.Format("QuestName: {0} No critical event", name));
            }

            ProcessEvent(evnt);

            if (CheckAchievements != null)
            {
                CheckAchievements(this, 0, 0);
            }

            switch (evnt.type)
            {
                case EventType.Normal:
                    break;
                case EventType.Failure:
                    listener.AddAnswerLose();
                    break;
                case EventType.Success:
                    listener.AddAnswerWin();
                    break;
                case EventType.PlayerDeath:
                    listener.AddAnswerDeath();
                    break;
            }
        }

        public void SetListener(IQuestListener questListener)
        {
            listener = questListener;
        }

        /// <summary>
        /// Unlike Start, this does not reset variables or pass counters.
        /// </summary>
        public void ReenterStartingLocation()
        {
            EnterLocation(FindStartingLocationIndex());
        }

        /// <summary>
        /// Pairs a path with its processed start text and its index in paths, which is the number
        /// SelectAnswer expects back.
        /// </summary>
        private class PathAndText
        {
            public readonly Path path;
            public readonly string text;
            public readonly int index;

            public PathAndText(Path path, int index, string text)
            {
                this.path = path;
                this.index = index;
                this.text = text;
            }
        }
    }
}
