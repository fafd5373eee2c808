// Stand-in for the third-party RTF library Itenso.Rtf (no package registry serves it), written from its
// callers (src/RtfExcelConverter.cs, src/ExcelUtilities.cs) and the RTF format; nothing copied from any
// published implementation. This file: the parser that turns RTF text into a tree of groups.
using System;
using System.Collections.Generic;
using System.Text;

namespace Itenso.Rtf.Support
{
    public static class RtfParserTool
    {
        /// <summary>
        /// Null is read as empty text, and unbalanced braces are tolerated, where the library's
        /// parser rejects an empty document or bad brace nesting with an exception. The group
        /// returned also wraps the document's top-level group instead of being that group, as the
        /// library's is.
        /// </summary>
        public static IRtfGroup Parse(string rtfText) => RtfReader.Read(rtfText ?? string.Empty);
    }

    internal abstract class RtfItem { }

    internal sealed class RtfGroup : RtfItem, IRtfGroup
    {
        public readonly List<RtfItem> Items = new List<RtfItem>();
    }

    // A control word (letters) or control symbol (one non-letter character; \'hh has Name "'" and the byte as Param).
    internal sealed class RtfWord : RtfItem
    {
        public readonly string Name;
        public readonly bool HasParam;
        public readonly int Param;

        public RtfWord(string name, bool hasParam = false, int param = 0)
        {
            Name = name;
            HasParam = hasParam;
            Param = param;
        }
    }

    internal sealed class RtfChars : RtfItem
    {
        public readonly string Text;
        public RtfChars(string text) { Text = text; }
    }

    internal static class RtfReader
    {
        // Returns a synthetic root holding the top-level items; groups left open at the end are closed.
        public static RtfGroup Read(string s)
        {
            var root = new RtfGroup();
            var open = new Stack<RtfGroup>();
            var cur = root;
            var text = new StringBuilder();
            int i = 0;

            void Add(RtfItem item)
            {
                if (text.Length > 0)
                {
                    cur.Items.Add(new RtfChars(text.ToString()));
                    text.Clear();
                }
                if (item != null)
                    cur.Items.Add(item);
            }

            while (i < s.Length)
            {
                char c = s[i++];
                switch (c)
                {
                    case '{':
                        var group = new RtfGroup();
                        Add(group);
                        open.Push(cur);
                        cur = group;
                        break;
                    case '}':
                        Add(null);
                        if (open.Count > 0)
                            cur = open.Pop();
                        break;
                    case '\r':
                    case '\n':
                        break;
                    case '\t':
                        Add(new RtfWord("tab"));
                        break;
                    case '\\':
                        if (i >= s.Length)
                            break;
                        c = s[i];
                        if (IsLetter(c))
                        {
                            int start = i;
                            while (i < s.Length && IsLetter(s[i]))
                                i++;
                            string name = s.Substring(start, i - start);
                            bool negative = i + 1 < s.Length && s[i] == '-' && IsDigit(s[i + 1]);
                            if (negative)
                                i++;
                            bool hasParam = false;
                            long n = 0;
                            while (i < s.Length && IsDigit(s[i]))
                            {
                                hasParam = true;
                                if (n < int.MaxValue)
                                    n = n * 10 + (s[i] - '0');
                                i++;
                            }
                            if (i < s.Length && s[i] == ' ')
                                i++;
                            int param = (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, negative ? -n : n));
                            if (name == "bin")
                                i += (int)Math.Min(Math.Max(param, 0), s.Length - i); // raw binary data is skipped
                            else
                                Add(new RtfWord(name, hasParam, param));
                        }
                        else
                        {
                            i++;
                            if (c == '\\' || c == '{' || c == '}')
                                text.Append(c);
                            else if (c == '\r' || c == '\n')
                                Add(new RtfWord("par"));
                            else if (c == '\'')
                            {
                                int hi = i < s.Length ? HexValue(s[i]) : -1;
                                int lo = i + 1 < s.Length ? HexValue(s[i + 1]) : -1;
                                if (hi >= 0 && lo >= 0)
                                {
                                    Add(new RtfWord("'", true, hi * 16 + lo));
                                    i += 2;
                                }
                            }
                            else
                                Add(new RtfWord(c.ToString()));
                        }
                        break;
                    default:
                        text.Append(c);
                        break;
                }
            }
            Add(null);
            return root;
        }

        private static bool IsLetter(char c) => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');

        private static bool IsDigit(char c) => c >= '0' && c <= '9';

        private static int HexValue(char c) =>
            c >= '0' && c <= '9' ? c - '0' :
            c >= 'a' && c <= 'f' ? c - 'a' + 10 :
            c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
    }
}
