// Part of the iBoxDB stand-in: reads a query "from T [WHERE] condition [ORDER BY col [DESC]] [LIMIT skip, count]".
// Conditions: == = != >, & &&, ||, parentheses; operands are columns, ? parameters, null, true, false, integers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace iBoxDB.LocalServer
{
    internal class Query
    {
        internal static readonly IComparer<object> Order = Comparer<object>.Create((a, b) => Compare(a, b) ?? (a == null ? -1 : 1));

        internal readonly string Table;
        internal readonly Func<Func<string, object>, bool> Where = column => true;
        internal readonly string OrderBy;
        internal readonly bool Descending;
        internal readonly int Skip;
        internal readonly int Take = int.MaxValue;

        private readonly string text;
        private readonly List<string> tokens;
        private readonly object[] arguments;
        private int position;
        private int argument;

        internal Query(string ql, object[] arguments)
        {
            text = ql;
            tokens = Regex.Matches(ql, @"==|!=|&&|\|\||\w+|\S").Select(m => m.Value).ToList();
            this.arguments = arguments;
            Expect("from");
            Table = Next();
            Accept("where");
            if (Peek() != null && !Is("order") && !Is("limit"))
            {
                Where = Or();
            }
            if (Accept("order"))
            {
                Expect("by");
                OrderBy = Next();
                Descending = Accept("desc");
                Accept("asc");
            }
            if (Accept("limit"))
            {
                Skip = int.Parse(Next());
                Expect(",");
                Take = int.Parse(Next());
            }
            if (Peek() != null)
            {
                throw Error();
            }
        }

        /// <summary>0 when equal, the order otherwise, null when not comparable (null against a value).</summary>
        internal static int? Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null ? 0 : (int?)null;
            }
            a = Number(a);
            b = Number(b);
            if (a is long && b is double)
            {
                a = (double)(long)a;
            }
            if (b is long && a is double)
            {
                b = (double)(long)b;
            }
            if (a is string && !(b is string))
            {
                a = Parse((string)a, b);
            }
            if (b is string && !(a is string))
            {
                b = Parse((string)b, a);
            }
            if (a.GetType() != b.GetType() || !(a is IComparable))
            {
                return a.Equals(b) ? 0 : (int?)null;
            }
            return a is string ? Math.Sign(string.CompareOrdinal((string)a, (string)b)) : ((IComparable)a).CompareTo(b);
        }

        private static object Number(object value)
        {
            if (value is Enum || value is int || value is long || value is short || value is byte)
            {
                return Convert.ToInt64(value);
            }
            if (value is float || value is double || value is decimal)
            {
                return Convert.ToDouble(value);
            }
            return value;
        }

        private static object Parse(string value, object like)
        {
            if (like is Guid)
            {
                return Guid.Parse(value);
            }
            if (like is DateTime)
            {
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return value;
        }

        private Func<Func<string, object>, bool> Or()
        {
            var left = And();
            while (Accept("||"))
            {
                var a = left;
                var b = And();
                left = column => a(column) || b(column);
            }
            return left;
        }

        private Func<Func<string, object>, bool> And()
        {
            var left = Condition();
            while (Accept("&") || Accept("&&"))
            {
                var a = left;
                var b = Condition();
                left = column => a(column) && b(column);
            }
            return left;
        }

        private Func<Func<string, object>, bool> Condition()
        {
            if (Accept("("))
            {
                var inner = Or();
                Expect(")");
                return inner;
            }
            var left = Operand();
            string op = Next();
            var right = Operand();
            switch (op)
            {
                case "==":
                case "=":
                    return column => Compare(left(column), right(column)) == 0;
                case "!=":
                    return column => Compare(left(column), right(column)) != 0;
                case ">":
                    return column => Compare(left(column), right(column)) > 0;
                // Only ==, = (same meaning), != and > are read here; any other comparison such as
                // < or >= ends in a FormatException in this stub, whereas iBoxDB's own query
                // language also accepts those comparisons.
                default:
                    throw Error();
            }
        }

        private Func<Func<string, object>, object> Operand()
        {
            string token = Next();
            bool flag;
            long number;
            if (token == "?")
            {
                object value = arguments[argument++];
                return column => value;
            }
            if (token.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return column => null;
            }
            if (bool.TryParse(token, out flag))
            {
                return column => flag;
            }
            if (long.TryParse(token, out number))
            {
                return column => number;
            }
            return column => column(token);
        }

        private string Peek()
        {
            return position < tokens.Count ? tokens[position] : null;
        }

        private string Next()
        {
            if (position >= tokens.Count)
            {
                throw Error();
            }
            return tokens[position++];
        }

        private bool Is(string word)
        {
            return string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase);
        }

        private bool Accept(string word)
        {
            if (!Is(word))
            {
                return false;
            }
            position++;
            return true;
        }

        private void Expect(string word)
        {
            if (!Accept(word))
            {
                throw Error();
            }
        }

        private FormatException Error()
        {
            return new FormatException("DB: cannot read query at '" + Peek() + "': " + text);
        }
    }
}
