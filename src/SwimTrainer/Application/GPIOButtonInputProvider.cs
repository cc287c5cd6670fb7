/*
 * Turns edges on seven GPIO pins into raw button reports for the presentation input system, and
 * opens two more pins whose ports it only hands out. The constructor captures the dispatcher of
 * the thread that builds it and registers with the input manager before creating any port, so the
 * site exists before the first interrupt can arrive. Each interrupt is matched to a button by its
 * index in the pin table and queued through BeginInvoke, so Report hands the input to the site on
 * that dispatcher's thread.
 */
using System;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using Microsoft.SPOT.Hardware.FreescaleMXSDemo;
using Microsoft.SPOT.Input;
using Microsoft.SPOT.Presentation;

namespace SwimTrainer
{
    // The board's buttons. PlayPause and Stop are left to the program through their ports;
    // each press and release of the others is reported as button input, on the dispatcher's thread.
    public class GPIOButtonInputProvider
    {
        private delegate void ReportDelegate(RawButtonInputReport Report);

        /// <summary>
        /// _Pins and _Buttons are parallel tables: the pin at index i reports the button at the
        /// same index, so both must keep the same length and order; GPIO_Pin4, for example, gives
        /// Enter.
        /// </summary>
        private readonly Cpu.Pin[] _Pins = new Cpu.Pin[] { Cpu.Pin.GPIO_Pin0, Cpu.Pin.GPIO_Pin1, Cpu.Pin.GPIO_Pin2, Cpu.Pin.GPIO_Pin3, Cpu.Pin.GPIO_Pin4, Cpu.Pin.GPIO_Pin5, Cpu.Pin.GPIO_Pin6 };
        private readonly Button[] _Buttons = new Button[] { Button.Joy5Up, Button.Joy5Down, Button.Joy5Left, Button.Joy5Right, Button.Enter, Button.Shift, Button.KeypadClear };
        private readonly InterruptPort[] _Ports;
        private readonly InterruptPort _PlayPausePort;
        private readonly InterruptPort _StopPort;
        private readonly PresentationSource _Source;
        private readonly Dispatcher _Dispatcher;
        private readonly InputProviderSite _Site;
        private readonly ReportDelegate _ReportDel;

        public GPIOButtonInputProvider(PresentationSource Source)
        {
            _Source = Source;
            _Dispatcher = Dispatcher.CurrentDispatcher;
            _Site = InputManager.CurrentInputManager.RegisterInputProvider(this);
            // The delegate is built once and reused for every queued report.
            _ReportDel = Report;
            _PlayPausePort = CreatePort(Cpu.Pin.GPIO_Pin7);
            _StopPort = CreatePort(Cpu.Pin.GPIO_Pin8);
            _Ports = new InterruptPort[_Pins.Length];
            for (int i = 0; i < _Pins.Length; i++)
            {
                _Ports[i] = CreatePort(_Pins[i]);
                _Ports[i].OnInterrupt += new GPIOInterruptEventHandler(Button_OnInterrupt);
            }
        }

        public InterruptPort PlayPausePort
        {
            get { return _PlayPausePort; }
        }

        public InterruptPort StopPort
        {
            get { return _StopPort; }
        }

        // The buttons pull up: a press takes the pin low, the release high again.
        private static InterruptPort CreatePort(Cpu.Pin Pin)
        {
            return new InterruptPort(Pin, true, ResistorMode.PullUp, InterruptMode.InterruptEdgeBoth);
        }

        private void Button_OnInterrupt(Cpu.Pin port, bool state, TimeSpan time)
        {
            for (int i = 0; i < _Pins.Length; i++)
            {
                if (_Pins[i] == port)
                {
                    // The state is the pin's level after the edge, so a high pin maps to ButtonUp
                    // and a low one to ButtonDown.
                    RawButtonActions action = state ? RawButtonActions.ButtonUp : RawButtonActions.ButtonDown;
                    _Dispatcher.BeginInvoke(_ReportDel, new RawButtonInputReport(_Source, DateTime.Now, _Buttons[i], action));
                }
            }
        }

        private void Report(RawButtonInputReport Report)
        {
            _Site.ReportInput(InputManager.CurrentInputManager.ButtonDevice, Report);
        }
    }
}
