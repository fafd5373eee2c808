// Stand-in for the third-party RTF library Itenso.Rtf (no package registry serves it), written from its
// callers (src/RtfExcelConverter.cs, src/ExcelUtilities.cs) and the RTF format; nothing copied from any
// published implementation. This file: the public interfaces, enums and the visitor base class.
using System.Collections.Generic;

namespace Itenso.Rtf
{
    public enum RtfVisualKind { Text, Break, Special, Image }

    public enum RtfTextAlignment { Left, Center, Right, Justify }

    public enum RtfVisualSpecialCharKind
    {
        Bullet, EmDash, EmSpace, EnDash, EnSpace, LeftDoubleQuote, RightDoubleQuote,
        LeftSingleQuote, RightSingleQuote, NonBreakingHyphen, NonBreakingSpace, OptionalHyphen, Tabulator
    }

    // A parsed RTF group; its contents are only read by RtfInterpreterTool.
    public interface IRtfGroup { }

    public interface IRtfDocument
    {
        IEnumerable<IRtfVisual> VisualContent { get; }
    }

    public interface IRtfVisual
    {
        RtfVisualKind Kind { get; }
        void Visit(IRtfVisualVisitor visitor);
    }

    public interface IRtfVisualVisitor
    {
        void VisitText(IRtfVisualText visualText);
        void VisitBreak(IRtfVisualBreak visualBreak);
        void VisitSpecial(IRtfVisualSpecialChar visualSpecialChar);
        void VisitImage(IRtfVisualImage visualImage);
    }

    public interface IRtfVisualText : IRtfVisual
    {
        string Text { get; }
        IRtfTextFormat Format { get; }
    }

    public interface IRtfVisualSpecialChar : IRtfVisual
    {
        RtfVisualSpecialCharKind CharKind { get; }
    }

    /// <summary>
    /// The library's break visual also tells line, paragraph, page and section breaks apart; this
    /// stub's has only its kind.
    /// </summary>
    public interface IRtfVisualBreak : IRtfVisual { }

    /// <summary>
    /// The library's image visual also carries the picture's format, size and data; this stub's
    /// exposes only its kind and Visit.
    /// </summary>
    public interface IRtfVisualImage : IRtfVisual { }

    public interface IRtfTextFormat
    {
        IRtfFont Font { get; }
        int FontSize { get; } // half-points
        bool IsBold { get; }
        bool IsItalic { get; }
        bool IsUnderline { get; }
        bool IsStrikeThrough { get; }
        bool IsHidden { get; }
        IRtfColor ForegroundColor { get; }
        RtfTextAlignment Alignment { get; }
    }

    public interface IRtfFont
    {
        string Name { get; }
    }

    public interface IRtfColor
    {
        System.Drawing.Color AsDrawingColor { get; }
    }
}

namespace Itenso.Rtf.Support
{
    public class RtfVisualVisitorBase : IRtfVisualVisitor
    {
        public void VisitText(IRtfVisualText visualText) { if (visualText != null) DoVisitText(visualText); }
        public void VisitBreak(IRtfVisualBreak visualBreak) { if (visualBreak != null) DoVisitBreak(visualBreak); }
        public void VisitSpecial(IRtfVisualSpecialChar visualSpecialChar) { if (visualSpecialChar != null) DoVisitSpecial(visualSpecialChar); }
        public void VisitImage(IRtfVisualImage visualImage) { if (visualImage != null) DoVisitImage(visualImage); }

        protected virtual void DoVisitText(IRtfVisualText visualText) { }
        protected virtual void DoVisitBreak(IRtfVisualBreak visualBreak) { }
        protected virtual void DoVisitSpecial(IRtfVisualSpecialChar visualSpecialChar) { }
        protected virtual void DoVisitImage(IRtfVisualImage visualImage) { }
    }
}
