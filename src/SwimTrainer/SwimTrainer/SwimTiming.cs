/*
 * Represents one recorded swim: its start time and elapsed time, ordered by start time and printed
 * with help from the collection that holds it. Adding it to a SwimTimingCollection sets its Number
 * and its link back to that collection. ToString and GetDifferenceFromPrevious rely on that link
 * for the shared formatter and the preceding entry, so an entry must be in a collection before it
 * is printed. The link is not serialized.
 */
using System;

namespace SwimTrainer
{
    [Serializable]
    public  class SwimTiming: IComparable
    {
        private int _Number;
        private DateTime _TimeStart;
        private TimeSpan _Elapsed;
        [NonSerialized]
        private SwimTimingCollection _List; // link to the collection these are contained in;

        public SwimTiming(DateTime TimeStart, TimeSpan Elapsed)
        {
            _TimeStart = TimeStart;
            _Elapsed = Elapsed;
        }

        /// <summary>
        /// Copies the number, start and elapsed time but not the collection link.
        /// </summary>
        public SwimTiming(SwimTiming st)
        {
            _Number = st.Number;
            _TimeStart = st.TimeStart;
            _Elapsed = st.Elapsed;
        }

        public int Number
        {
            get { return  _Number; }
            set { _Number = value; }
        }

        public DateTime TimeStart
        {
            get { return _TimeStart; }
        }

        public TimeSpan Elapsed
        {
            get { return _Elapsed; }
        }

        internal SwimTimingCollection List
        {
            get { return  _List; }
            set { _List = value; }
        }

        /// <summary>
        /// Ordering uses start time only; an argument that is not a SwimTiming, null included,
        /// throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            SwimTiming s = obj as SwimTiming;
            if (s == null)
                throw new ArgumentException();
            
            return DateTime.Compare(this.TimeStart, s.TimeStart);
        }

        public override string ToString()
        {

            // Gives start clock time, formatted elapsed time and the difference from the previous
            // entry, for example "07:15    01:23:45   (+00:02:10)".
            return _TimeStart.ToString("HH:mm") + "    " + _List.Formatter.GetFormattedTime(_Elapsed,true) + "   (" + GetDifferenceFromPrevious() + ")";
        }

        
        /// <summary>
        /// The first entry is compared with zero, so its difference equals its own time. Example:
        /// previous 1:20.00 and this 1:18.50 give "-00:01:50".
        /// </summary>
        private string GetDifferenceFromPrevious()
        {
            SwimTiming Previous = List.Previous(this);
            TimeSpan previousElapsed;
            if (Previous == null)
                previousElapsed = TimeSpan.Zero; 
            else
                previousElapsed = Previous.Elapsed;

            // The span handed to the formatter is kept non-negative, with the sign written in
            // front.
            if (Elapsed >= previousElapsed)
                return "+" + _List.Formatter.GetFormattedTime(Elapsed - previousElapsed ,true);
            else
                return "-" + _List.Formatter.GetFormattedTime(previousElapsed - Elapsed,true);
        
 
         }


        /// <summary>
        /// With true only the formatted elapsed time is returned; with false the full line is
        /// returned.
        /// </summary>
        public string ToString(bool ElapsedOnly)
        {
            if (ElapsedOnly == false)
                return ToString();

            return _List.Formatter.GetFormattedTime(_Elapsed, true);
        }


     }
}
