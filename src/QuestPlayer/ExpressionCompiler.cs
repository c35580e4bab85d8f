/*
 * Compiles quest expression text into a tree of ExpressionElement nodes, and parses the integer
 * range syntax used inside square brackets. CompileExpression first rejects unbalanced brackets.
 * It then scans left to right into a doubly linked list of operands and operators, recursing for
 * round brackets and calling CompileRange for numeric square brackets. Each Operation's Compose
 * then folds its two neighbours into itself until a single root remains. The caller's exVal
 * replaces every <> token, and BracketStack is one static stack shared by all calls. ConstValue
 * and the ExpressionElement base supply the leaf values and the final rounding to int.
 */
using System;
using System.Collections.Generic;
using QuestPlayer.Expressions;
using QuestPlayer.Expressions.Operations;

namespace QuestPlayer
{
	/// <summary>
	/// Thrown for every syntax error this compiler detects; each message ends with the span of
	/// source text being compiled.
	/// </summary>
	public class ExpressionCompilingException : Exception
    {
        public ExpressionCompilingException(string message) : base(message)
        {
        }
    }

	/// <summary>
	/// Turns a quest expression into an element tree. Values, (sub), [var], [ranges] and &lt;&gt;
	/// alternate with operators; composition then runs by priority, from 9 down to 0.
	/// </summary>
	public class ExpressionCompiler
	{
		/// <summary>
		/// Only CheckBracketsBalanced uses this stack, which is why that method clears it before
		/// each scan.
		/// </summary>
		private static readonly Stack<char> BracketStack = new Stack<char>();

        /// <summary>
        /// Compiles the span str[startIndex, startIndex+len) and returns the root element. exVal is
        /// passed on to every recursive call and to CompileRange, so &lt;&gt; means the same value
        /// at any nesting depth.
        /// </summary>
        public static ExpressionElement CompileExpression(string str, int startIndex, int len, int exVal)
        {
            if (!CheckBracketsBalanced(str, startIndex, len))
            {
                throw new ExpressionCompilingException("Brackets are not balanced in " + str.Substring(startIndex, len));
            }

            // These build the flat list: head and tail are its ends. current is the element parsed
            // in the previous iteration, and it is linked in only at the top of the next iteration
            // or after the loop.
            ExpressionElement head = null;
            ExpressionElement tail = null;
            ExpressionElement current = null;
            // negativeCurrent holds a pending unary minus for the next operand. operationNeeded is
            // false while an operand is expected and true while an operator is expected, so
            // operands and operators must alternate.
            var negativeCurrent = false;
            var operationNeeded = false;

            for (var i = startIndex; i < startIndex + len;)
            {
                if (current != null)
                {
                    if (head == null)
                    {
                        head = current;
                    }
                    else
                    {
                        tail.nextElement = current;
                    }
                    current.prevElement = tail;
                    tail = current;
                    current = null;
                }

                var ch = str[i];
                if (ch == ' ')
                {
                    i++;
                }
                else if (ch == '-' && !operationNeeded && !negativeCurrent)
                {
                    i++;
                    negativeCurrent = true;
                }
                else if (!operationNeeded)
                {
                    operationNeeded = true;
                    // <> needs its second character inside the span; a lone '<' here falls through
                    // to the final else and throws.
                    if (ch == '<' && (i < startIndex + len - 1) && str[i + 1] == '>')
                    {
                        current = new ConstValue(negativeCurrent ? -exVal : exVal);
                        negativeCurrent = false;
                        i += 2;
                    }
                    else if (ch == '(')
                    {
                        // A bracketed part is compiled recursively; the unary minus is stored on
                        // the sub-element (cancelling one it already has) and applied when it is
                        // evaluated.
                        var bracketEnd = FindClosingBracket(str, i);
                        current = CompileExpression(str, i + 1, bracketEnd - i - 1, exVal);
                        current.negative ^= negativeCurrent;
                        negativeCurrent = false;
                        i = bracketEnd + 1;
                    }
                    else if (ch == '[')
                    {
                        // The character after '[' picks the kind: a digit or '-' means a range
                        // list such as [1..3;7], and anything else means a variable name. So [p1]
                        // becomes a VarName, and so does [ 1..3] with a leading space.
                        var bracketEnd = FindClosingBracket(str, i);
                        ch = str[i + 1];
                        if ((ch >= '0' && ch <= '9') || ch == '-')
                        {
                            var rng = CompileRange(str, i + 1, bracketEnd - i - 1, exVal);
                            if (negativeCurrent)
                            {
                                // Unlike a bracketed sub-expression, a negated range is flipped at
                                // compile time.
                                rng.MakeNegative();
                                negativeCurrent = false;
                            }
                            current = new ConstValue(rng);
                        }
                        else
                        {
                            // A variable has no value yet, so its minus travels on the negative
                            // flag until evaluation.
                            current = new Expressions.VarName(str.Substring(i + 1, bracketEnd - i - 1))
                            {
                                negative = negativeCurrent,
                            };
                            negativeCurrent = false;
                        }
                        i = bracketEnd + 1;
                    }
                    else if (ch >= '0' && ch <= '9')
                    {
                        // Reads an unsigned decimal: integer digits, then '.' or ',' as the
                        // separator, then fraction digits. For '12,5', whole is 12, part is 5 and
                        // div is 10, giving 12.5; '12.' gives 12.
                        var whole = ch - '0';
                        i++;
                        while (i < startIndex + len)
                        {
                            ch = str[i];
                            if (ch >= '0' && ch <= '9')
                            {
                                whole = whole * 10 + ch - '0';
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        var part = 0;
                        var div = 1;
                        // ch still holds the last character read. When the digits ran to the end
                        // of the span it is a digit, so the fraction part is skipped.
                        if (ch == '.' || ch == ',')
                        {
                            i++;
                            while (i < startIndex + len)
                            {
                                ch = str[i];
                                if (ch >= '0' && ch <= '9')
                                {
                                    part = part * 10 + ch - '0';
                                    div *= 10;
                                    i++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        var finalValue = whole + (double)part / div;
                        if (negativeCurrent)
                        {
                            finalValue *= -1;
                            negativeCurrent = false;
                        }
                        current = new ConstValue(finalValue);
                    }
                    else
                    {
                        throw new ExpressionCompilingException("Invalid symbol in expression " + str.Substring(startIndex, len));
                    }
                }
                else
                {
                    // Each case consumes its symbol and sets the scan back to expecting an
                    // operand.
                    operationNeeded = false;
                    switch (ch)
                    {
                        case '^':
                            current = new OperationPower();
                            i++;
                            break;
                        case '+':
                            current = new OperationPlus();
                            i++;
                            break;
                        case '-':
                            current = new OperationMinus();
                            i++;
                            break;
                        case '*':
                            current = new OperationMult();
                            i++;
                            break;
                        case '/':
                            current = new OperationFrac();
                            i++;
                            break;
                        case '=':
                            current = new OperationEqual();
                            i++;
                            break;
                        // '<' needs one more character: '<>' is not-equal and '<=' is
                        // less-or-equal. Otherwise only '<' is consumed, so '1<2' gives
                        // OperationLess with i left on '2'.
                        case '<':
                            i++;
                            if (i >= startIndex + len)
                            {
                                throw new ExpressionCompilingException("Incomplete operation " + str.Substring(startIndex, len));
                            }
                            ch = str[i];
                            switch (ch)
                            {
                                case '>':
                                    current = new OperationNotEqual();
                                    i++;
                                    break;
                                case '=':
                                    current = new OperationLessOrEqual();
                                    i++;
                                    break;
                                default:
                                    current = new OperationLess();
                                    break;
                            }
                            break;
                        // The same scheme applies to '>': '>=' consumes two characters and a plain
                        // '>' one, and a '>' at the end of the span throws.
                        case '>':
                            i++;
                            if (i >= startIndex + len)
                            {
                                throw new ExpressionCompilingException("Incomplete operation in expression " + str.Substring(startIndex, len));
                            }

                            ch = str[i];
                            if (ch == '=')
                            {
                                current = new OperationMoreOrEqual();
                                i++;
                            }
                            else
                            {
                                current = new OperationMore();
                            }
                            break;
                        default:
                            // Word operators need at least four characters left, the word plus an
                            // operand, which also keeps every read by Equals inside str. For '[a]
                            // mod 3', five characters remain at 'm'. Only the letters of the word
                            // are compared, not what follows them.
                            if (startIndex + len - i < 4)
                            {
                                throw new ExpressionCompilingException("Unknown operation in expression " + str.Substring(startIndex, len));
                            }

                            if (Equals(str, i, "in"))
                            {
                                current = new OperationIn();
                                i += 2;
                            }
                            else if (Equals(str, i, "to"))
                            {
                                current = new OperationTo();
                                i += 2;
                            }
                            else if (Equals(str, i, "or"))
                            {
                                current = new OperationOr();
                                i += 2;
                            }
                            else if (Equals(str, i, "mod"))
                            {
                                current = new OperationMod();
                                i += 3;
                            }
                            else if (Equals(str, i, "div"))
                            {
                                current = new OperationDiv();
                                i += 3;
                            }
                            else if (Equals(str, i, "and"))
                            {
                                current = new OperationAnd();
                                i += 3;
                            }
                            else if (Equals(str, i, "pct"))
                            {
                                current = new OperationPercentInc();
                                i += 3;
                            }
                            else
                            {
                                throw new ExpressionCompilingException("Unknown operation in expression " + str.Substring(startIndex, len));
                            }
                            break;
                    }
                }
            }
            // Links in the last parsed element, which the loop leaves pending.
            if (current != null)
            {
                if (head == null)
                {
                    head = current;
                }
                else
                {
                    tail.nextElement = current;
                }
                current.prevElement = tail;
                tail = current;
            }
            // The text must end on an operand, so an empty span, a lone '-' and a trailing
            // operator such as '1+' all throw here.
            if (!operationNeeded)
            {
                throw new ExpressionCompilingException("Incomplete expression in expression " + str.Substring(startIndex, len));
            }
            // Higher priorities are composed first: 9 for ^, 8 for / div mod, 7 for *, 6 for -, then
            // comparisons at 2, and 1, and so on. Head and tail are re-found after each pass
            // because Compose takes neighbours out of the list.
            for (var order = 9; order >= 0; order--)
            {
                var item = head;
                while (item != null)
                {
                    // Operands keep priority -1 and never match. Walking left to right makes equal
                    // priorities left-associative: in '8-3-2' the first minus takes 8 and 3, and
                    // the second minus then finds it as its left neighbour, giving (8-3)-2 = 3.
                    if (item.Priority() == order)
                    {
                        item.Compose();
                    }
                    if (item.prevElement == null)
                    {
                        head = item;
                    }
                    if (item.nextElement == null)
                    {
                        tail = item;
                    }
                    item = item.nextElement;
                }
            }

            // More than one element left after all passes means some neighbours were never joined
            // into one tree.
            if (head != tail)
            {
                throw new ExpressionCompilingException("Failed to compose: " + str.Substring(startIndex, len));
            }
            return head;
        }

        /// <summary>
        /// Compares cmpStr with str at startIndex one character at a time, with no bounds check of
        /// its own; the caller's four-character rule keeps the reads within range.
        /// </summary>
        private static bool Equals(string str, int startIndex, string cmpStr)
        {
	        for (var i = 0; i < cmpStr.Length; i++)
	        {
		        if (str[startIndex + i] != cmpStr[i])
		        {
			        return false;
		        }
	        }

	        return true;
        }

        /// <summary>
        /// Parses a semicolon-separated list of single integers and a..b pairs into a chain linked
        /// by nextRange and returns its first link. Each bound may be negative or &lt;&gt; for
        /// exVal, so '1..3;7' yields Range(1,3) followed by Range(7).
        /// </summary>
        public static Range CompileRange(string str, int startIndex, int len, int exVal)
        {
            Range first = null;
            Range last = null;
            for (var i = startIndex; i < startIndex + len;)
            {
                // Each piece ends at the next ';' or at the end of the span; a ';' beyond the span
                // belongs to the surrounding text and is ignored.
                var next = str.IndexOf(';', i);
                if (next == -1 || next > startIndex + len)
                {
                    next = startIndex + len;
                }
                var cur = i;
                for (; cur < next && str[cur] == ' '; cur++)
                {

                }
                // A blank piece, as in '1;;2', throws, while a single trailing ';', as in '1;',
                // just ends the loop.
                if (cur >= next)
                {
                    throw new ExpressionCompilingException("Empty range: " + str.Substring(startIndex, len));
                }
                var start = 0;
                var neg = false;
                if (str[cur] == '-')
                {
                    neg = true;
                    cur++;
                    if (cur >= next)
                    {
                        throw new ExpressionCompilingException("Incomplete range: " + str.Substring(startIndex, len));
                    }
                }
                if (str[cur] == '<' && cur + 1 < next && str[cur + 1] == '>')
                {
                    cur += 2;
                    start = exVal;
                }
                else
                {
                    // Start digits stop at a space or '.', so in '3..5' reading halts at the first
                    // dot; any other character throws.
                    while (cur < next)
                    {
                        var c = str[cur];
                        if (c >= '0' && c <= '9')
                        {
                            start = start * 10 + c - '0';
                            cur++;
                        }
                        else if (c == ' ' || c == '.')
                        {
                            break;
                        }
                        else
                        {
                            throw new ExpressionCompilingException("Invalid symbol '" + c + "' in range: " + str.Substring(startIndex, len));
                        }
                    }
                }
                if (neg)
                {
                    start *= -1;
                }
                for (; cur < next && str[cur] == ' '; cur++)
                {

                }
                // Nothing after the start bound means the piece is a single value.
                if (cur >= next)
                {
                    // last is the range added most recently, and first stays on the first one.
                    var rng = new Range(start);
                    if (last != null)
                    {
                        last.nextRange = rng;
                    }
                    else
                    {
                        first = rng;
                    }
                    last = rng;
                }
                else
                {
                    // The '..' must be followed by at least one more character of this piece, so
                    // '3..' throws.
                    if (str[cur] != '.' || (cur > next - 3) || str[cur + 1] != '.')
                    {
                        throw new ExpressionCompilingException("Invalid range: " + str.Substring(startIndex, len));
                    }
                    cur += 2;
                    for (; cur < next && str[cur] == ' '; cur++)
                    {

                    }
                    if (cur >= next)
                    {
                        throw new ExpressionCompilingException("Incomplete range: " + str.Substring(startIndex, len));
                    }
                    var end = 0;
                    neg = false;
                    if (str[cur] == '-')
                    {
                        neg = true;
                        cur++;
                        if (cur >= next)
                        {
                            throw new ExpressionCompilingException("Incomplete range: " + str.Substring(startIndex, len));
                        }
                    }
                    if (str[cur] == '<' && cur + 1 < next && str[cur + 1] == '>')
                    {
                        end = exVal;
                    }
                    else
                    {
                        // End digits stop only at a space; a '.' here throws, unlike in the start
                        // bound.
                        while (cur < next)
                        {
                            var c = str[cur];
                            if (c >= '0' && c <= '9')
                            {
                                end = end * 10 + c - '0';
                                cur++;
                            }
                            else if (c == ' ')
                            {
                                break;
                            }
                            else
                            {
                                throw new ExpressionCompilingException("Invalid symbol '" + c + "' in expression " + str.Substring(startIndex, len));
                            }
                        }
                    }
                    if (neg)
                    {
                        end *= -1;
                    }
                    var rng = new Range(start, end);
                    if (last != null)
                    {
                        last.nextRange = rng;
                    }
                    else
                    {
                        first = rng;
                    }
                    last = rng;
                }
                // Steps past the ';' to the next piece.
                i = next + 1;
            }
            // Reached when no piece was parsed at all, as with a zero-length span.
            if (first == null)
            {
                throw new ExpressionCompilingException("Missing range: " + str.Substring(startIndex, len));
            }
            return first;
        }

        /// <summary>
        /// Returns true only when every ')' and ']' closes the most recent unclosed bracket of its
        /// own kind and no bracket stays open, so '(]' and '([)]' both fail. Other characters are
        /// ignored.
        /// </summary>
        public static bool CheckBracketsBalanced(string str, int startIndex, int len)
        {
            BracketStack.Clear();
            for(var i = startIndex; i < startIndex + len; i++)
            {
                var c = str[i];
                switch (c)
                {
                    case '[':
                    case '(':
                        BracketStack.Push(c);
                        break;
                    case ']':
                    case ')':
                        if (BracketStack.Count == 0)
                        {
                            return false;
                        }
                        // Because of the test on c, each branch pops only for its own closing
                        // kind, so each closer pops exactly once.
                        if (c == ')' && BracketStack.Pop() != '(')
                        {
                            return false;
                        }
                        if (c == ']' && BracketStack.Pop() != '[')
                        {
                            return false;
                        }
                        break;
                }
            }
            return BracketStack.Count == 0;
        }

        /// <summary>
        /// startIndex must point at '(' or '['. Both depths are counted together, and the first
        /// index where both return to zero is the matching closer: from 0 in '(1+[a])*2' it returns
        /// 6. The scan runs to the end of str and returns -1 when nothing closes.
        /// </summary>
        public static int FindClosingBracket(string str, int startIndex)
        {
            int roundDepth = 0, squareDepth = 0;
            for (var i = startIndex; i < str.Length; i++)
            {
                var ch = str[i];
                switch (ch)
                {
                    case '(':
                        roundDepth++;
                        break;
                    case ')':
                        roundDepth--;
                        break;
                    case '[':
                        squareDepth++;
                        break;
                    case ']':
                        squareDepth--;
                        break;
                }
                if (roundDepth == 0 && squareDepth == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Leaf operand that holds either a number or a Range; a range leaf keeps a value of 0.
    /// </summary>
    public class ConstValue : ExpressionElement
    {
        public ConstValue(double val)
        {
            this.value = val;
        }

        public ConstValue(Range rng)
        {
            this.range = rng;
        }

        /// <summary>
        /// The unary minus of a bracketed constant, as in -(5), is applied on the first evaluation.
        /// </summary>
        public override void Evaluate()
        {
            if (!negative)
            {
                return;
            }
            // Clearing the flag before flipping means later evaluations of the same leaf do not
            // flip it back.
            negative = false;
            value = -value;
            if (range != null)
            {
                range.MakeNegative();
            }
        }
    }

    /// <summary>
    /// Common node type. prevElement and nextElement link the flat list during compilation, value
    /// or range holds the result, and negative asks for a sign flip at evaluation. The virtual
    /// members do nothing by default, so a plain element acts as an operand.
    /// </summary>
    public class ExpressionElement : IExpression
    {
        public bool negative;
        public double value;
        public Range range;
        public ExpressionElement prevElement;
        public ExpressionElement nextElement;

        /// <summary>
        /// -1 matches no pass of the composition loop, so this element is never composed.
        /// </summary>
        public virtual int Priority()
        {
            return -1;
        }

        public virtual void Compose()
        {

        }

        public virtual void Evaluate()
        {

        }

        public virtual void Link(Variables vars)
        {

        }

        /// <summary>
        /// Evaluates first, then returns a fresh random pick when a range is present. Otherwise it
        /// returns value rounded half away from zero: 2.5 gives 3 and -2.5 gives -3.
        /// </summary>
        public virtual int GetValue()
        {
            Evaluate();
            if (range != null)
            {
                return range.GetRandomValue();
            }
            return (int)Math.Round(this.value, MidpointRounding.AwayFromZero);
        }
    }
}
