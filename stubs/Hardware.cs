// Stands in for the board's .NET Micro Framework (Microsoft.SPOT.Hardware): GPIO pins, serial ports and power.
// A pin typed on standard input is pressed and released; COM1 writes to the file SPOT_COM1 names.
using System;
using System.Collections;
using System.IO;

namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin
        {
            GPIO_Pin0,
            GPIO_Pin1,
            GPIO_Pin2,
            GPIO_Pin3,
            GPIO_Pin4,
            GPIO_Pin5,
            GPIO_Pin6,
            GPIO_Pin7,
            GPIO_Pin8
        }
    }

    public delegate void GPIOInterruptEventHandler(Cpu.Pin port, bool state, TimeSpan time);

    public class Port
    {
        public enum ResistorMode
        {
            Disabled,
            PullUp
        }

        public enum InterruptMode
        {
            InterruptNone,
            InterruptEdgeLow,
            InterruptEdgeHigh,
            InterruptEdgeBoth,
            InterruptEdgeLevelHigh,
            InterruptEdgeLevelLow
        }
    }

    public class InterruptPort : Port
    {
        private static readonly Hashtable _Open = new Hashtable();
        private readonly Cpu.Pin _Pin;
        private readonly InterruptMode _Mode;

        public event GPIOInterruptEventHandler OnInterrupt;

        public InterruptPort(Cpu.Pin Pin, bool GlitchFilter, ResistorMode Resistor, InterruptMode Interrupt)
        {
            _Pin = Pin;
            _Mode = Interrupt;
            _Open[Pin] = this;
        }

        // A button pressed and released: its pin goes low, then high.
        internal static void Press(string Line)
        {
            Cpu.Pin pin;
            InterruptPort port = Enum.TryParse(Line, out pin) ? (InterruptPort)_Open[pin] : null;
            if (port == null)
            {
                Console.Error.WriteLine("No button on pin '" + Line + "'");
                return;
            }
            port.Edge(false);
            port.Edge(true);
        }

        private void Edge(bool State)
        {
            bool reported = _Mode == InterruptMode.InterruptEdgeBoth
                || (State ? _Mode == InterruptMode.InterruptEdgeHigh || _Mode == InterruptMode.InterruptEdgeLevelHigh
                          : _Mode == InterruptMode.InterruptEdgeLow || _Mode == InterruptMode.InterruptEdgeLevelLow);
            if (reported && OnInterrupt != null)
                OnInterrupt(_Pin, State, TimeSpan.FromMilliseconds(Environment.TickCount64));
        }
    }

    public class SerialPort : IDisposable
    {
        public enum Serial
        {
            COM1
        }

        public enum BaudRate
        {
            Baud19200 = 19200
        }

        public class Configuration
        {
            internal readonly Serial Port;

            public Configuration(Serial Port, BaudRate Speed, bool FlowControl)
            {
                this.Port = Port;
            }
        }

        private readonly FileStream _Stream;

        // The line goes to the file named by SPOT_COM1 (SPOT_ and the port's name).
        public SerialPort(Configuration Config)
        {
            string name = Config.Port.ToString();
            string file = Environment.GetEnvironmentVariable("SPOT_" + name) ?? Path.Combine(Path.GetTempPath(), "spot-" + name);
            _Stream = new FileStream(file, FileMode.Append, FileAccess.Write);
        }

        public void Write(byte[] Buffer, int Offset, int Count)
        {
            _Stream.Write(Buffer, Offset, Count);
        }

        public void Dispose()
        {
            _Stream.Dispose();
        }
    }

    public class SPI
    {
        public enum SPI_module
        {
        }
    }

    public static class Utility
    {
        // The stand-in has no power to cut: it says so, and the next button goes on as the wake-up would.
        public static void HibernateSystem()
        {
            Console.Error.WriteLine("The board hibernates until the next button.");
        }
    }
}
