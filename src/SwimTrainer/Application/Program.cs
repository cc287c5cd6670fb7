/*
 * Runs a swim lap timer on a device screen: one window holds a history list of recorded timings, a
 * four-entry statistics list (Last, Average, Lower, Higher) and a clock text. GPIO pin interrupts
 * start, pause and stop a Chrono. Its interval events are passed to the dispatcher thread, which
 * updates the clock and, when the chrono reports Stopped, records a SwimTiming. Timings live in a
 * SwimTimingCollection that is also the target of a power-down-surviving weak reference, and
 * CreateWindow reloads them at start. The constructor must run before CreateWindow, and
 * CreateWindow before Run, because the interrupt and button handlers use the chrono and list boxes
 * created there.
 */
using System;
using Microsoft.SPOT;
using Microsoft.SPOT.Input;
using Microsoft.SPOT.Presentation;
using Microsoft.SPOT.Presentation.Controls;
using Microsoft.SPOT.Presentation.Media;
using Microsoft.SPOT.Hardware;
using Math = Microsoft.SPOT.Math;

namespace SwimTrainer
{
    public class Program : Application
    {
        /// <summary>
        /// Full-screen window built by CreateWindow; it receives all button-up events.
        /// </summary>
        private Window _MainWindow;
        private GPIOButtonInputProvider _InputProvider;
        /// <summary>
        /// Shared display for the running chrono time and the statistic chosen in the statistics
        /// list.
        /// </summary>
        private Text _ClockText;
        private Chrono _Chrono;
        /// <summary>
        /// Current timings; replaced by a new empty collection when Enter is pressed, so the
        /// persistent reference target is reassigned at the same time.
        /// </summary>
        private SwimTimingCollection _SwimTimings;

        // All interaction with the graphical elements, namely ListBoxes must be done in the dispatcher thread.
        // This means some events object data should be bound to a delegate and passed to the dispatcher.
        private ChronoDelegate _ChronoDel;
        /// <summary>
        /// Formats the statistics TimeSpans for the clock text.
        /// </summary>
        private TimeSpanFormatter _TimeSpanFormatter;

        
        private ListBox _CurrentListBox;
        /// <summary>
        /// Newest timing sits at index 0, so the list reads from newest to oldest.
        /// </summary>
        private ListBox _HistoryListBox;
        /// <summary>
        /// Holds exactly four fixed items whose indexes are mapped to statistics in
        /// ListBox_SelectionChanged.
        /// </summary>
        private ListBox _StatisticsListBox;

        private static readonly Color _UnselectedItemColor = ColorUtility.ColorFromRGB(255, 168, 168);
        private static readonly Color _UnselectedItemColorStart = ColorUtility.ColorFromRGB(255, 128, 128);
        private static readonly Color _UnselectedItemColorEnd = ColorUtility.ColorFromRGB(40, 0, 0);
        /// <summary>
        /// Vertical gradient from the top of the screen (y 0) to its bottom edge; used as the
        /// background of the window, borders, scroll viewers and unselected items.
        /// </summary>
        private static readonly Brush _UnselectedItemBrush = new LinearGradientBrush(_UnselectedItemColorStart, _UnselectedItemColorEnd, 0, 0, 0, SystemMetrics.ScreenHeight);

        private static readonly Color _SelectedItemColor = ColorUtility.ColorFromRGB(255, 255, 0);
        private static readonly Color _SelectedItemColorStart = ColorUtility.ColorFromRGB(128, 64, 64);
        private static readonly Color _SelectedItemColorEnd = ColorUtility.ColorFromRGB(20, 0, 0);
        /// <summary>
        /// Brush given to the highlighted item in either list by ListBox_SelectionChanged.
        /// </summary>
        private static readonly Brush _SelectedItemBrush = new LinearGradientBrush(_SelectedItemColorStart, _SelectedItemColorEnd, 0, SystemMetrics.ScreenHeight / 2, 0, SystemMetrics.ScreenHeight/2);




        /// <summary>
        /// Static handle to the persisted timings; it is recovered or created in the constructor,
        /// and every change to _SwimTimings is followed by reassigning Target so the stored object
        /// follows the live collection.
        /// </summary>
        private static ExtendedWeakReference _CriticalData;

        /// <summary>
        /// Builds the window before Run, so all controls and the chrono exist before the dispatcher
        /// starts handling events.
        /// </summary>
        public static void Main()
        {
            
            Debug.Print("Main");


            Program program = new Program();

            Window window = program.CreateWindow();

            // Registered before Run, so the handler is attached by the time Run starts the
            // application.
            Application.Current.Startup += new EventHandler(Current_Startup);


            program.Run(window);
        }

        private static void Current_Startup(object sender, EventArgs e)
        {
            Debug.Print("Startup");
        }

        /// <summary>
        /// Adds ten sample timings. Each block resets the lap to 1:20 and adds a few random seconds
        /// and milliseconds, while the start time keeps accumulating. For example, from 18:30:00
        /// the first start becomes 18:31:20 plus a random number of seconds.
        /// </summary>
        private void InsertFakeData()
        {
            Math.Randomize();
            DateTime d = new DateTime(0, 0, 0, 18, 30, 0);
            TimeSpan t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));


            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));

            t = new TimeSpan(0, 0, 1, 20, 0);
            d = d.Add(t);
            d = d.AddSeconds(Math.Random(20));
            t = t.Add(new TimeSpan(0, 0, 0, Math.Random(5), Math.Random(99)));
            AddNewTime(new SwimTiming(d, t));
        }



        /// <summary>
        /// Pin interrupts are wired here, but _Chrono is only created in CreateWindow, so
        /// CreateWindow must run before any interrupt is handled.
        /// </summary>
        public Program()
        {
            _InputProvider = new GPIOButtonInputProvider(null);
            _InputProvider.PlayPausePort.OnInterrupt += new GPIOInterruptEventHandler(PlayPause_OnInterrupt);
            _InputProvider.StopPort.OnInterrupt += new GPIOInterruptEventHandler(Stop_OnInterrupt);
            _ChronoDel = Chrono_IntervalElapsed_Dispatched;
            _TimeSpanFormatter = new TimeSpanFormatter();
            // Looks up the persisted object by the collection type with id 0, or creates an empty
            // entry. The stored timings are not read here; CreateWindow merges them into the new
            // collection.
            _CriticalData = ExtendedWeakReference.RecoverOrCreate(typeof(SwimTimingCollection), 0, ExtendedWeakReference.c_SurvivePowerdown);
            _CriticalData.Priority = (int)ExtendedWeakReference.PriorityLevel.Important;
            _SwimTimings = new SwimTimingCollection();


            


        }


        /// <summary>
        /// Lays out the history list on top and, below it, a header row with the statistics list
        /// and the clock. It then reloads persisted timings, selects the first statistic, routes
        /// button events to the window and starts listening to the chrono.
        /// </summary>
        public Window CreateWindow()
        {

            _MainWindow = new Window();
            _MainWindow.Height = SystemMetrics.ScreenHeight;
            _MainWindow.Width = SystemMetrics.ScreenWidth;
            _MainWindow.Background = _UnselectedItemBrush;


            var rootPanel = new StackPanel(Orientation.Vertical);
            _MainWindow.Child = rootPanel;



            // Our top list box, starting from index 0 (top), lists all the times

            _HistoryListBox = new ListBox();

            // height rounded to multiple of its scroll number.
            _HistoryListBox.Height = SystemMetrics.ScreenHeight * 2 / 3 / 15 * 15 + 1;
            // Height above is a multiple of 15 plus 1; with a 240-pixel screen it is 240*2/3 =
            // 160, then 160/15*15 = 150, then 151.
            _HistoryListBox.Width = SystemMetrics.ScreenWidth;
            _HistoryListBox.HorizontalAlignment = HorizontalAlignment.Center;
            _HistoryListBox.Background = _UnselectedItemBrush;
            _HistoryListBox.ScrollingStyle = ScrollingStyle.LineByLine;
            _HistoryListBox.SelectionChanged += new SelectionChangedEventHandler(ListBox_SelectionChanged);
            rootPanel.Children.Add(_HistoryListBox);

            Microsoft.SPOT.Presentation.Controls.Border headerborder = new Border();
            headerborder.SetBorderThickness(0, 1, 0, 0);
            headerborder.Background = _UnselectedItemBrush;
            rootPanel.Children.Add(headerborder);

            // our header panel, showing statistics and a clock
            var headerpanel = new StackPanel(Orientation.Horizontal);
            // Header takes the rest of the screen; with the 151-pixel history list on a 240-pixel
            // screen this is 89.
            headerpanel.Height = SystemMetrics.ScreenHeight - _HistoryListBox.Height;

            headerborder.Child = headerpanel;
            Border statisticsBorder = new Border();
            statisticsBorder.SetBorderThickness(1);
            statisticsBorder.Background = _UnselectedItemBrush;
            headerpanel.Children.Add(statisticsBorder);

            // statistics listbox
            _StatisticsListBox = new ListBox();
            _StatisticsListBox.Width = SystemMetrics.ScreenWidth / 4;
            _StatisticsListBox.Height = SystemMetrics.ScreenHeight - _HistoryListBox.Height;
            _StatisticsListBox.VerticalAlignment = VerticalAlignment.Stretch;
            _StatisticsListBox.Background = _UnselectedItemBrush;
            _StatisticsListBox.ScrollingStyle = ScrollingStyle.LineByLine;
            _StatisticsListBox.SelectionChanged += new SelectionChangedEventHandler(ListBox_SelectionChanged);
            // Four items share the header height, and each loses 4 pixels to its 2-pixel top and
            // bottom margins; with 89 pixels this gives 89/4 - 4 = 18.
            int itemHeight = (_StatisticsListBox.Height / 4 - 4);
            _StatisticsListBox.Items.Add(CreateLowerItem(_UnselectedItemBrush, "Last", _StatisticsListBox.Width, itemHeight, HorizontalAlignment.Left));
            _StatisticsListBox.Items.Add(CreateLowerItem(_UnselectedItemBrush, "Average", _StatisticsListBox.Width, itemHeight, HorizontalAlignment.Left));
            _StatisticsListBox.Items.Add(CreateLowerItem(_UnselectedItemBrush, "Lower", _StatisticsListBox.Width, itemHeight, HorizontalAlignment.Left));
            _StatisticsListBox.Items.Add(CreateLowerItem(_UnselectedItemBrush, "Higher", _StatisticsListBox.Width, itemHeight, HorizontalAlignment.Left));
            // The scroll viewer is reached two parents above an item, so at least one item must
            // already be in the list; the four items added above satisfy this.
            ScrollViewer scrollViewer = _StatisticsListBox.Items[0].Parent.Parent as ScrollViewer;
            scrollViewer.Background = _UnselectedItemBrush;

            statisticsBorder.Child = _StatisticsListBox;
            Border clockBorder = new Border();
            clockBorder.SetBorderThickness(0, 1, 2, 0);
            clockBorder.Background = _UnselectedItemBrush;

            // the remaining width on the right is our clock
            clockBorder.Width = SystemMetrics.ScreenWidth - GetListboxWidth(_StatisticsListBox);
            // GetListboxWidth measures the statistics list without limits, and the clock border
            // gets whatever screen width that list does not use.
            headerpanel.Children.Add(clockBorder);
            _ClockText = CreateText("", HorizontalAlignment.Center, VerticalAlignment.Center);
            clockBorder.Child = _ClockText;


            // Each persisted timing is copied and passed through AddNewTime, which rebuilds its
            // history row and reassigns the persistent target.
            SwimTimingCollection sc = _CriticalData.Target as SwimTimingCollection;
            if (sc != null)
            {
                foreach (SwimTiming s in sc)
                {
                    AddNewTime(new SwimTiming(s));
                }
            }
            // Repeated here so the target points at the live collection even when nothing was
            // recovered.
            _CriticalData.Target = _SwimTimings;

            // once resolution is determined, select the first item:
            _StatisticsListBox.SelectedIndex = 0;
            _CurrentListBox = _StatisticsListBox;


            _MainWindow.Visibility = Microsoft.SPOT.Presentation.Visibility.Visible;

            // subscribe the window to button events, not the buttons!
            _MainWindow.AddHandler(Buttons.ButtonUpEvent, new ButtonEventHandler(OnButtonUp), false);
            // Without focus on the window, the ButtonUp handler added above would receive no
            // events.
            Buttons.Focus(_MainWindow);

            _Chrono = new Chrono();
            // This handler runs outside the dispatcher thread, so it only forwards its arguments
            // to Chrono_IntervalElapsed_Dispatched.
            _Chrono.IntervalElapsed += Chrono_IntervalElapsed;


            return _MainWindow;
        }

        /// <summary>
        /// Moves the highlight from the previous item to the new one in whichever list raised the
        /// event. For the statistics list, the index follows the order the items were added: 0
        /// Last, 1 Average, 2 Lower (GetMin), 3 Higher (GetMax). The matching value is shown in the
        /// clock text.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            ListBox lb = sender as ListBox;
            if (args.PreviousSelectedIndex != -1) lb.Items[args.PreviousSelectedIndex].Background = _UnselectedItemBrush;
            lb.Items[args.SelectedIndex].Background = _SelectedItemBrush;
            lb.Invalidate();
            if (lb.Equals(_StatisticsListBox) && args.SelectedIndex >= 0)
            {
                switch (args.SelectedIndex)
                {
                    case 0:
                        SwimTiming s = _SwimTimings.GetLast();
                        // GetLast can give null, which clears the clock text instead of showing a
                        // timing.
                        if (s != null)
                            _ClockText.TextContent = s.ToString(true);
                        else
                            _ClockText.TextContent = string.Empty;
                        break;
                    case 1:
                        _ClockText.TextContent = _TimeSpanFormatter.GetFormattedTime(_SwimTimings.GetAverage(), true);
                        break;
                    case 2:
                        _ClockText.TextContent = _TimeSpanFormatter.GetFormattedTime(_SwimTimings.GetMin(), true);
                        break;
                    case 3:
                        _ClockText.TextContent = _TimeSpanFormatter.GetFormattedTime(_SwimTimings.GetMax(), true);
                        break;
                }
            }
        }

        /// <summary>
        /// HAlign applies only to the text; the item itself is always left-aligned. A width or
        /// height of zero or less keeps the item's own size.
        /// </summary>
        private ListBoxItem CreateLowerItem(Brush Background, string Content, int Width, int Height, HorizontalAlignment HAlign)
        {
            var item = new ListBoxItem();
            item.Background = Background;
            item.HorizontalAlignment = Microsoft.SPOT.Presentation.HorizontalAlignment.Left;
            item.SetMargin(5, 2, 5, 2);
            item.Child = CreateText(Content, HAlign, VerticalAlignment.Bottom);
            if (Width > 0) item.Width = Width;
            if (Height > 0) item.Height = Height;
            return item;
        }

        /// <summary>
        /// Builds one history row: the lap number right-aligned in a 30-pixel column, the clock
        /// bitmap, then the timing text, whose width is the screen width minus that column.
        /// </summary>
        private ListBoxItem CreateUpperItem(Brush Background, string NumberContent, string TimingContent, int Width, int Height, HorizontalAlignment HAlign)
        {
            var item = new ListBoxItem();
            item.Background = Background;
            item.HorizontalAlignment = Microsoft.SPOT.Presentation.HorizontalAlignment.Left;
            item.SetMargin(10, 2, 10, 2);
            StackPanel panel = new StackPanel(Orientation.Horizontal);
            Text numberText = CreateText(NumberContent, HorizontalAlignment.Right, VerticalAlignment.Bottom);
            Border b = new Border();
            b.Background = Background;
            b.SetBorderThickness(0);
            b.HorizontalAlignment = HorizontalAlignment.Right;
            b.Width = 30;
            b.Child = numberText;
            panel.Children.Add(b);
            Microsoft.SPOT.Presentation.Controls.Image i = new Microsoft.SPOT.Presentation.Controls.Image(Resources.GetBitmap(Resources.BitmapResources.clock));
            panel.Children.Add(i);
            Text timingText = CreateText(TimingContent, HAlign, VerticalAlignment.Bottom);
            timingText.Width = SystemMetrics.ScreenWidth - b.Width;
            panel.Children.Add(timingText);
            item.Child = panel;
            if (Width > 0) item.Width = Width;
            if (Height > 0) item.Height = Height;
            return item;
        }

        /// <summary>
        /// Every text in the window uses the NinaB font in white with 6-pixel side margins.
        /// </summary>
        private Text CreateText(string Content, HorizontalAlignment HAlign, VerticalAlignment VAlign)
        {
            Text text = new Text();
            text.Font = Resources.GetFont(Resources.FontResources.NinaB);
            text.TextContent = Content;
            text.HorizontalAlignment = HAlign;
            text.VerticalAlignment = VAlign;
            text.ForeColor = Colors.White;
            text.SetMargin(6, 0, 6, 0);

            return text;
        }

        /// <summary>
        /// Measuring with Int32.MaxValue in both directions asks for the list's unconstrained size,
        /// and the desired width is then read back.
        /// </summary>
        private int GetListboxWidth(ListBox lb)
        {
            lb.Measure(Int32.MaxValue, Int32.MaxValue);
            int width;
            int height;
            lb.GetDesiredSize(out width, out height);
            return width;
        }

        private int GetListboxHeight(ListBox lb)
        {
            lb.Measure(Int32.MaxValue, Int32.MaxValue);
            int width;
            int height;
            lb.GetDesiredSize(out width, out height);
            return height;
        }


        /// <summary>
        /// Stores the timing, updates the persistent target, and inserts a row at the top of the
        /// history list. The scroll viewer's line height is set to the last row's height plus its 4
        /// pixels of vertical margin, so that one LineUp or LineDown moves by about one row.
        /// </summary>
        private void AddNewTime(SwimTiming st)
        {
            _SwimTimings.Add(st);
            _CriticalData.Target = _SwimTimings;
            var swimtiminglistBoxItem = CreateUpperItem(_UnselectedItemBrush, st.Number.ToString(), st.ToString(), _HistoryListBox.Width, 0, HorizontalAlignment.Left);
            _HistoryListBox.Items.Insert(0, swimtiminglistBoxItem);
            ScrollViewer scrollViewer = _HistoryListBox.Items[0].Parent.Parent as ScrollViewer;
            scrollViewer.Background = _UnselectedItemBrush;
            // Reads the last item, which on the first call is the row just inserted.
            scrollViewer.LineHeight = _HistoryListBox.Items[_HistoryListBox.Items.Count - 1].ActualHeight + 4;
            scrollViewer.ScrollingStyle = ScrollingStyle.LineByLine;
        }



        /// <summary>
        /// Called from the chrono's side; Dispatcher.BeginInvoke queues the call without waiting,
        /// so the controls are only touched on the dispatcher thread.
        /// </summary>
        private void Chrono_IntervalElapsed(object sender, ChronoEventArgs e)
        {
            // a new one with every invocation: the dispatcher reads it later.
            object[] delArgs = new object[2];
            delArgs[0] = sender;
            delArgs[1] = e;
            Dispatcher.BeginInvoke(_ChronoDel, delArgs);
        }

        private void Chrono_IntervalElapsed_Dispatched(object sender, ChronoEventArgs e)
        {
            // The flag passed to GetFormattedTime is true only while the chrono is paused or
            // stopped.
            _ClockText.TextContent = _Chrono.GetFormattedTime((e.State == ChronoState.Paused || e.State == ChronoState.Stopped));
            _ClockText.UpdateLayout();
            if (e.State == ChronoState.Stopped)
            {
                // A Stopped report records a new timing with the current time and the elapsed
                // span, which also refreshes the history list and the persisted data.
                AddNewTime(new SwimTiming(DateTime.Now, e.Elapsed));
            }
        }


        /// <summary>
        /// Each button is checked in its own if statement. Up and down move the statistics
        /// selection and stop at indexes 0 and Count-1. Left and right scroll the history one line
        /// and do nothing when the list is empty, because the scroll viewer is reached through item
        /// 0.
        /// </summary>
        private void OnButtonUp(object sender, ButtonEventArgs e)
        {

            Debug.Print(e.Button.ToString());
            if (e.Button == Microsoft.SPOT.Input.Button.Joy5Down)
            {
                if (_StatisticsListBox.SelectedIndex == _StatisticsListBox.Items.Count - 1) return;
                _StatisticsListBox.SelectedIndex += 1;
            }
            if (e.Button == Microsoft.SPOT.Input.Button.Joy5Up)
            {
                if (_StatisticsListBox.SelectedIndex == 0) return;
                _StatisticsListBox.SelectedIndex -= 1;
            }

            if (e.Button == Microsoft.SPOT.Input.Button.Joy5Right)
            {
                if (_HistoryListBox.Items.Count == 0) return;
                ScrollViewer scrollViewer = _HistoryListBox.Items[0].Parent.Parent as ScrollViewer;
                scrollViewer.LineDown();
                scrollViewer.Invalidate();
            }
            if (e.Button == Microsoft.SPOT.Input.Button.Joy5Left)
            {
                if (_HistoryListBox.Items.Count == 0) return;
                ScrollViewer scrollViewer = _HistoryListBox.Items[0].Parent.Parent as ScrollViewer;
                scrollViewer.LineUp();
                scrollViewer.Invalidate();
            }

            if (e.Button == Microsoft.SPOT.Input.Button.Shift)
            {
                // Puts the device into hibernation directly from the button handler.
                Utility.HibernateSystem();
            }

            if (e.Button == Microsoft.SPOT.Input.Button.KeypadClear)
            {
                try
                {
                    // Upload errors are shown in the clock text rather than propagated. A
                    // ConstraintException comes from the execution limit Upload sets; any other
                    // exception is caught by the second handler.
                    Upload();
                }
                catch (ConstraintException ce)
                {
                    _ClockText.TextContent = "ConstraintException " + ce.ToString();
                }
                catch (Exception ex)
                {
                    _ClockText.TextContent = "Exception " + ex.ToString();
                }
            }
            if (e.Button == Microsoft.SPOT.Input.Button.Enter)
            {
                // The list is cleared here as well as the collection; selecting index 0 again
                // points the statistics display back at Last.
                _SwimTimings = new SwimTimingCollection();
                _CriticalData.Target = _SwimTimings;
                _HistoryListBox.Items.Clear();
                _StatisticsListBox.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Serializes the whole collection with Reflection.Serialize and writes it to COM1 at 19200
        /// baud. The finally block installs an infinite limit, so the 2000 ms execution constraint
        /// is lifted whether the write succeeds or throws.
        /// </summary>
        private void Upload()
        {

            ExecutionConstraint.Install(2000, 1);
            try
            {
                SerialPort.Configuration conf = new SerialPort.Configuration(SerialPort.Serial.COM1, SerialPort.BaudRate.Baud19200, false);
                SerialPort sp = new SerialPort(conf);
                byte[] buffer = Reflection.Serialize(_SwimTimings, typeof(SwimTimingCollection));
                sp.Write(buffer, 0, buffer.Length);
                sp.Dispose();
            }
            finally
            {
                ExecutionConstraint.Install(System.Threading.Timeout.Infinite, 1);
            }
        }

        /// <summary>
        /// Only the true pin state acts; false returns at once. A chrono that is Started or Running
        /// is paused, and a chrono in any other state is started.
        /// </summary>
        private void PlayPause_OnInterrupt(Cpu.Pin port, bool state, TimeSpan time)
        {
            if (!state) return;
            // otherwise start or pause the timer
            if (_Chrono.State == ChronoState.Running || _Chrono.State == ChronoState.Started)
            {
                _Chrono.Pause();
            }
            else
                _Chrono.Start();
        }
        /// <summary>
        /// Calls Stop on every interrupt, whatever the pin state. When the chrono reports the
        /// Stopped state through IntervalElapsed, the dispatched handler records the timing.
        /// </summary>
        private void Stop_OnInterrupt(Cpu.Pin port, bool state, TimeSpan time)
        {
            _Chrono.Stop();
        }

    }
}
