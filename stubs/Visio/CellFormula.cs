// Stands in for Visio, the host program: the small part of the ShapeSheet formula language that the
// stand-in evaluates. A value is a double (inches for lengths) or a string.
//   numbers with an optional unit (in, pt, mm, cm, ft), "strings" ("" for a quote), TRUE, FALSE,
//   + - * / & and parentheses, Cell or Sheet!Cell (Sheet.n, a shape's name, ThePage, TheDoc; 'quoted name'!Cell),
//   GUARD(x), IF(c,a,b), NOT(x), INDEX(i,"a;b;c"[,delim]), LOOKUP("b","a;b;c"[,delim]) and ID() (the shape's ID on its page).
// Anything else is kept as text: the cell's value is then its formula text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Office.Interop.Visio
{
    internal sealed class CellFormula
    {
        [ThreadStatic] private static int depth;
        private readonly string s;
        private readonly Shape sheet;
        private readonly bool probe;
        private bool namesCells;
        private int p;

        private CellFormula(string s, Shape sheet, bool probe) { this.s = s; this.sheet = sheet; this.probe = probe; }

        /// <summary>The value of a formula on a sheet; FormatException when the stand-in cannot evaluate it.</summary>
        internal static object Evaluate(string formula, Shape sheet) => Evaluate(formula, sheet, false, out _);

        /// <summary>Whether the stand-in can evaluate the formula, and whether it names cells.</summary>
        internal static bool Parses(string formula, out bool namesCells)
        {
            try { Evaluate(formula, null, true, out namesCells); return true; }
            catch (FormatException) { namesCells = false; return false; }
        }

        private static object Evaluate(string formula, Shape sheet, bool probe, out bool namesCells)
        {
            if (++depth > 64) { depth--; throw new FormatException("Circular reference"); }
            try
            {
                var f = new CellFormula(formula.Trim().TrimStart('=').Trim(), sheet, probe);
                namesCells = false;
                if (f.s.Length == 0) return "";
                object v = f.Expr();
                f.Skip();
                if (f.p < f.s.Length) throw new FormatException("Unexpected " + f.s.Substring(f.p));
                namesCells = f.namesCells;
                return v;
            }
            finally { depth--; }
        }

        internal static double Number(object v) =>
            v is double d ? d : double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;

        internal static string Text(double d) => d.ToString("R", CultureInfo.InvariantCulture);

        private static string Str(object v) => v as string ?? Text((double)v);

        /// <summary>Inches per unit, or null for a name that is no unit.</summary>
        internal static double? Unit(string name)
        {
            switch (name.ToLowerInvariant().TrimEnd('.'))
            {
                case "in": case "inch": return 1;
                case "pt": return 1 / 72.0;
                case "mm": return 1 / 25.4;
                case "cm": return 1 / 2.54;
                case "ft": return 12;
                default: return null;
            }
        }

        private void Skip() { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

        private bool Eat(char c)
        {
            Skip();
            if (p < s.Length && s[p] == c) { p++; return true; }
            return false;
        }

        private object Expr()
        {
            object v = Term();
            while (true)
            {
                if (Eat('+')) v = Number(v) + Number(Term());
                else if (Eat('-')) v = Number(v) - Number(Term());
                else if (Eat('&')) v = Str(v) + Str(Term());
                else return v;
            }
        }

        private object Term()
        {
            object v = Unary();
            while (true)
            {
                if (Eat('*')) v = Number(v) * Number(Unary());
                else if (Eat('/')) v = Number(v) / Number(Unary());
                else return v;
            }
        }

        private object Unary()
        {
            if (Eat('-')) return -Number(Unary());
            if (Eat('+')) return Unary();
            return Primary();
        }

        private object Primary()
        {
            Skip();
            if (p >= s.Length) throw new FormatException("Formula ends early");
            char c = s[p];
            if (Eat('('))
            {
                object v = Expr();
                if (!Eat(')')) throw new FormatException("Missing )");
                return v;
            }
            if (c == '"') return Quoted('"');
            if (char.IsDigit(c) || c == '.')
            {
                int start = p;
                while (p < s.Length && (char.IsDigit(s[p]) || s[p] == '.')) p++;
                double d = double.Parse(s.Substring(start, p - start), CultureInfo.InvariantCulture);
                int beforeUnit = p;
                Skip();
                int u = p;
                while (p < s.Length && (char.IsLetter(s[p]) || s[p] == '.')) p++;
                double? unit = p > u ? Unit(s.Substring(u, p - u)) : null;
                if (unit == null) p = beforeUnit;
                return d * (unit ?? 1);
            }
            string name = c == '\'' ? Quoted('\'') : Name();
            if (Eat('!')) { Skip(); string cell = Name(); return Of(probe ? null : sheet?.FindSheet(name), cell); }
            if (Eat('(')) return Call(name.ToUpperInvariant());
            if (name.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return 1.0;
            if (name.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return 0.0;
            return Of(sheet, name);
        }

        private object Of(Shape on, string cell)
        {
            namesCells = true;
            if (probe) return 0.0;
            if (on == null) throw new FormatException("Unknown sheet");
            return on.FindCell(cell)?.Value ?? throw new FormatException("Unknown cell " + cell);
        }

        private string Quoted(char q)
        {
            var b = new System.Text.StringBuilder();
            p++;
            while (true)
            {
                if (p >= s.Length) throw new FormatException("Unclosed string");
                if (s[p] == q && p + 1 < s.Length && s[p + 1] == q) { b.Append(q); p += 2; }
                else if (s[p] == q) { p++; return b.ToString(); }
                else b.Append(s[p++]);
            }
        }

        private string Name()
        {
            Skip();
            int start = p;
            if (p < s.Length && (char.IsLetter(s[p]) || s[p] == '_'))
                while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.')) p++;
            if (p == start) throw new FormatException("Unexpected " + s.Substring(p));
            return s.Substring(start, p - start);
        }

        private object Call(string function)
        {
            var args = new List<object>();
            if (!Eat(')'))
            {
                do args.Add(Expr()); while (Eat(','));
                if (!Eat(')')) throw new FormatException("Missing )");
            }
            string[] List(int i) => Str(args[i]).Split(new[] { args.Count > 2 ? Str(args[2]) : ";" }, StringSplitOptions.None);
            switch (function)
            {
                case "GUARD": return args[0];
                case "IF": return Number(args[0]) != 0 ? args[1] : args[2];
                case "NOT": return Number(args[0]) == 0 ? 1.0 : 0.0;
                case "INDEX":
                    var items = List(1);
                    int index = (int)Number(args[0]);
                    return index >= 0 && index < items.Length ? items[index] : "";
                case "LOOKUP": return (double)Array.IndexOf(List(1), Str(args[0]));
                case "ID": return probe ? 0.0 : (double)sheet.ID;
                // This stub evaluates only the six functions listed above. Any other ShapeSheet
                // function, such as MAX, MIN or SQRT, throws FormatException here, whereas Visio
                // computes it.
                default: throw new FormatException("The stand-in does not evaluate " + function);
            }
        }
    }
}
