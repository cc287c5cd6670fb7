/*
 * Holds SwimTiming entries, numbering each one as it is added and linking it back to the list.
 * Average, minimum and maximum elapsed times are computed over all entries. Entries use the link
 * to reach the shared TimeSpanFormatter and, through Previous, the entry before them. The
 * formatter is not serialized.
 */
using System;
using System.Collections;

namespace SwimTrainer
{
    [Serializable]
    public  class SwimTimingCollection :ArrayList
    {
        [NonSerialized]
        private TimeSpanFormatter _TimeSpanFormatter;
        public SwimTimingCollection()
        {
            _TimeSpanFormatter = new TimeSpanFormatter();
        }

        internal TimeSpanFormatter Formatter
        {
            get { return _TimeSpanFormatter; }
        }

        /// <summary>
        /// Numbers run 1, 2, 3 in order of Add; removing entries does not lower the counter.
        /// </summary>
        private int Counter = 0;

        /// <summary>
        /// Each entry gets its number and its list link before it is stored.
        /// </summary>
        public override int Add(object value)
        {
            SwimTiming s = value as SwimTiming;
            s.Number = ++Counter;
            s.List = this;
            return base.Add(value);
        }

        internal SwimTiming GetLast()
        {
            if (Count == 0)
                return null;
            else
                return this[Count - 1] as SwimTiming;

        }

        /// <summary>
        /// Example: 60 s and 70 s sum in ticks and divide by 2 to give 65 s. A zero sum, as in an
        /// empty list, returns zero before any division by Count.
        /// </summary>
        internal TimeSpan GetAverage()
        {
            long sum = 0;
            SwimTiming s ;
            foreach (object o in this)
            {
                s = o as SwimTiming;
                sum += s.Elapsed.Ticks;

            }
            if (sum == 0)
                return TimeSpan.Zero;
            else
                return new TimeSpan(sum / Count);

        }

        internal TimeSpan GetMin()
        {
            // long.MaxValue marks that nothing has been seen yet; it remains only for an empty
            // list, which then gives zero.
            long min = long.MaxValue;
            SwimTiming s;
            foreach (object o in this)
            {
                s = o as SwimTiming;
                min = s.Elapsed.Ticks < min ? s.Elapsed.Ticks : min;

            }
            if (min == long.MaxValue)
                return TimeSpan.Zero;
            else
                return new TimeSpan(min);

        }

        internal TimeSpan GetMax()
        {
            // Starts at zero, which is also the result for an empty list.
            long max = 0 ;
            SwimTiming s;
            foreach (object o in this)
            {
                s = o as SwimTiming;
                max = (s.Elapsed.Ticks > max) ? s.Elapsed.Ticks : max;

            }

            return new  TimeSpan(max);

        }

        /// <summary>
        /// Matches by Equals, which SwimTiming does not override, so the match is by reference. It
        /// returns null for the first entry or for an entry not in the list.
        /// </summary>
        internal SwimTiming Previous(SwimTiming swim)
        {
            SwimTiming s1 = null;
            SwimTiming s2 ;
            foreach (object o in this)
            {
                s2 = o as SwimTiming;
                if (s2.Equals(swim))
                    return s1;
                s1 = s2;
            }
            return null;
        }

    }
}
