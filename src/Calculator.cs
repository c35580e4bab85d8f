/*
 * Computes the typed expression by recursive descent with one method per precedence level:
 * ParseSum calls ParseProduct, which calls ParseUnary, which calls ParsePrimary, and a bracket
 * goes back to ParseSum. All of them read text and advance pos, which Evaluate sets before each
 * run.
 */
using System;
using System.Globalization;
using System.Text;

/// <summary>
/// The expression being typed into the calculator: digits, '.', + - * / ^ and brackets. Evaluate
/// computes it with the usual precedence (^ binds tightest and to the right) and clears it on
/// success; division by zero throws DivideByZeroException, anything malformed FormatException.
/// </summary>
public class Calculator {
    private readonly StringBuilder expression = new StringBuilder();
    private string text;
    private int pos;

    public void AddChar(char ch) {
        expression.Append(ch);
    }

    public void DeleteLastChar() {
        if (expression.Length > 0) {
            expression.Length--;
        }
    }

    public void Clear() {
        expression.Clear();
    }

    public string GetString() {
        return expression.ToString();
    }

    public double Evaluate() {
        text = expression.ToString();
        pos = 0;
        var result = ParseSum();
        // Anything left after the top-level sum, such as the ')' in "2)", was not part of a valid
        // expression.
        if (pos < text.Length) {
            throw new FormatException("Unexpected '" + text[pos] + "' in " + text);
        }
        // Reached only when parsing succeeded, so a failed evaluation leaves the text in place for
        // editing.
        Clear();
        return result;
    }

    private double ParseSum() {
        var result = ParseProduct();
        // Looping rather than recursing makes + and - left-associative: "8-3-2" gives (8-3)-2 = 3.
        while (pos < text.Length && (text[pos] == '+' || text[pos] == '-')) {
            var op = text[pos++];
            var right = ParseProduct();
            result = op == '+' ? result + right : result - right;
        }
        return result;
    }

    private double ParseProduct() {
        var result = ParseUnary();
        while (pos < text.Length && (text[pos] == '*' || text[pos] == '/')) {
            var op = text[pos++];
            var right = ParseUnary();
            if (op == '*') {
                result *= right;
            } else if (right == 0) {
                throw new DivideByZeroException();
            } else {
                result /= right;
            }
        }
        return result;
    }

    private double ParseUnary() {
        // The minus applies to a whole ParseUnary, power included, so "-2^2" is -4 and "--3" is 3.
        if (pos < text.Length && text[pos] == '-') {
            pos++;
            return -ParseUnary();
        }
        var result = ParsePrimary();
        if (pos < text.Length && text[pos] == '^') {
            pos++;
            // The exponent is itself parsed by ParseUnary, so ^ groups to the right and may be
            // negated: "2^3^2" is 2^9 = 512, "2^-1" is 0.5.
            result = Math.Pow(result, ParseUnary());
        }
        return result;
    }

    private double ParsePrimary() {
        if (pos < text.Length && text[pos] == '(') {
            pos++;
            var result = ParseSum();
            if (pos >= text.Length || text[pos] != ')') {
                throw new FormatException("Missing ')' in " + text);
            }
            pos++;
            return result;
        }
        var start = pos;
        while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) {
            pos++;
        }
        // An empty run, as in "" or "2*", makes Parse throw FormatException; the invariant culture
        // keeps '.' as the separator in any locale.
        return double.Parse(text.Substring(start, pos - start), NumberStyles.AllowDecimalPoint,
            CultureInfo.InvariantCulture);
    }
}
