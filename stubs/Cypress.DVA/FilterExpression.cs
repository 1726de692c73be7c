// Stand-in for the document server's COM library Cypress.DVA: the vault's filter language, as the
// callers write it (042 CypressQueryExprHelper, 050 Query.ToCypressExpression, 045, 041):
//   [index] op operand, joined by AND / OR (AND binds tighter), NOT, and parentheses;
//   op: = != <> > >= < <=;  operand: "text" ("" doubles a quote), a number, range_incl(lo,hi),
//   all_word("w1 w2"), tstamp(y,m,d[,h[,mi[,s]]]).
// An index holds several values: "=" and the orderings hold when one value does, "!=" when none
// is equal. Text and a number compare as numbers when both read as numbers, else as text
// without case. A partial tstamp is equal to every time inside it (the day, the hour, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Cypress.DVA
{
    internal sealed class FilterExpression
    {
        private readonly Func<Func<string, IList<object>>, bool> _test;

        private FilterExpression(Func<Func<string, IList<object>>, bool> test)
        {
            _test = test;
        }

        /// <summary>True when the values that valuesOf gives for each bracketed name satisfy the expression.</summary>
        public bool Matches(Func<string, IList<object>> valuesOf)
        {
            return _test(valuesOf);
        }

        public static FilterExpression Parse(string text)
        {
            Parser parser = new Parser(text ?? "");
            var test = parser.ParseOr();
            if (!parser.AtEnd)
                throw parser.Error("unexpected text");
            return new FilterExpression(test);
        }

        private sealed class Parser
        {
            private readonly string _s;
            private int _p;

            public Parser(string s) { _s = s; }

            public bool AtEnd { get { SkipBlanks(); return _p >= _s.Length; } }

            public COMException Error(string what)
            {
                return new COMException(string.Format(CultureInfo.InvariantCulture,
                    "Query expression error at {0}: {1} in \"{2}\"", _p, what, _s), unchecked((int)0x80040201));
            }

            private void SkipBlanks()
            {
                while (_p < _s.Length && char.IsWhiteSpace(_s[_p])) _p++;
            }

            private bool TryWord(string word)
            {
                SkipBlanks();
                if (string.Compare(_s, _p, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (_p + word.Length >= _s.Length || !char.IsLetterOrDigit(_s[_p + word.Length]) && _s[_p + word.Length] != '_'))
                {
                    _p += word.Length;
                    return true;
                }
                return false;
            }

            private bool TryChar(char c)
            {
                SkipBlanks();
                if (_p < _s.Length && _s[_p] == c) { _p++; return true; }
                return false;
            }

            private void Expect(char c)
            {
                if (!TryChar(c)) throw Error("'" + c + "' expected");
            }

            public Func<Func<string, IList<object>>, bool> ParseOr()
            {
                var left = ParseAnd();
                while (TryWord("OR"))
                {
                    var l = left; var r = ParseAnd();
                    left = v => l(v) || r(v);
                }
                return left;
            }

            private Func<Func<string, IList<object>>, bool> ParseAnd()
            {
                var left = ParseUnary();
                while (TryWord("AND"))
                {
                    var l = left; var r = ParseUnary();
                    left = v => l(v) && r(v);
                }
                return left;
            }

            private Func<Func<string, IList<object>>, bool> ParseUnary()
            {
                if (TryWord("NOT"))
                {
                    var inner = ParseUnary();
                    return v => !inner(v);
                }
                if (TryChar('('))
                {
                    var inner = ParseOr();
                    Expect(')');
                    return inner;
                }
                return ParseComparison();
            }

            private Func<Func<string, IList<object>>, bool> ParseComparison()
            {
                Expect('[');
                int end = _s.IndexOf(']', _p);
                if (end < 0) throw Error("']' expected");
                string name = _s.Substring(_p, end - _p).Trim();
                _p = end + 1;
                string op = ParseOperator();
                Operand operand = ParseOperand();
                return valuesOf => Compare(valuesOf(name) ?? new object[0], op, operand);
            }

            private string ParseOperator()
            {
                SkipBlanks();
                foreach (string op in new[] { "!=", "<>", ">=", "<=", "=", ">", "<" })
                {
                    if (string.CompareOrdinal(_s, _p, op, 0, op.Length) == 0)
                    {
                        _p += op.Length;
                        return op == "<>" ? "!=" : op;
                    }
                }
                throw Error("comparison operator expected");
            }

            private Operand ParseOperand()
            {
                SkipBlanks();
                if (_p < _s.Length && IsQuote(_s[_p]))
                    return new Operand { Text = ParseString() };
                if (TryWord("range_incl"))
                {
                    Expect('(');
                    double lo = ParseNumber();
                    Expect(',');
                    double hi = ParseNumber();
                    Expect(')');
                    return new Operand { Low = lo, High = hi, IsRange = true };
                }
                if (TryWord("all_word"))
                {
                    Expect('(');
                    SkipBlanks();
                    string words = ParseString();
                    Expect(')');
                    return new Operand { Words = SplitWords(words) };
                }
                if (TryWord("tstamp"))
                {
                    Expect('(');
                    var parts = new List<int>();
                    do { parts.Add((int)ParseNumber()); } while (TryChar(','));
                    Expect(')');
                    if (parts.Count < 3 || parts.Count > 6) throw Error("tstamp takes 3 to 6 numbers");
                    return new Operand { Stamp = parts.ToArray() };
                }
                return new Operand { Number = ParseNumber(), IsNumber = true };
            }

            private static bool IsQuote(char c)
            {
                return c == '"' || c == '\u201C' || c == '\u201D';
            }

            private string ParseString()
            {
                if (_p >= _s.Length || !IsQuote(_s[_p])) throw Error("quoted text expected");
                _p++;
                StringBuilder sb = new StringBuilder();
                while (_p < _s.Length)
                {
                    char c = _s[_p++];
                    if (IsQuote(c))
                    {
                        if (_p < _s.Length && _s[_p] == c) { sb.Append(c); _p++; continue; }
                        return sb.ToString();
                    }
                    sb.Append(c);
                }
                throw Error("unterminated text");
            }

            private double ParseNumber()
            {
                SkipBlanks();
                int start = _p;
                if (_p < _s.Length && (_s[_p] == '-' || _s[_p] == '+')) _p++;
                while (_p < _s.Length && (char.IsDigit(_s[_p]) || _s[_p] == '.' || _s[_p] == 'E' || _s[_p] == 'e'
                    || ((_s[_p] == '-' || _s[_p] == '+') && (_s[_p - 1] == 'E' || _s[_p - 1] == 'e'))))
                    _p++;
                double d;
                if (!double.TryParse(_s.Substring(start, _p - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw Error("number expected");
                return d;
            }
        }

        private sealed class Operand
        {
            public string Text;
            public double Number;
            public bool IsNumber;
            public double Low, High;
            public bool IsRange;
            public string[] Words;
            public int[] Stamp;
        }

        private static string[] SplitWords(string text)
        {
            var words = new List<string>();
            StringBuilder sb = new StringBuilder();
            foreach (char c in text + " ")
            {
                if (char.IsLetterOrDigit(c)) { sb.Append(char.ToUpperInvariant(c)); }
                else if (sb.Length > 0) { words.Add(sb.ToString()); sb.Length = 0; }
            }
            return words.ToArray();
        }

        private static bool Compare(IList<object> values, string op, Operand operand)
        {
            if (op == "!=")
                return !Compare(values, "=", operand);
            foreach (object value in values)
            {
                if (value == null) continue;
                if (op == "=")
                {
                    if (IsEqual(value, operand)) return true;
                    continue;
                }
                int? order = Order(value, operand);
                if (order == null) continue;
                int o = order.Value;
                if ((op == ">" && o > 0) || (op == ">=" && o >= 0) || (op == "<" && o < 0) || (op == "<=" && o <= 0))
                    return true;
            }
            return false;
        }

        private static bool IsEqual(object value, Operand operand)
        {
            if (operand.IsRange)
            {
                double? d = AsNumber(value);
                return d != null && d.Value >= operand.Low && d.Value <= operand.High;
            }
            if (operand.Words != null)
            {
                var have = new HashSet<string>(SplitWords(Convert.ToString(value, CultureInfo.InvariantCulture)));
                foreach (string w in operand.Words)
                    if (!have.Contains(w)) return false;
                return true;
            }
            if (operand.Stamp != null)
            {
                DateTime? t = AsTime(value);
                if (t == null) return false;
                int[] have = { t.Value.Year, t.Value.Month, t.Value.Day, t.Value.Hour, t.Value.Minute, t.Value.Second };
                for (int i = 0; i < operand.Stamp.Length; i++)
                    if (have[i] != operand.Stamp[i]) return false;
                return true;
            }
            int? order = Order(value, operand);
            return order == 0;
        }

        private static int? Order(object value, Operand operand)
        {
            if (operand.IsRange || operand.Words != null)
                return null;
            if (operand.Stamp != null)
            {
                DateTime? t = AsTime(value);
                if (t == null) return null;
                int[] s = operand.Stamp;
                DateTime given = new DateTime(s[0], s[1], s[2], s.Length > 3 ? s[3] : 0, s.Length > 4 ? s[4] : 0, s.Length > 5 ? s[5] : 0);
                return t.Value.CompareTo(given);
            }
            double? left = AsNumber(value);
            double? right = operand.IsNumber ? operand.Number : AsNumber(operand.Text);
            if (left != null && right != null)
                return left.Value.CompareTo(right.Value);
            if (operand.IsNumber)
                return null;
            return Math.Sign(string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), operand.Text.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static double? AsNumber(object value)
        {
            if (value is double) return (double)value;
            if (value is DateTime) return ((DateTime)value).ToOADate();
            double d;
            string s = value as string;
            if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return null;
        }

        private static DateTime? AsTime(object value)
        {
            if (value is DateTime) return (DateTime)value;
            if (value is double) return DateTime.FromOADate((double)value);
            DateTime t;
            string s = value as string;
            if (s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
                return t;
            return null;
        }
    }
}
