/*
 * Represents a path between two locations. Load reads its probability, cost, endpoints, show
 * flags, pass limit, gates, parameter deltas, logic expression, and start and end texts in data
 * order. Link must bind the gates, deltas and expression to the variables before use. CheckIfOpen
 * decides whether the path can currently be taken and stores the answer in isAvailable. PassesLeft
 * enforces the pass limit, and ApplyParamDeltas applies the path's parameter changes.
 */
using FullSerializer;
using QuestPlayer.Expressions;
using UnityEngine;

namespace QuestPlayer
{
    [fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
    public class Path
    {
        public int Num { get; private set; }
        public int FromLocation { get; private set; }
        public int ToLocation { get; private set; }
        public double Probability { get; private set; }
        public int ShowOrder { get; private set; }
        public int DaysCost { get; private set; }
        public string StartPathMessage { get; private set; }
        public Event EndPathEvent { get; private set; }

        public bool AlwaysShow { get; private set; }

        /// <summary>
        /// Zero means no limit on passes.
        /// </summary>
        private int passCount;
        private IExpression logicExpression;
        private ParamGate[] paramGates;

        public ParamDelta[] paramDeltas;

        [SerializeField]
        public int passesMadeCount;

        [SerializeField]
        public bool isAvailable;

        public void Load(LoadBuffer buf)
        {
            // Created before reading so that the end-event strings read last can be stored in it.
            EndPathEvent = new Event();
            Probability = buf.ReadDouble();
            DaysCost = buf.ReadInt();
            Num = buf.ReadInt();
            FromLocation = buf.ReadInt();
            ToLocation = buf.ReadInt();
            AlwaysShow = buf.ReadBool();
            passCount = buf.ReadInt();
            ShowOrder = buf.ReadInt();
            var gatesCount = buf.ReadInt();
            paramGates = new ParamGate[gatesCount];
            for (var i = 0; i < paramGates.Length; i++) {
                paramGates[i] = new ParamGate();
                paramGates[i].Load(buf);
            }
            var deltasCount = buf.ReadInt();
            paramDeltas = new ParamDelta[deltasCount];
            for (var i = 0; i < paramDeltas.Length; i++) {
                paramDeltas[i] = new ParamDelta();                
                paramDeltas[i].Load(buf);
            }
            logicExpression = buf.ReadExpression();
            StartPathMessage = buf.ReadString();
            EndPathEvent.text = buf.ReadString();
            EndPathEvent.image = buf.ReadString();
            EndPathEvent.sound = buf.ReadString();
            EndPathEvent.backgroundMusic = buf.ReadString();
        }

        public void Link(Variables vars)
        {
            for (var i = 0; i < paramGates.Length; i++)
                paramGates[i].Link(vars);

            for (var i = 0; i < paramDeltas.Length; i++)
                paramDeltas[i].Link(vars);
            if (logicExpression != null)
                logicExpression.Link(vars);
        }

        public bool PassesLeft()
        {
            // Example: passCount 3 with passesMadeCount 3 returns false; passCount 0 always
            // returns true.
            if (passCount > 0 && passesMadeCount >= passCount)
                return false;
            return true;
        }

        public bool CheckIfOpen()
        {
            // The logic expression is checked first. A result of 0 closes the path before any gate
            // is tested, and any nonzero result counts as true.
            if (logicExpression != null) {
                var res = logicExpression.GetValue();
                if (res == 0) {
                    // isAvailable is updated on every return, so it mirrors the last CheckIfOpen
                    // result.
                    isAvailable = false;
                    return false;
                }
            }

            // Every linked, enabled gate must pass, and the first failure closes the path.
            for (var i = 0; i < paramGates.Length; i++) {
                var gate = paramGates[i];
                // A gate whose parameter failed to link passes, as in ParamPassesTest.
                if (gate.Param == null || !gate.Param.Enabled)
                    continue;
                if (!gate.ParamPassesTest()) {
                    isAvailable = false;
                    return false;
                }
            }
            isAvailable = true;
            return true;
        }

        public void ClearPasses()
        {
            passesMadeCount = 0;
        }

        public void ApplyParamDeltas()
        {
            // All deltas are calculated before any is applied, so every expression reads parameter
            // values from before this path's changes.
            foreach (var t in paramDeltas)
                t.CalcDelta();

            foreach (var t in paramDeltas)
                t.Apply();
        }

        public void IncPassesMadeCount()
        {
            passesMadeCount++;
        }

        public int CntPassesMade()
        {
            return passesMadeCount;
        }
    }
}
