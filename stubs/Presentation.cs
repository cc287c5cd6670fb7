// Stands in for the board's .NET Micro Framework (Microsoft.SPOT.Presentation): the LCD's window and controls.
// Nothing is laid out or drawn: after a change the window is printed as text on standard output,
// each Text's content, each list's items from the first line in view, the selected one marked "> ".
using System;
using System.Collections;
using System.Text;
using Microsoft.SPOT.Presentation.Controls;
using Microsoft.SPOT.Presentation.Media;

namespace Microsoft.SPOT.Presentation
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Center,
        Bottom,
        Stretch
    }

    public enum Visibility
    {
        Visible
    }

    public static class SystemMetrics
    {
        public const int ScreenWidth = 320;
        public const int ScreenHeight = 240;
    }

    public class PresentationSource
    {
    }

    public class UIElement
    {
        private static bool _Changed = true;
        private readonly ArrayList _Handlers = new ArrayList();
        private UIElement _Parent;

        public int Width;
        public int Height;
        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;
        public Visibility Visibility;

        public UIElement Parent
        {
            get { return _Parent; }
            internal set { _Parent = value; }
        }

        // With no layout, an element is as large as it is set to be.
        public int ActualHeight
        {
            get { return Height; }
        }

        /// <summary>
        /// Nothing is measured in this stub, so GetDesiredSize returns the Width and Height the
        /// program set, while on the board Measure works out the size from the content.
        /// </summary>
        public void Measure(int AvailableWidth, int AvailableHeight)
        {
        }

        public void GetDesiredSize(out int Width, out int Height)
        {
            Width = this.Width;
            Height = this.Height;
        }

        /// <summary>
        /// This stub drops the margins, which the framework keeps for layout.
        /// </summary>
        public void SetMargin(int Left, int Top, int Right, int Bottom)
        {
        }

        /// <summary>
        /// No layout pass runs here, while the framework's UpdateLayout measures and arranges the
        /// tree.
        /// </summary>
        public void UpdateLayout()
        {
        }

        public void Invalidate()
        {
            _Changed = true;
        }

        /// <summary>
        /// This stub ignores HandledEventsToo, which in the framework decides whether the handler
        /// still runs once the event is marked handled.
        /// </summary>
        public void AddHandler(RoutedEvent Event, Delegate Handler, bool HandledEventsToo)
        {
            _Handlers.Add(new object[] { Event, Handler });
        }

        internal void RaiseEvent(RoutedEvent Event, EventArgs Args)
        {
            foreach (object[] handler in _Handlers)
            {
                if (handler[0] == Event)
                    ((Delegate)handler[1]).DynamicInvoke(this, Args);
            }
        }

        internal virtual void Render(StringBuilder Line, ArrayList Lines)
        {
        }

        internal static void EndLine(StringBuilder Line, ArrayList Lines)
        {
            if (Line.Length == 0)
                return;
            Lines.Add(Line.ToString());
            Line.Length = 0;
        }

        internal static void Append(StringBuilder Line, string Word)
        {
            if (Line.Length > 0 && Line[Line.Length - 1] != ' ')
                Line.Append(' ');
            Line.Append(Word);
        }

        internal void PrintIfChanged()
        {
            if (!_Changed)
                return;
            _Changed = false;
            StringBuilder line = new StringBuilder();
            ArrayList lines = new ArrayList();
            Render(line, lines);
            EndLine(line, lines);
            Console.Out.WriteLine("=== LCD ===");
            foreach (string text in lines)
                Console.Out.WriteLine(text);
        }
    }

    public class Window : ContentControl
    {
    }
}

namespace Microsoft.SPOT.Presentation.Media
{
    public enum Color : uint
    {
    }

    public static class ColorUtility
    {
        public static Color ColorFromRGB(byte Red, byte Green, byte Blue)
        {
            return (Color)(Red | (Green << 8) | (Blue << 16));
        }
    }

    public static class Colors
    {
        public static readonly Color White = ColorUtility.ColorFromRGB(255, 255, 255);
    }

    public class Brush
    {
    }

    public class LinearGradientBrush : Brush
    {
        /// <summary>
        /// This stub ignores the colours and coordinates, since nothing is painted.
        /// </summary>
        public LinearGradientBrush(Color StartColor, Color EndColor, int StartX, int StartY, int EndX, int EndY)
        {
        }
    }
}

namespace Microsoft.SPOT.Presentation.Shapes
{
    internal class Shape
    {
    }
}

namespace Microsoft.SPOT.Presentation.Controls
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum ScrollingStyle
    {
        LineByLine
    }

    public class Control : UIElement
    {
        public Brush Background;
    }

    public class ContentControl : Control
    {
        private UIElement _Child;

        public UIElement Child
        {
            get { return _Child; }
            set
            {
                _Child = value;
                _Child.Parent = this;
                Invalidate();
            }
        }

        internal override void Render(StringBuilder Line, ArrayList Lines)
        {
            if (_Child != null)
                _Child.Render(Line, Lines);
        }
    }

    public class Border : ContentControl
    {
        /// <summary>
        /// This stub ignores border thickness.
        /// </summary>
        public void SetBorderThickness(int Length)
        {
        }

        public void SetBorderThickness(int Left, int Top, int Right, int Bottom)
        {
        }
    }

    public class UIElementCollection
    {
        private readonly UIElement _Owner;
        private readonly ArrayList _Elements = new ArrayList();

        internal UIElementCollection(UIElement Owner)
        {
            _Owner = Owner;
        }

        public int Add(UIElement Element)
        {
            Insert(_Elements.Count, Element);
            return _Elements.Count - 1;
        }

        internal void Insert(int Index, UIElement Element)
        {
            Element.Parent = _Owner;
            _Elements.Insert(Index, Element);
            _Owner.Invalidate();
        }

        internal void Clear()
        {
            _Elements.Clear();
            _Owner.Invalidate();
        }

        internal int Count
        {
            get { return _Elements.Count; }
        }

        internal UIElement this[int Index]
        {
            get { return (UIElement)_Elements[Index]; }
        }
    }

    public class StackPanel : UIElement
    {
        private readonly UIElementCollection _Children;

        public StackPanel(Orientation Orientation)
        {
            _Children = new UIElementCollection(this);
        }

        public UIElementCollection Children
        {
            get { return _Children; }
        }

        internal override void Render(StringBuilder Line, ArrayList Lines)
        {
            for (int i = 0; i < _Children.Count; i++)
                _Children[i].Render(Line, Lines);
        }
    }

    public class Text : UIElement
    {
        private string _TextContent = string.Empty;

        public Font Font;
        public Color ForeColor;

        public string TextContent
        {
            get { return _TextContent; }
            set
            {
                _TextContent = value;
                Invalidate();
            }
        }

        internal override void Render(StringBuilder Line, ArrayList Lines)
        {
            if (_TextContent.Length > 0)
                Append(Line, _TextContent);
        }
    }

    public class Image : UIElement
    {
        public Image(Bitmap Bitmap)
        {
        }

        internal override void Render(StringBuilder Line, ArrayList Lines)
        {
            Append(Line, "[image]");
        }
    }

    // Scrolls by whole lines: the first line in view goes from the first item to the last.
    public class ScrollViewer : ContentControl
    {
        private int _FirstLine;

        public int LineHeight;
        public ScrollingStyle ScrollingStyle;

        internal int FirstLine
        {
            get
            {
                _FirstLine = System.Math.Max(0, System.Math.Min(_FirstLine, LineCount - 1));
                return _FirstLine;
            }
        }

        private int LineCount
        {
            get { return ((StackPanel)Child).Children.Count; }
        }

        /// <summary>
        /// This stub scrolls by one item whatever LineHeight holds, while on the board the offset
        /// moves by LineHeight pixels.
        /// </summary>
        public void LineDown()
        {
            if (FirstLine < LineCount - 1)
                _FirstLine++;
        }

        public void LineUp()
        {
            if (FirstLine > 0)
                _FirstLine--;
        }
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBoxItemCollection
    {
        private readonly UIElementCollection _Elements;

        internal ListBoxItemCollection(UIElementCollection Elements)
        {
            _Elements = Elements;
        }

        public int Count
        {
            get { return _Elements.Count; }
        }

        public ListBoxItem this[int Index]
        {
            get { return (ListBoxItem)_Elements[Index]; }
        }

        public int Add(ListBoxItem Item)
        {
            return _Elements.Add(Item);
        }

        public void Insert(int Index, ListBoxItem Item)
        {
            _Elements.Insert(Index, Item);
        }

        public void Clear()
        {
            _Elements.Clear();
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public readonly int PreviousSelectedIndex;
        public readonly int SelectedIndex;

        internal SelectionChangedEventArgs(int PreviousSelectedIndex, int SelectedIndex)
        {
            this.PreviousSelectedIndex = PreviousSelectedIndex;
            this.SelectedIndex = SelectedIndex;
        }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);

    // A ScrollViewer holding a StackPanel of the items, as on the board.
    public class ListBox : ContentControl
    {
        private readonly ScrollViewer _ScrollViewer = new ScrollViewer();
        private readonly ListBoxItemCollection _Items;
        private int _SelectedIndex = -1;

        public ScrollingStyle ScrollingStyle;

        public event SelectionChangedEventHandler SelectionChanged;

        public ListBox()
        {
            StackPanel panel = new StackPanel(Orientation.Vertical);
            _ScrollViewer.Child = panel;
            Child = _ScrollViewer;
            _Items = new ListBoxItemCollection(panel.Children);
        }

        public ListBoxItemCollection Items
        {
            get { return _Items; }
        }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (value == _SelectedIndex)
                    return;
                int previous = _SelectedIndex;
                _SelectedIndex = value;
                Invalidate();
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(previous, value));
            }
        }

        internal override void Render(StringBuilder Line, ArrayList Lines)
        {
            EndLine(Line, Lines);
            for (int i = _ScrollViewer.FirstLine; i < _Items.Count; i++)
            {
                Line.Append(i == _SelectedIndex ? "> " : "  ");
                _Items[i].Render(Line, Lines);
                EndLine(Line, Lines);
            }
            Lines.Add("---");
        }
    }
}
