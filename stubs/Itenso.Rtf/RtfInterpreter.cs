// Stand-in for the third-party RTF library Itenso.Rtf (no package registry serves it), written from its
// callers (src/RtfExcelConverter.cs, src/ExcelUtilities.cs) and the RTF format; nothing copied from any
// published implementation. This file: the interpreter that turns parsed groups into a list of visuals.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Itenso.Rtf.Interpreter;

namespace Itenso.Rtf.Support
{
    public static class RtfInterpreterTool
    {
        /// <summary>
        /// Only a group made by this stub's RtfParserTool is read here; any other IRtfGroup, or
        /// null, gives an empty document, whereas the library interprets any IRtfGroup
        /// implementation.
        /// </summary>
        public static IRtfDocument BuildDoc(IRtfGroup rtfGroup) => new RtfBuilder().Build(rtfGroup as RtfGroup);
    }
}

namespace Itenso.Rtf.Interpreter
{
    using Itenso.Rtf.Support;

    internal sealed class RtfFontRef : IRtfFont
    {
        public RtfFontRef(string name) { Name = name; }
        public string Name { get; }
    }

    internal sealed class RtfColorRef : IRtfColor
    {
        public RtfColorRef(Color color) { AsDrawingColor = color; }
        public Color AsDrawingColor { get; }
    }

    internal sealed class RtfFormat : IRtfTextFormat
    {
        public IRtfFont Font { get; set; }
        public int FontSize { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsStrikeThrough { get; set; }
        public bool IsHidden { get; set; }
        public IRtfColor ForegroundColor { get; set; }
        public RtfTextAlignment Alignment { get; set; }

        public bool SameAs(RtfFormat o) =>
            Font.Name == o.Font.Name && FontSize == o.FontSize && IsBold == o.IsBold && IsItalic == o.IsItalic &&
            IsUnderline == o.IsUnderline && IsStrikeThrough == o.IsStrikeThrough && IsHidden == o.IsHidden &&
            ForegroundColor.AsDrawingColor.ToArgb() == o.ForegroundColor.AsDrawingColor.ToArgb() && Alignment == o.Alignment;
    }

    internal sealed class RtfTextVisual : IRtfVisualText
    {
        public RtfTextVisual(string text, IRtfTextFormat format) { Text = text; Format = format; }
        public string Text { get; }
        public IRtfTextFormat Format { get; }
        public RtfVisualKind Kind => RtfVisualKind.Text;
        public void Visit(IRtfVisualVisitor visitor) => visitor?.VisitText(this);
    }

    internal sealed class RtfBreakVisual : IRtfVisualBreak
    {
        public RtfVisualKind Kind => RtfVisualKind.Break;
        public void Visit(IRtfVisualVisitor visitor) => visitor?.VisitBreak(this);
    }

    internal sealed class RtfSpecialVisual : IRtfVisualSpecialChar
    {
        public RtfSpecialVisual(RtfVisualSpecialCharKind kind) { CharKind = kind; }
        public RtfVisualSpecialCharKind CharKind { get; }
        public RtfVisualKind Kind => RtfVisualKind.Special;
        public void Visit(IRtfVisualVisitor visitor) => visitor?.VisitSpecial(this);
    }

    internal sealed class RtfImageVisual : IRtfVisualImage
    {
        public RtfVisualKind Kind => RtfVisualKind.Image;
        public void Visit(IRtfVisualVisitor visitor) => visitor?.VisitImage(this);
    }

    internal sealed class RtfDoc : IRtfDocument
    {
        public RtfDoc(List<IRtfVisual> visuals) { VisualContent = visuals.AsReadOnly(); }
        public IEnumerable<IRtfVisual> VisualContent { get; }
    }

    internal enum RtfDest { Text, FontTable, ColorTable, Skip }

    // The group-scoped state: { saves a copy, } restores it.
    internal sealed class RtfState
    {
        public RtfDest Dest;
        public int Font = -1, Size = 24, ColorIndex, Uc = 1;
        public bool Bold, Italic, Underline, Strike, Hidden;
        public RtfTextAlignment Align;

        public RtfState Clone() => (RtfState)MemberwiseClone();

        public void Plain()
        {
            Font = -1;
            Size = 24;
            ColorIndex = 0;
            Bold = Italic = Underline = Strike = Hidden = false;
        }
    }

    internal sealed class RtfBuilder
    {
        private const string FallbackFont = "Microsoft Sans Serif";

        private static readonly Dictionary<string, RtfVisualSpecialCharKind> Specials = new Dictionary<string, RtfVisualSpecialCharKind>
        {
            ["bullet"] = RtfVisualSpecialCharKind.Bullet, ["emdash"] = RtfVisualSpecialCharKind.EmDash,
            ["endash"] = RtfVisualSpecialCharKind.EnDash, ["emspace"] = RtfVisualSpecialCharKind.EmSpace,
            ["enspace"] = RtfVisualSpecialCharKind.EnSpace, ["lquote"] = RtfVisualSpecialCharKind.LeftSingleQuote,
            ["rquote"] = RtfVisualSpecialCharKind.RightSingleQuote, ["ldblquote"] = RtfVisualSpecialCharKind.LeftDoubleQuote,
            ["rdblquote"] = RtfVisualSpecialCharKind.RightDoubleQuote, ["~"] = RtfVisualSpecialCharKind.NonBreakingSpace,
            ["_"] = RtfVisualSpecialCharKind.NonBreakingHyphen, ["-"] = RtfVisualSpecialCharKind.OptionalHyphen,
            ["tab"] = RtfVisualSpecialCharKind.Tabulator,
        };

        private static readonly HashSet<string> SkippedDestinations = new HashSet<string>
        {
            "stylesheet", "info", "header", "headerl", "headerr", "headerf", "footer", "footerl", "footerr", "footerf",
            "listtable", "listoverridetable", "revtbl", "rsidtbl", "nonshppict",
        };

        private readonly List<IRtfVisual> visuals = new List<IRtfVisual>();
        private readonly Dictionary<int, string> fonts = new Dictionary<int, string>();
        private readonly List<Color> colors = new List<Color>();
        private readonly StringBuilder text = new StringBuilder();
        private readonly StringBuilder fontName = new StringBuilder();
        private readonly List<byte> bytes = new List<byte>();
        private RtfFormat textFormat;
        private RtfState st = new RtfState();
        private int defaultFont, codePage = 1252, skip, red, green, blue;

        public IRtfDocument Build(RtfGroup root)
        {
            var groups = new Stack<(RtfGroup Group, int Next)>();
            var saved = new Stack<RtfState>();
            if (root != null)
            {
                groups.Push((root, 0));
                saved.Push(st.Clone());
            }
            while (groups.Count > 0)
            {
                var (group, next) = groups.Pop();
                if (next >= group.Items.Count)
                {
                    EndGroup();
                    st = saved.Pop();
                    continue;
                }
                groups.Push((group, next + 1));
                switch (group.Items[next])
                {
                    case RtfGroup sub:
                        FlushBytes();
                        skip = 0;
                        saved.Push(st.Clone());
                        groups.Push((sub, 0));
                        break;
                    case RtfChars chars:
                        FlushBytes();
                        int n = Math.Min(skip, chars.Text.Length);
                        skip -= n;
                        if (n < chars.Text.Length)
                            Emit(chars.Text.Substring(n));
                        break;
                    case RtfWord word:
                        Word(word);
                        break;
                }
            }
            FlushText();
            return new RtfDoc(visuals);
        }

        private void EndGroup()
        {
            FlushBytes();
            skip = 0;
            if (st.Dest == RtfDest.FontTable && fontName.Length > 0)
                CommitFont();
        }

        private void Word(RtfWord w)
        {
            if (w.Name == "'")
            {
                if (skip > 0)
                    skip--;
                else if (st.Dest != RtfDest.Skip)
                    bytes.Add((byte)w.Param);
                return;
            }
            FlushBytes();
            skip = 0;
            if (st.Dest == RtfDest.Skip)
                return;
            bool on = !w.HasParam || w.Param != 0;
            switch (w.Name)
            {
                case "*": st.Dest = RtfDest.Skip; break;
                case "fonttbl": st.Dest = RtfDest.FontTable; break;
                case "colortbl": st.Dest = RtfDest.ColorTable; red = green = blue = 0; break;
                // Picture data is skipped and the image visual holds none of it, unlike the
                // library, whose image visuals carry the picture's format, size and data.
                case "pict":
                    if (st.Dest == RtfDest.Text)
                        AddVisual(new RtfImageVisual());
                    st.Dest = RtfDest.Skip;
                    break;
                case "ansicpg": codePage = w.Param; break;
                case "deff": defaultFont = w.Param; break;
                case "plain": st.Plain(); break;
                case "b": st.Bold = on; break;
                case "i": st.Italic = on; break;
                case "ul": st.Underline = on; break;
                case "ulnone": st.Underline = false; break;
                case "strike": st.Strike = on; break;
                case "v": st.Hidden = on; break;
                case "f": st.Font = w.Param; break;
                case "fs": st.Size = w.Param > 0 ? w.Param : 24; break;
                case "cf": st.ColorIndex = w.Param; break;
                case "ql": case "pard": st.Align = RtfTextAlignment.Left; break;
                case "qc": st.Align = RtfTextAlignment.Center; break;
                case "qr": st.Align = RtfTextAlignment.Right; break;
                case "qj": st.Align = RtfTextAlignment.Justify; break;
                case "red": red = w.Param; break;
                case "green": green = w.Param; break;
                case "blue": blue = w.Param; break;
                case "uc": st.Uc = Math.Max(0, w.Param); break;
                case "u":
                    Emit(((char)(w.Param < 0 ? w.Param + 65536 : w.Param)).ToString());
                    skip = st.Uc;
                    break;
                // Here \par and \line give the same kind of break, and \page and \sect give none,
                // while the library produces a distinct break kind for each of the four.
                case "par":
                case "line":
                    if (st.Dest == RtfDest.Text)
                        AddVisual(new RtfBreakVisual());
                    break;
                // Other control words, such as background colour or super- and subscript, change
                // nothing here, although the library's text format tracks them.
                default:
                    if (SkippedDestinations.Contains(w.Name))
                        st.Dest = RtfDest.Skip;
                    else if (st.Dest == RtfDest.Text && Specials.TryGetValue(w.Name, out var kind))
                        AddVisual(new RtfSpecialVisual(kind));
                    break; // anything else is ignored
            }
        }

        private void Emit(string s)
        {
            switch (st.Dest)
            {
                case RtfDest.Text:
                    var format = CurrentFormat();
                    if (text.Length > 0 && !textFormat.SameAs(format))
                        FlushText();
                    if (text.Length == 0)
                        textFormat = format;
                    text.Append(s);
                    break;
                case RtfDest.FontTable:
                    foreach (char c in s)
                    {
                        if (c == ';')
                            CommitFont();
                        else
                            fontName.Append(c);
                    }
                    break;
                case RtfDest.ColorTable:
                    foreach (char c in s)
                    {
                        if (c != ';')
                            continue;
                        colors.Add(Color.FromArgb(Clamp(red), Clamp(green), Clamp(blue)));
                        red = green = blue = 0;
                    }
                    break;
            }
        }

        private static int Clamp(int v) => Math.Max(0, Math.Min(255, v));

        private void CommitFont()
        {
            string name = fontName.ToString().Trim();
            fontName.Clear();
            if (name.Length > 0)
                fonts[st.Font] = name;
        }

        private RtfFormat CurrentFormat() => new RtfFormat
        {
            Font = new RtfFontRef(FontName(st.Font < 0 ? defaultFont : st.Font)),
            FontSize = st.Size,
            IsBold = st.Bold,
            IsItalic = st.Italic,
            IsUnderline = st.Underline,
            IsStrikeThrough = st.Strike,
            IsHidden = st.Hidden,
            ForegroundColor = new RtfColorRef(st.ColorIndex >= 0 && st.ColorIndex < colors.Count
                ? colors[st.ColorIndex] : Color.FromArgb(0, 0, 0)),
            Alignment = st.Align,
        };

        private string FontName(int index) =>
            fonts.TryGetValue(index, out var name) || fonts.TryGetValue(defaultFont, out name) ? name : FallbackFont;

        private void AddVisual(IRtfVisual visual)
        {
            FlushText();
            visuals.Add(visual);
        }

        private void FlushText()
        {
            if (text.Length == 0)
                return;
            visuals.Add(new RtfTextVisual(text.ToString(), textFormat));
            text.Clear();
        }

        private void FlushBytes()
        {
            if (bytes.Count == 0)
                return;
            Encoding encoding;
            try { encoding = Encoding.GetEncoding(codePage); }
            catch (Exception) { encoding = Encoding.GetEncoding(1252); }
            var data = bytes.ToArray();
            bytes.Clear();
            Emit(encoding.GetString(data));
        }
    }
}
