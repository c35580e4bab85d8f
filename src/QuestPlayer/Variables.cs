/*
 * Holds a quest's parameters and the game-supplied strings and numbers that quest text refers to,
 * and turns raw quest text into display text. TextProcess runs three scanners over one shared
 * StringBuilder in a fixed order: [d...] description tags, then {expression} blocks, then [p...]
 * value tags. After that it swaps literal tags such as <Ranger> for stored values. Parameters are
 * found by a 1-based number or by their bracketed name, and each compiled expression is linked to
 * this object before it is evaluated. CheckCriticals picks the parameter whose critical level
 * decides the quest outcome and builds CriticalEvent from it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FullSerializer;
using QuestPlayer.Expressions;
using UnityEngine;
using Utils;

namespace QuestPlayer
{
    /// <summary>
    /// Represents all variables in a quest, including text.
    /// </summary>
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class Variables
    {
        /// <summary>
        /// Ordered quest parameters; a parameter's position plus one is the number used by [pN] and
        /// [dN] tags and by GetVarByNum. Most methods here index this array directly, so it must be
        /// set before they run.
        /// </summary>
        [SerializeField]
        public Param[] parameters;

        /// <summary>
        /// Rebuilt by CheckCriticals when it returns true; left as it was when no parameter is
        /// critical.
        /// </summary>
        [SerializeField]
        public Event CriticalEvent;

        [SerializeField]
        public string toStar;

        [SerializeField]
        public string toPlanet;

        [SerializeField]
        public string fromPlanet;

        [SerializeField]
        public string fromStar;

        [SerializeField]
        public string ranger;

        [SerializeField]
        public string curDate;

        [SerializeField]
        public string rewardMoney;

        /// <summary>
        /// Fallback money value: GetPlayerMoney returns it only when no enabled parameter is marked
        /// as money.
        /// </summary>
        [SerializeField]
        public int startingMoney;

        [SerializeField]
        public string deliveryToStar;

        [SerializeField]
        public string deliveryFromStar;

        [SerializeField]
        public int deliveryDays;

        [SerializeField]
        public string hint;

        [SerializeField]
        public string sectorMap;

        [SerializeField]
        public string stationName;

        [SerializeField]
        public string stimulantOne;

        [SerializeField]
        public string stimulantTwo;

        [SerializeField]
        public string stimulantOneDescription;

        [SerializeField]
        public string stimulantTwoDescription;

        // Upgrade data.
        [SerializeField]
        public int enginePower;
        [SerializeField]
        public int maxFuel;
        [SerializeField]
        public int maxStructure;

        [SerializeField]
        public int enginePowerUpgrade;
        [SerializeField]
        public int maxFuelUpgrade;
        [SerializeField]
        public int maxStructureUpgrade;

        /// <summary>
        /// Scratch buffer cleared at the start of every TextProcess call. It is kept apart from
        /// stringBuilder because GetParametersText appends to that one while calling TextProcess
        /// for each line.
        /// </summary>
        private StringBuilder stringBuilderForTextProcessing = new StringBuilder();
        private readonly StringBuilder stringBuilder = new StringBuilder();
        /// <summary>
        /// Holds, for each outcome type, the index of the first critical parameter; CheckCriticals
        /// reseeds it with -1 on every call.
        /// </summary>
        private readonly Dictionary<EventType, int> criticals = new Dictionary<EventType, int>();

        /// <summary>
        /// Reads the parameter count, then each parameter, then seven strings in exactly this
        /// order, which must match the buffer's layout. Fields not read here keep their current
        /// values.
        /// </summary>
        public void Load(LoadBuffer buf)
        {
            int cnt = buf.ReadInt();
            parameters = new Param[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                parameters[i] = new Param();
                parameters[i].Load(buf);
            }
            toStar = buf.ReadString();
            toPlanet = buf.ReadString();
            curDate = buf.ReadString();
            rewardMoney = buf.ReadString();
            fromPlanet = buf.ReadString();
            fromStar = buf.ReadString();
            ranger = buf.ReadString();
        }

        public void SetRangerName(string name)
        {
            ranger = name;
        }

        public void SetLocationNames(string toPlanet, string toStar, string fromPlanet, string fromStar)
        {
            this.toPlanet = toPlanet;
            this.toStar = toStar;

            this.fromPlanet = fromPlanet;
            this.fromStar = fromStar;
        }

        public void SetRewardMoney(string money)
        {
            rewardMoney = money;
        }

        public void SetCurDate(string date)
        {
            curDate = date;
        }

        /// <summary>
        /// Records the amount as startingMoney and writes it into the first enabled money parameter
        /// only. Any later money parameters are left unchanged.
        /// </summary>
        public void SetPlayerMoney(int money)
        {
            startingMoney = money;
            for (int i = 0; i < parameters.Length; ++i)
            {
                if (parameters[i].Enabled && parameters[i].Money)
                {
                    parameters[i].CurValue = money;
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the same parameter that SetPlayerMoney writes, the first enabled one marked as
        /// money, and falls back to startingMoney when there is none.
        /// </summary>
        public int GetPlayerMoney()
        {
            for (int i = 0; i < parameters.Length; ++i)
            {
                if (parameters[i].Enabled && parameters[i].Money)
                {
                    return parameters[i].CurValue;
                }
            }
            return startingMoney;
        }

        /// <summary>
        /// Numbers are 1-based. With three parameters, 3 returns parameters[2], while 0, negative
        /// numbers and 4 return null.
        /// </summary>
        public Param GetVarByNum(int num)
        {
            if (num > 0 && num <= parameters.Length)
            {
                return parameters[num - 1];
            }
            return null;
        }

        /// <summary>
        /// Uses exact, case-sensitive comparison and returns the first match. The scanners pass the
        /// whole bracketed tag text, such as "[x]", or "[x:" when a colon follows, so a name only
        /// matches if it includes those characters.
        /// </summary>
        public Param GetVarByName(string name)
        {
            for (int i = 0; i < parameters.Length; ++i)
            {
                if (parameters[i].Name == name)
                {
                    return parameters[i];
                }
            }
            return null;
        }

        public void SetSectorMap(string sectorMap)
        {
            this.sectorMap = sectorMap;
        }

        public void SetStationName(string stationName)
        {
            this.stationName = stationName;
        }

        public void SetStimulantOne(string stimulantOne)
        {
            this.stimulantOne = stimulantOne;
        }

        public void SetStimulantTwo(string stimulantTwo)
        {
            this.stimulantTwo = stimulantTwo;
        }

        public void SetStimulantOneDescription(string value)
        {
            stimulantOneDescription = value;
        }

        public void SetStimulantTwoDescription(string value)
        {
            stimulantTwoDescription = value;
        }

        public void SetHint(string hint)
        {
            this.hint = hint;
        }

        public void SetDeliveryToStar(string deliveryToStar)
        {
            this.deliveryToStar = deliveryToStar;
        }

        public void SetDeliveryFromStar(string deliveryFromStar)
        {
            this.deliveryFromStar = deliveryFromStar;
        }

        public void SetDeliveryDays(int days)
        {
            deliveryDays = days;
        }

        /// <summary>
        /// When param is given, its current value is passed to the expression compiler and replaces
        /// the empty tag &lt;&gt;. Without a param, the compiler gets 0 and &lt;&gt; stays in the
        /// text. GetParametersText passes each parameter together with its own description, so
        /// &lt;&gt; there shows that parameter's value.
        /// </summary>
        public string TextProcess(string source, Param param = null)
        {
            stringBuilderForTextProcessing.Clear();
            stringBuilderForTextProcessing.Append(source);

            int exVal = 0;
            if (param != null)
            {
                exVal = param.CurValue;
            }

            // Order matters here. Braces are handled before [pN] tags, so any [pN] inside a brace
            // block is still plain tag text, not a colour-tagged number, when the block reaches
            // the expression compiler.
            ReplaceAllParameterDescriptionsWithText(stringBuilderForTextProcessing);
            ReplaceAllExpressionsWithValues(stringBuilderForTextProcessing, exVal);
            ReplaceAllParametersWithValues(stringBuilderForTextProcessing);

            // StringBuilder.Replace works in place and returns the same builder, so each
            // reassignment rebinds the same object. Every occurrence of a tag is replaced.
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Player>", ranger.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Ranger>", ranger.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<ToPlanet>", toPlanet.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<ToStar>", toStar.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<FromPlanet>", fromPlanet.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<FromStar>", fromStar.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<DeliveryFromStar>", deliveryFromStar.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<DeliveryToStar>", deliveryToStar.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Day>", deliveryDays.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Date>", curDate.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Money>", rewardMoney.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<CurDate>", curDate.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<StationName>", stationName.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<SectorMap>", sectorMap.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<StimulantOne>", stimulantOne.WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<StimulantTwo>", stimulantTwo.WrapWithColorTag());
            // The two description texts are inserted without a colour tag. If either is null,
            // StringBuilder.Replace simply removes the tag.
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<StimulantOneText>", stimulantOneDescription);
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<StimulantTwoText>", stimulantTwoDescription);
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<Hint>", hint.WrapWithColorTag());
            // These numbers come from SetUpgradeData and stay 0 if it was never called.
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<EngineStatsNow>", enginePower.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<TankStatsNow>", maxFuel.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<HullStatsNow>", maxStructure.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<EngineStatsNext>", enginePowerUpgrade.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<TankStatsNext>", maxFuelUpgrade.ToString().WrapWithColorTag());
            stringBuilderForTextProcessing = stringBuilderForTextProcessing.Replace("<HullStatsNext>", maxStructureUpgrade.ToString().WrapWithColorTag());

            if (param != null)
            {
                // Done last, after all named tags, and only when a parameter was given.
                stringBuilderForTextProcessing.Replace("<>", exVal.ToString().WrapWithColorTag());
            }

            return stringBuilderForTextProcessing.ToString();
        }

        /// <summary>
        /// Replaces each {expression} with its computed value, innermost first: a later '{' resets
        /// openBrace, so in "{a+{b}}" the "{b}" is evaluated before its outer braces. A nested
        /// value is put in without the colour tag, so that the outer expression still compiles.
        /// </summary>
        private void ReplaceAllExpressionsWithValues(StringBuilder txt, int exVal)
        {
            int iChar = 0;
            bool replaced;
            do
            {
                replaced = false;

                // Find {expression}
                int openBrace = -1; // Position of open brace.
                bool nested = false; // An earlier open brace of this pass encloses openBrace.
                // After a replacement the scan restarts at the start of the text, so an outer
                // brace before the replaced expression is found again.
                for (; iChar < txt.Length; ++iChar)
                {
                    // A '}' seen before any '{' in the pass is ignored. A '{' that is never closed
                    // stays in the text, and the loop ends once a pass replaces nothing.
                    if (txt[iChar] == '{')
                    {
                        nested = openBrace >= 0;
                        openBrace = iChar;
                    }
                    else if (txt[iChar] == '}' && openBrace >= 0)
                    {
                        // Found expression. Calculate its value.
                        string expressionStr = txt.ToString(openBrace, iChar - openBrace + 1);
                        // Offsets 1 and Length - 2 make the compiler read only the text between
                        // the braces, with exVal as its extra value. Link(this) ties the
                        // expression to this instance before GetValue is read.
                        IExpression expression = ExpressionCompiler.CompileExpression(expressionStr, 1, expressionStr.Length - 2, exVal);
                        expression.Link(this);
                        int val = expression.GetValue();
                        // Replace swaps every occurrence of the same brace text, so repeated
                        // identical expressions all get this one value. For example, if {b}
                        // evaluates to 7 inside "{a+{b}}", it becomes a plain "7", which leaves
                        // "{a+7}" for the next pass.
                        txt.Replace(expressionStr, nested ? val.ToString() : val.ToString().WrapWithColorTag());
                        iChar = 0;
                        replaced = true;
                        break;
                    }
                }
            } while (replaced);
        }

        /// <summary>
        /// Replaces [pN] and [name] tags with the parameter's colour-tagged current value. Each '['
        /// moves openBrace, so the innermost bracket before a ']' is the one used. Tags that name
        /// no parameter are left in place.
        /// </summary>
        private void ReplaceAllParametersWithValues(StringBuilder txt)
        {
            bool replaced;
            int iChar = 0;
            do
            {
                replaced = false;

                // Find [value]
                int openBrace = -1; // Position of open brace.
                for (; iChar < txt.Length; ++iChar)
                {
                    if (txt[iChar] == '[')
                    {
                        openBrace = iChar;
                    }
                    else if (txt[iChar] == ']' && openBrace >= 0)
                    {
                        int length = iChar - openBrace + 1;
                        string par = txt.ToString(openBrace, length);
                        Param p = null;
                        if (par.StartsWith("[p"))
                        {
                            // For "[p12]" (length 5) this takes the two characters "12". For "[p]"
                            // it yields an empty string, which fails to parse and falls through to
                            // a lookup by name.
                            string suffix = par.Substring(2, length - 3);
                            int num;
                            if (int.TryParse(suffix, out num))
                            {
                                p = GetVarByNum(num);
                            }
                        }
                        if (p == null)
                        {
                            p = GetVarByName(par);
                        }
                        if (p != null)
                        {
                            txt.Replace(par, p.CurValue.ToString().WrapWithColorTag());
                            // Scanning continues from the position of the inserted value instead
                            // of restarting at the beginning.
                            iChar = openBrace;
                            replaced = true;
                        }
                    }
                }
            } while (replaced);
        }

        /// <summary>
        /// Replaces [dN] or [name] tags by the parameter's colour-tagged description; a tag may end
        /// with ":expression" before its closing bracket. Brackets are depth-counted, so in
        /// "[d1:[p2]+1]" the inner "[p2]" belongs to the expression and only the outer pair is a
        /// tag.
        /// </summary>
        private void ReplaceAllParameterDescriptionsWithText(StringBuilder txt)
        {
            bool replaced;
            int iChar = 0;
            do
            {
                replaced = false;

                // Find [parameter]
                int openBrace = -1; // Position of open brace.
                int braceIndent = 0;
                for (; iChar < txt.Length; ++iChar)
                {
                    if (txt[iChar] == '[')
                    {
                        if (braceIndent == 0)
                        {
                            openBrace = iChar;
                        }
                        ++braceIndent;
                    }
                    else if (txt[iChar] == ']' && braceIndent > 1)
                    {
                        --braceIndent;                        
                    }
                    else if (txt[iChar] == ']' && braceIndent == 1)
                    {
                        // A ']' at depth 1 closes the outer tag. A ']' at depth 0 matches nothing
                        // and is ignored.
                        braceIndent = 0;
                        // Get parameter
                        int colonPos = -1;
                        // Only the first colon counts; everything after it, up to the closing
                        // bracket, is the expression.
                        for (int iColon = openBrace + 1; iColon < iChar; ++iColon)
                        {
                            if (txt[iColon] == ':')
                            {
                                colonPos = iColon;
                                break;
                            }
                        }
                        // For "[d1:5]" starting at 0, the colon is at 3, so length is 4, par is
                        // "[d1:" and the suffix is "1". For "[d1]", the closing bracket is at 3,
                        // so par is the whole tag and the suffix is again "1".
                        int length = colonPos < 0 ? (iChar - openBrace + 1) : (colonPos - openBrace + 1);
                        string par = txt.ToString(openBrace, length);
                        Param p = null;
                        if (par.StartsWith("[d"))
                        {
                            string suffix = par.Substring(2, length - 3);
                            int num;
                            if (int.TryParse(suffix, out num))
                            {
                                p = GetVarByNum(num);
                            }
                        }
                        if (p == null)
                        {
                            p = GetVarByName(par);
                        }
                        if (p != null)
                        {
                            // The computed value is applied only while the description is fetched
                            // and is restored below. A tag with an expression therefore shows the
                            // description the parameter would have at that value without changing
                            // its state.
                            int earlierValue = p.CurValue;

                            if (colonPos > 0)
                            {
                                string expressionStr = txt.ToString(colonPos + 1, iChar - colonPos - 1);
                                // Unlike in the brace pass, this text has no enclosing braces, so
                                // it is compiled from offset 0 over its full length. The
                                // parameter's real value is passed as the extra value.
                                IExpression expression = ExpressionCompiler.CompileExpression(expressionStr, 0, expressionStr.Length, earlierValue);
                                expression.Link(this);
                                p.CurValue = expression.GetValue();
                            }

                            // The whole tag, including any expression, is replaced, and every
                            // identical tag in the text gets the same description.
                            string tag = txt.ToString(openBrace, iChar - openBrace + 1);
                            txt.Replace(tag, p.GetDescription().WrapWithColorTag());
                            iChar = openBrace;
                            replaced = true;

                            // Restore value
                            p.CurValue = earlierValue;
                        }
                    }
                }
            } while (replaced);
        }

        /// <summary>
        /// Builds the parameter panel text with one processed description per line. It skips
        /// disabled and hidden parameters, zero values unless ShowIfZero is set, and lines that
        /// process to empty text. No trailing newline is added.
        /// </summary>
        public string GetParametersText()
        {
            stringBuilder.Clear();
            bool first = true;
            for (int i = 0; i < parameters.Length; ++i)
            {
                Param p = parameters[i];
                if (!p.Enabled || p.Hidden)
                {
                    continue;
                }
                if (p.CurValue == 0 && !p.ShowIfZero)
                {
                    continue;
                }
                string line = TextProcess(p.GetDescription(), p);
                if (line.Length > 0)
                {
                    if (!first)
                    {
                        stringBuilder.AppendLine();
                    }
                    first = false;
                    stringBuilder.Append(line);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns true and rebuilds CriticalEvent when an enabled parameter with a non-Normal
        /// critical type is at its critical level. Outcomes rank PlayerDeath first, then Failure,
        /// then Success, and within one outcome the lowest index wins. For example, if the
        /// parameters at index 1 (Success) and 4 (Failure) are both critical, index 4 decides.
        /// </summary>
        public bool CheckCriticals()
        {
            // The dictionary is cleared before the keys are added again, because Add throws on a
            // key that is already present.
            criticals.Clear();
            criticals.Add(EventType.Normal, -1);
            criticals.Add(EventType.Failure, -1);
            criticals.Add(EventType.PlayerDeath, -1);
            criticals.Add(EventType.Success, -1);

            for (int i = 0; i < parameters.Length; ++i)
            {
                Param p = parameters[i];
                if (!p.Enabled)
                {
                    continue;
                }
                if (p.CriticalEvent.type == EventType.Normal)
                {
                    continue;
                }
                if (!p.IsAtCriticalLevel())
                {
                    continue;
                }
                // Only the first critical parameter of each type is kept.
                if (criticals[p.CriticalEvent.type] < 0)
                {
                    criticals[p.CriticalEvent.type] = i;
                }
            }

            int paramIndex;
            if (criticals[EventType.PlayerDeath] >= 0)
                paramIndex = criticals[EventType.PlayerDeath];
            else if (criticals[EventType.Failure] >= 0)
                paramIndex = criticals[EventType.Failure];
            else if (criticals[EventType.Success] >= 0)
                paramIndex = criticals[EventType.Success];
            else
                return false;

            // A fresh Event is created, so any field left empty by both sources keeps the Event
            // default rather than a value from an earlier outcome.
            CriticalEvent = new Event();

            var paramCriticalEventOverride = parameters[paramIndex].CriticalEventOverride;
            var paramCriticalEvent = parameters[paramIndex].CriticalEvent;
            CriticalEvent.type = paramCriticalEvent.type;

            // Text, image, sound and background music are each chosen separately. A non-empty
            // override value wins; otherwise the parameter's own non-empty value is used.
            if (paramCriticalEventOverride != null && !string.IsNullOrEmpty(paramCriticalEventOverride.text))
                CriticalEvent.text = paramCriticalEventOverride.text;
            else if (!string.IsNullOrEmpty(paramCriticalEvent.text))
                CriticalEvent.text = paramCriticalEvent.text;

            if (paramCriticalEventOverride != null && !string.IsNullOrEmpty(paramCriticalEventOverride.image))
                CriticalEvent.image = paramCriticalEventOverride.image;
            else if (!string.IsNullOrEmpty(paramCriticalEvent.image))
                CriticalEvent.image = paramCriticalEvent.image;

            if (paramCriticalEventOverride != null && !string.IsNullOrEmpty(paramCriticalEventOverride.sound))
                CriticalEvent.sound = paramCriticalEventOverride.sound;
            else if (!string.IsNullOrEmpty(paramCriticalEvent.sound))
                CriticalEvent.sound = paramCriticalEvent.sound;

            if (paramCriticalEventOverride != null && !string.IsNullOrEmpty(paramCriticalEventOverride.backgroundMusic))
                CriticalEvent.backgroundMusic = paramCriticalEventOverride.backgroundMusic;
            else if (!string.IsNullOrEmpty(paramCriticalEvent.backgroundMusic))
                CriticalEvent.backgroundMusic = paramCriticalEvent.backgroundMusic;

            return true;
        }

        /// <summary>
        /// Only enabled parameters are reinitialised; disabled ones keep their values.
        /// </summary>
        public void InitValues()
        {
            foreach (var parameter in parameters)
            {
                if (parameter.Enabled)
                {
                    parameter.InitValue();
                }
            }
        }

        /// <summary>
        /// Supplies the numbers for the engine, tank and hull tags in TextProcess. The first three
        /// fill the Now tags and the last three fill the Next tags.
        /// </summary>
        public void SetUpgradeData(int enginePower, int maxFuel, int maxStructure,
            int enginePowerUpgrade, int maxFuelUpgrade, int maxStructureUpgrade)
        {
            this.enginePower = enginePower;
            this.maxFuel = maxFuel;
            this.maxStructure = maxStructure;
            this.enginePowerUpgrade = enginePowerUpgrade;
            this.maxFuelUpgrade = maxFuelUpgrade;
            this.maxStructureUpgrade = maxStructureUpgrade;
        }
    }
}
