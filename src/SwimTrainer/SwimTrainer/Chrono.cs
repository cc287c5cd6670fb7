/*
 * Measures elapsed time in one-second ticks with start, pause, resume and stop, and reports each
 * change to listeners. Start, Pause, Stop and the timer callback all take the same _Sync lock,
 * update _Elapsed, _Reference and _PauseDelta, and raise IntervalElapsed while still holding that
 * lock, so handlers run inside it. _Reference marks the last start, resume or tick. Pause adds the
 * part of a second since then and stores it, so after a resume the timer first fires only once the
 * rest of that second has passed. Each event carries a ChronoEventArgs holding the elapsed time
 * and state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.SPOT;


namespace SwimTrainer
{
    public delegate void ChronoDelegate(object sender, ChronoEventArgs e);

    public enum ChronoState
    {
        Started,
        Running,
        Paused,
        Stopped
    }
    
    public class Chrono
    {
               
        /// <summary>
        /// Tick period, used both as the timer's due time and as its period.
        /// </summary>
        private readonly TimeSpan _Interval = new TimeSpan(0, 0, 1);
        private object _Sync = new object();
        #region Delegates and Events

        private ChronoDelegate _IntervalElapsed;
        public event ChronoDelegate IntervalElapsed
        {
            // Synchronized add and remove lock on the Chrono instance itself, not on _Sync.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _IntervalElapsed +=value ; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _IntervalElapsed -= value; }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Time between the last start or tick and the moment of pausing. It shortens the first
        /// timer interval after a resume and is subtracted in the next tick, which then clears it;
        /// Stop also clears it.
        /// </summary>
        private TimeSpan _PauseDelta;
        private ExtendedTimer _Timer;
        /// <summary>
        /// Moment of the last start, resume or tick; Pause and Stop measure the unfinished interval
        /// from here.
        /// </summary>
        private DateTime _Reference;
        /// <summary>
        /// Grows by whole intervals on ticks and by partial intervals on Pause and Stop, so while
        /// running it lags real time by up to one interval.
        /// </summary>
        private TimeSpan _Elapsed;
        private ChronoState _State;
        private TimeSpanFormatter _TimeSpanFormatter;
        #endregion

        #region Public methods and properties

        public Chrono()
        {
            // Created disarmed, with infinite due time and period; Start arms it through Change.
            _Timer = new ExtendedTimer(new TimerCallback(Timer_Elapsed), null, Timeout.Infinite, Timeout.Infinite);
            _Elapsed = TimeSpan.Zero;
            _State   = ChronoState.Stopped;
            _TimeSpanFormatter = new TimeSpanFormatter();
        }

        public void Start()
        {
            lock (_Sync)
            {
                Debug.Print("Chrono Start");
                // check redundant call
                if (_State == ChronoState.Started || _State == ChronoState.Running)
                    return;

                // Reset on every start or resume, so a later Pause counts only the time since this
                // point and not the pause itself.
                _Reference = DateTime.Now;

                // Example: paused 0.3 s after a tick, so _PauseDelta is 0.3 s; the timer is armed
                // to fire in 0.7 s and then every 1 s.
                if (_State == ChronoState.Paused)
                {
                    // restart the timer according to the residual pausedelta time
                    if (_Interval > _PauseDelta)
                        _Timer.Change(_Interval - _PauseDelta, _Interval);
                    else
                        _Timer.Change(_PauseDelta, _Interval);
                }
                else
                {
                    // Starting from Stopped discards the previous total.
                    _Elapsed = TimeSpan.Zero;
                    _Timer.Change(_Interval, _Interval);
                }

                // Stays Started until the first timer callback sets Running.
                _State   = ChronoState.Started;

                // Listeners get an event at once with the current total, before the first tick
                // arrives.
                OnIntervalElapsed();
            }
        }

        public void Pause()
        {
            lock (_Sync)
            {
                // The time is read before the timer is disarmed, so the cost of disarming is not
                // counted.
                DateTime d = DateTime.Now;
                // Disarmed even on a redundant call, so a paused or stopped Chrono never keeps
                // ticking.
                _Timer.Change(Timeout.Infinite, Timeout.Infinite);

                Debug.Print("Chrono Pause");

                // check redundant call
                if (_State == ChronoState.Paused || _State == ChronoState.Stopped)
                    return;

                // Example: a tick at 5 s and a pause 0.3 s later move _Elapsed from 5 s to 5.3 s
                // and set _PauseDelta to 0.3 s.
                _PauseDelta = d - _Reference;  // store delta for restart
                _Elapsed += _PauseDelta;
                _State = ChronoState.Paused;

                OnIntervalElapsed();
            }
        }

        public void Stop()
        {
            lock (_Sync)
            {
                DateTime d = DateTime.Now;
                _Timer.Change(Timeout.Infinite, Timeout.Infinite);

                Debug.Print("Chrono Stop");

                // A second Stop changes nothing and raises no event.
                if (_State == ChronoState.Stopped)
                    return;

                // If paused the elapsed time has already been updated
                if (_State != ChronoState.Paused)
                    _Elapsed += d - _Reference;
                
                // Cleared so that a pause from before the stop does not shorten the first tick of
                // a later run.
                _PauseDelta = TimeSpan.Zero;
                _State   = ChronoState.Stopped;

                OnIntervalElapsed();
            }
        }

        public ChronoState State
        {
            get { return _State; }
        }

        public TimeSpan Elapsed
        {
            get { return _Elapsed; }
        }
        #endregion

        #region Timer event handling
        /// <summary>
        /// Runs on the timer's thread; the lock stops it from interleaving with Start, Pause or
        /// Stop.
        /// </summary>
        private void Timer_Elapsed(Object state)
        {
            lock (_Sync)
            {
                // the first tick after a resume ends the second that Pause already counted in part
                _Elapsed += _Interval - _PauseDelta;
                // While running without pauses the delta is zero, so each tick adds exactly one
                // interval.
                _PauseDelta = TimeSpan.Zero;
                _Reference = DateTime.Now;
                _State = ChronoState.Running;
                OnIntervalElapsed();
                Debug.Print("Thread = " + Dispatcher.CurrentDispatcher.CheckAccess().ToString());
            }
        }
        #endregion

        #region Events and event handling
        /// <summary>
        /// Every caller here holds _Sync, so the elapsed time and state sent out belong to the same
        /// change.
        /// </summary>
        protected virtual void OnIntervalElapsed()
        {
            Debug.Print("OnIntervalElapsed");
            // With no subscribers no event arguments are built.
            if (_IntervalElapsed != null)
            {
                // a new one each time: the listener may read it later, on another thread
                ChronoEventArgs eventArgs = new ChronoEventArgs();
                eventArgs.Elapsed = _Elapsed;
                eventArgs.State = _State;
                
                _IntervalElapsed(this, eventArgs);

                Debug.Print(Dispatcher.CurrentDispatcher.CheckAccess().ToString());
             }
        }
        #endregion

        #region Public API
        /// <summary>
        /// Formats the stored total, which changes only at ticks, pauses and stops.
        /// </summary>
        public string GetFormattedTime(bool IncludeMilliseconds)
        {
            return _TimeSpanFormatter.GetFormattedTime(_Elapsed, IncludeMilliseconds);
        }
        #endregion
    }

    public class ChronoEventArgs: Microsoft.SPOT.EventArgs
    {
        private TimeSpan _Elapsed;
        private ChronoState _State;

        public TimeSpan Elapsed
        {
            get { return _Elapsed; }
            set { _Elapsed = value; }
        }

        public ChronoState State
        {
            get { return _State; }
            set { _State = value; }
        }
    }
}
