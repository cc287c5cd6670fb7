// Stands in for the board's .NET Micro Framework (Microsoft.SPOT.Input): button input, routed to the focused element.
using Microsoft.SPOT.Presentation;

namespace Microsoft.SPOT.Input
{
    public enum Button
    {
        Joy5Up,
        Joy5Down,
        Joy5Left,
        Joy5Right,
        Enter,
        Shift,
        KeypadClear
    }

    public enum RawButtonActions
    {
        ButtonDown,
        ButtonUp
    }

    public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);

    public class ButtonEventArgs : EventArgs
    {
        private readonly Button _Button;

        internal ButtonEventArgs(Button Button)
        {
            _Button = Button;
        }

        public Button Button
        {
            get { return _Button; }
        }
    }

    public static class Buttons
    {
        public static readonly RoutedEvent ButtonUpEvent = new RoutedEvent();

        internal static UIElement FocusedElement;

        public static void Focus(UIElement Element)
        {
            FocusedElement = Element;
        }
    }

    public class InputDevice
    {
    }

    public class ButtonDevice : InputDevice
    {
    }

    public class InputReport
    {
    }

    public class RawButtonInputReport : InputReport
    {
        internal readonly Button Button;
        internal readonly RawButtonActions Actions;

        /// <summary>
        /// Source and Timestamp are dropped in this stub, while the framework's report keeps them.
        /// </summary>
        public RawButtonInputReport(PresentationSource Source, System.DateTime Timestamp, Button Button, RawButtonActions Actions)
        {
            this.Button = Button;
            this.Actions = Actions;
        }
    }

    public class InputManager
    {
        public static readonly InputManager CurrentInputManager = new InputManager();
        public readonly ButtonDevice ButtonDevice = new ButtonDevice();

        public InputProviderSite RegisterInputProvider(object Provider)
        {
            return new InputProviderSite();
        }
    }

    public class InputProviderSite
    {
        // A released button raises ButtonUpEvent on the focused element, then on each element that holds it.
        public void ReportInput(InputDevice Device, InputReport Report)
        {
            RawButtonInputReport report = Report as RawButtonInputReport;
            // This stub drops press reports, whereas the framework also raises button-down events
            // for them.
            if (report == null || report.Actions != RawButtonActions.ButtonUp)
                return;
            for (UIElement element = Buttons.FocusedElement; element != null; element = element.Parent)
                element.RaiseEvent(Buttons.ButtonUpEvent, new ButtonEventArgs(report.Button));
        }
    }
}
