using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using QuestPlayer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Writes a .qm quest (layout: shared/qm-format.md) in a few lines, e.g.
/// <code>new Qm().Param("Money", 0, 100, start: "10")
///     .Location(1, LocationType.Start, "Hi [p1]").Location(2, LocationType.Win, "Won")
///     .Path(1, 2, "Go", Qm.Add(1, 5)).Bytes()</code>
/// Options such as Days, Passes, End, Logic, Gates apply to the location or path added last.
/// <c>using (quest.Install("Name")) {...}</c> makes it loadable (quest list, QuestDataProvider) while in scope;
/// Qm.Play("Name") plays it from the main menu through the quest list in the QuestPlayer scene, Qm.Text,
/// Params and Answers read what the player sees, Qm.Answer clicks an answer.
/// </summary>
public class Qm {
    public class Delta {
        public int Param, Value;
        public ChangeType Type;
        public ViewChange View;
        public string Formula = "", Critical = "";
    }

    public class Gate {
        public int Param, Min = int.MinValue, Max = int.MaxValue;
        public int[] Values = new int[0], Mods = new int[0];
        public bool NotValues, NotMods;
    }

    class Par {
        public string Name, Start, CriticalText;
        public int Min, Max;
        public EventType Critical;
        public bool AtMin, ShowIfZero, Money, Enabled;
        public (int min, int max, string text)[] Views;
    }

    class Loc {
        public int Num, Days, Passes;
        public LocationType Type;
        public List<string> Texts = new List<string>();
        public Delta[] Deltas;
        public bool Random;
        public string Order = "";
    }

    class Move {
        public int Num, From, To, Days, Passes, ShowOrder;
        public double Probability = 1;
        public bool AlwaysShow;
        public Gate[] Gates = new Gate[0];
        public Delta[] Deltas;
        public string Logic = "", Answer, End = "";
    }

    readonly List<Par> pars = new List<Par>();
    readonly List<Loc> locs = new List<Loc>();
    readonly List<Move> moves = new List<Move>();
    object last;

    public static Delta Set(int param, int value, ViewChange view = ViewChange.NoChange, string critical = "") =>
        new Delta { Param = param, Value = value, Type = ChangeType.Assing, View = view, Critical = critical };
    public static Delta Add(int param, int value, ViewChange view = ViewChange.NoChange, string critical = "") =>
        new Delta { Param = param, Value = value, Type = ChangeType.ChangeByValue, View = view, Critical = critical };
    public static Delta Percent(int param, int value) =>
        new Delta { Param = param, Value = value, Type = ChangeType.ChangeByPercent };
    public static Delta Expr(int param, string formula, string critical = "") =>
        new Delta { Param = param, Type = ChangeType.Expression, Formula = formula, Critical = critical };
    /// <summary>Open while min &lt;= pN &lt;= max (bounds at the parameter's own limits never block).</summary>
    public static Gate Between(int param, int min, int max) => new Gate { Param = param, Min = min, Max = max };
    /// <summary>Open while pN is (not) one of values.</summary>
    public static Gate In(int param, bool not, params int[] values) => new Gate { Param = param, Values = values, NotValues = not };
    /// <summary>Open while pN is (not) divisible by one of divisors.</summary>
    public static Gate Mod(int param, bool not, params int[] divisors) => new Gate { Param = param, Mods = divisors, NotMods = not };

    /// <summary>
    /// Parameter N (1-based, in the order added). critical: what reaching max (or min with atMin) does.
    /// Without views the parameter shows as "Name: value".
    /// </summary>
    public Qm Param(string name, int min, int max, string start = "0", EventType critical = EventType.Normal,
        bool atMin = false, string criticalText = "", bool showIfZero = true, bool money = false, bool enabled = true,
        params (int min, int max, string text)[] views) {
        pars.Add(new Par {
            Name = name, Min = min, Max = max, Start = start, Critical = critical, AtMin = atMin, CriticalText = criticalText,
            ShowIfZero = showIfZero, Money = money, Enabled = enabled,
            Views = views.Length > 0 ? views : new[] { (min, max, name + ": <>") }
        });
        return this;
    }

    public Qm Location(int num, LocationType type, string text, params Delta[] deltas) {
        var l = new Loc { Num = num, Type = type, Deltas = deltas };
        if (text != null)
            l.Texts.Add(text);
        locs.Add(l);
        last = l;
        return this;
    }

    /// <summary>A path numbered in the order added; an empty answer makes it taken without a click.</summary>
    public Qm Path(int from, int to, string answer, params Delta[] deltas) {
        var m = new Move { Num = moves.Count + 1, From = from, To = to, Answer = answer, Deltas = deltas };
        moves.Add(m);
        last = m;
        return this;
    }

    public Qm Days(int days) { if (last is Loc l) l.Days = days; else ((Move)last).Days = days; return this; }
    public Qm Passes(int count) { if (last is Loc l) l.Passes = count; else ((Move)last).Passes = count; return this; }
    /// <summary>More descriptions of the last location (shown in turn, or picked by order when set).</summary>
    public Qm Texts(params string[] texts) { ((Loc)last).Texts.AddRange(texts); return this; }
    public Qm Order(string expression) { var l = (Loc)last; l.Random = true; l.Order = expression; return this; }
    public Qm End(string text) { ((Move)last).End = text; return this; }
    public Qm Logic(string expression) { ((Move)last).Logic = expression; return this; }
    public Qm Gates(params Gate[] gates) { ((Move)last).Gates = gates; return this; }
    public Qm Probability(double p) { ((Move)last).Probability = p; return this; }
    public Qm AlwaysShow() { ((Move)last).AlwaysShow = true; return this; }
    public Qm ShowOrder(int order) { ((Move)last).ShowOrder = order; return this; }

    public byte[] Bytes() {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        void S(string s) {
            if (string.IsNullOrEmpty(s)) { w.Write(0); return; }
            w.Write(1);
            w.Write(s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
        void Deltas(Delta[] ds) {
            w.Write(ds.Length);
            foreach (var d in ds) {
                w.Write(d.Param); w.Write(d.Value); w.Write((byte)d.View); w.Write((byte)d.Type);
                S(d.Formula); S(d.Critical); S(""); S(""); S("");
            }
        }
        void Values(int[] v, bool not) {
            w.Write(v.Length); w.Write(!not);
            foreach (var x in v) w.Write(x);
        }
        w.Write(Quest.MaxSupportedVersion); w.Write(1); w.Write(0); S("");
        w.Write((byte)0); w.Write(false); w.Write((byte)31); w.Write((byte)0); w.Write((byte)0);
        for (var i = 0; i < 7; i++) w.Write(0);
        w.Write(pars.Count);
        foreach (var p in pars) {
            w.Write(p.Min); w.Write(p.Max); w.Write((int)p.Critical);
            w.Write(p.ShowIfZero); w.Write(p.AtMin); w.Write(p.Enabled); w.Write(p.Views.Length); w.Write(p.Money);
            S(p.Name);
            foreach (var v in p.Views) { w.Write(v.min); w.Write(v.max); S(v.text); }
            S(p.CriticalText); S(""); S(""); S("");
            S(p.Start);
        }
        for (var i = 0; i < 7; i++) S("");
        w.Write(locs.Count); w.Write(moves.Count); S(""); S("");
        foreach (var l in locs) {
            w.Write(l.Days); w.Write(0); w.Write(0); w.Write(l.Num); w.Write(l.Passes); w.Write((byte)l.Type);
            Deltas(l.Deltas);
            w.Write(l.Texts.Count);
            foreach (var t in l.Texts) { S(t); S(""); S(""); S(""); }
            w.Write(l.Random); S(l.Order);
        }
        foreach (var m in moves) {
            w.Write(m.Probability); w.Write(m.Days); w.Write(m.Num); w.Write(m.From); w.Write(m.To);
            w.Write(m.AlwaysShow); w.Write(m.Passes); w.Write(m.ShowOrder);
            w.Write(m.Gates.Length);
            foreach (var g in m.Gates) {
                w.Write(g.Param); w.Write(g.Min); w.Write(g.Max);
                Values(g.Values, g.NotValues); Values(g.Mods, g.NotMods);
            }
            Deltas(m.Deltas);
            S(m.Logic); S(m.Answer); S(m.End); S(""); S(""); S("");
        }
        return ms.ToArray();
    }

    /// <summary>
    /// Registers the quest as the Resources text asset folder/name (the quest list reads Quests/Eng and
    /// Quests/Rus; story and space quests live in Quests/Story/Eng) until the result is disposed.
    /// </summary>
    public IDisposable Install(string name, string folder = "Quests/Eng") {
        var path = folder + "/" + name;
        Resources.Add(path, new TextAsset(Bytes(), name));
        return new Removal(path);
    }

    /// <summary>
    /// From the main menu or the quest list: clicks Quests, then the English button of the quest
    /// installed as name, and runs until the QuestPlayer scene shows its first answers.
    /// </summary>
    public static QuestRunner Play(string name) {
        if (!watching) {
            watching = true;
            Application.logMessageReceivedThreaded += (message, stack, type) => {
                if (type == LogType.Exception || type == LogType.Error) Errors.Add(message + "\n" + stack);
            };
        }
        Errors.Clear();
        if (World.Scene == SceneLoader.SceneSelection)
            Click("Quests");
        Assert.True(World.RunUntil(() => World.Scene == SceneLoader.SceneQuestList && World.Find<LevelSelectionList>() != null));
        Click(UnityEngine.Object.FindObjectsOfType<LevelSelectionButton>().Single(b => b.questName == name && b.Language == Language.English));
        QuestRunner runner = null;
        Assert.True(World.RunUntil(() => (runner = World.Find<QuestRunner>()) != null && runner.Answers.Count > 0));
        return runner;
    }

    /// <summary>Errors and exceptions logged since the last Play: a quest that logs one is broken.</summary>
    public static readonly List<string> Errors = new List<string>();
    static bool watching;

    /// <summary>What the player reads: the quest text, the parameters panel and the answer buttons, without rich-text tags.</summary>
    public static string Text(QuestRunner runner) => Plain(runner.questText.GetComponent<TMPro.TextMeshProUGUI>().text);
    public static string Params(QuestRunner runner) => runner.paramsPanel.activeSelf ? Plain(runner.parametersText.text) : "";
    public static List<string> Answers(QuestRunner runner) =>
        runner.answerList.GetComponentsInChildren<AnswerButton>().Select(b => Plain(b.answerText.text)).ToList();
    static string Plain(string s) => Regex.Replace(s ?? "", "<[^>]*>", "");

    /// <summary>Clicks the answer button whose text contains text (Continue, Success... are translated labels).</summary>
    public static void Answer(QuestRunner runner, string text) {
        Click(runner.answerList.GetComponentsInChildren<AnswerButton>().First(b => Plain(b.answerText.text).Contains(text)));
        EngineLoop.Step();
    }

    /// <summary>Clicks the active button named name (e.g. Quests, Restart, ExitQuest).</summary>
    public static void Click(string name) =>
        Click(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Single(b => b.name == name));

    public static void Click(Component target) =>
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);

    class Removal : IDisposable {
        readonly string path;
        public Removal(string path) { this.path = path; }
        public void Dispose() {
            var added = (Dictionary<string, UnityEngine.Object>)typeof(Resources)
                .GetField("added", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            added.Remove(path);
        }
    }
}
