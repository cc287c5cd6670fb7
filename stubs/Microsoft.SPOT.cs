// Stands in for the board's .NET Micro Framework (Microsoft.SPOT): the runtime's core types that SwimTrainer calls.
// Flash is a folder named by SPOT_FLASH, Debug.Print goes to standard error.
using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Microsoft.SPOT.Hardware;
using Microsoft.SPOT.Presentation;

namespace Microsoft.SPOT
{
    public class EventArgs
    {
    }

    public delegate void EventHandler(object sender, EventArgs e);

    public class RoutedEvent
    {
    }

    public static class Debug
    {
        public static void Print(string Text)
        {
            Console.Error.WriteLine(Text);
        }
    }

    public static class Math
    {
        private static System.Random _Random = new System.Random();

        public static void Randomize()
        {
            _Random = new System.Random();
        }

        public static int Random(int Max)
        {
            return _Random.Next(Max);
        }
    }

    public class ConstraintException : Exception
    {
    }

    // On the board a thread that runs past the timeout gets a ConstraintException, until Install(Timeout.Infinite, ...) lifts it;
    // the stand-in throws it when the dispatcher's thread goes on to its next work after the timeout.
    public static class ExecutionConstraint
    {
        [ThreadStatic]
        private static DateTime? _Deadline;

        public static void Install(int Timeout, int Priority)
        {
            _Deadline = Timeout == System.Threading.Timeout.Infinite ? (DateTime?)null : DateTime.UtcNow.AddMilliseconds(Timeout);
        }

        internal static void Check()
        {
            if (_Deadline.HasValue && DateTime.UtcNow > _Deadline.Value)
            {
                _Deadline = null;
                throw new ConstraintException();
            }
        }
    }

    public static class Reflection
    {
        /// <summary>
        /// Unlike the board's Reflection.Serialize, which uses the Type argument, this stub ignores
        /// it: BinaryFormatter records the value's own runtime type, so the bytes are in that
        /// formatter's format, not the board's.
        /// </summary>
        public static byte[] Serialize(object Value, Type Type)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, Value);
            return stream.ToArray();
        }
    }

    public static class ResourceUtility
    {
        public static object GetObject(ResourceManager Manager, Enum Id)
        {
            return Manager.GetObject(Id.ToString());
        }
    }

    // The LCD's images and fonts: the stand-in draws neither, so it keeps nothing of the resource's bytes.
    public class Bitmap
    {
        public Bitmap(Stream Data)
        {
        }
    }

    public class Font
    {
        public Font(Stream Data)
        {
        }
    }

    public class ExtendedTimer
    {
        private readonly Timer _Timer;

        public ExtendedTimer(TimerCallback Callback, object State, int DueTime, int Period)
        {
            _Timer = new Timer(Callback, State, DueTime, Period);
        }

        public void Change(int DueTime, int Period)
        {
            _Timer.Change(DueTime, Period);
        }

        public void Change(TimeSpan DueTime, TimeSpan Period)
        {
            _Timer.Change(DueTime, Period);
        }
    }

    // Flash: the target is written to a file of the folder SPOT_FLASH names each time it is set, and read back on recovery.
    public class ExtendedWeakReference
    {
        public const uint c_SurvivePowerdown = 2;

        public enum PriorityLevel
        {
            Important
        }

        private readonly string _File;
        private object _Target;

        public int Priority;

        private ExtendedWeakReference(string File)
        {
            _File = File;
        }

        public static ExtendedWeakReference RecoverOrCreate(Type Selector, uint Id, uint Flags)
        {
            string folder = Environment.GetEnvironmentVariable("SPOT_FLASH") ?? Path.Combine(Path.GetTempPath(), "spot-flash");
            Directory.CreateDirectory(folder);
            ExtendedWeakReference reference = new ExtendedWeakReference(Path.Combine(folder, Selector.FullName + "." + Id));
            if (File.Exists(reference._File))
            {
                using (FileStream stream = File.OpenRead(reference._File))
                {
                    reference._Target = new BinaryFormatter().Deserialize(stream);
                }
            }
            return reference;
        }

        public object Target
        {
            get { return _Target; }
            set
            {
                _Target = value;
                File.WriteAllBytes(_File, Reflection.Serialize(value, value.GetType()));
            }
        }
    }

    public class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher _Current;

        private readonly Thread _Thread = Thread.CurrentThread;
        private readonly Queue _Work = new Queue();
        private readonly Queue _Pins = new Queue();
        private bool _InputEnded;

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                if (_Current == null)
                    _Current = new Dispatcher();
                return _Current;
            }
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == _Thread;
        }

        public void BeginInvoke(Delegate Method, params object[] Args)
        {
            lock (_Work)
            {
                _Work.Enqueue(new object[] { Method, Args });
                Monitor.Pulse(_Work);
            }
        }

        // Runs the posted work and, whenever there is none, the next pin typed on standard input,
        // printing the window after each change, until the input ends.
        internal void Run(Window Window)
        {
            Thread reader = new Thread(ReadPins);
            reader.IsBackground = true;
            reader.Start();
            Window.PrintIfChanged();
            while (true)
            {
                object[] work = null;
                string pin = null;
                lock (_Work)
                {
                    while (_Work.Count == 0 && _Pins.Count == 0 && !_InputEnded)
                        Monitor.Wait(_Work);
                    if (_Work.Count > 0)
                        work = (object[])_Work.Dequeue();
                    else if (_Pins.Count > 0)
                        pin = (string)_Pins.Dequeue();
                    else
                        return;
                }
                ExecutionConstraint.Check();
                if (work != null)
                    ((Delegate)work[0]).DynamicInvoke((object[])work[1]);
                else
                    InterruptPort.Press(pin);
                Window.PrintIfChanged();
            }
        }

        private void ReadPins()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lock (_Work)
                {
                    _Pins.Enqueue(line.Trim());
                    Monitor.Pulse(_Work);
                }
            }
            lock (_Work)
            {
                _InputEnded = true;
                Monitor.Pulse(_Work);
            }
        }
    }

    public class Application
    {
        private static Application _Current;
        private readonly Dispatcher _Dispatcher;

        public event EventHandler Startup;

        public Application()
        {
            _Current = this;
            _Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public static Application Current
        {
            get { return _Current; }
        }

        public Dispatcher Dispatcher
        {
            get { return _Dispatcher; }
        }

        // Returns when the input ends: the board is switched off.
        public void Run(Window Window)
        {
            if (Startup != null)
                Startup(this, new EventArgs());
            _Dispatcher.Run(Window);
        }
    }
}
