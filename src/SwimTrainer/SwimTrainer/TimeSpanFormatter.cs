/*
 * Formats a TimeSpan as "mm:ss:cc" for minutes, seconds and hundredths, or as "mm:ss". It writes
 * two-digit fields into one reused character buffer and then copies that buffer into a new string.
 * Example: 83.456 s gives "01:23:45", or "01:23" without milliseconds.
 */
using System;

namespace SwimTrainer
{
    internal  class TimeSpanFormatter
    {
       public string GetFormattedTime(TimeSpan Elapsed, bool IncludeMilliseconds)
        {
 
            SetPlaceHolder(0, Elapsed.Minutes);
            SetPlaceHolder(3, Elapsed.Seconds);

            if (IncludeMilliseconds)
            {
                // Milliseconds 0–999 divided by 10 give hundredths 0–99, truncated.
                SetPlaceHolder(6, Elapsed.Milliseconds / 10);
                return new string(_PlaceHolder);
            }
            else
                return new string(_PlaceHolder,0,5);

            
            
        }

       /// <summary>
       /// Writes num as two characters at Start and Start + 1, padding one digit with a leading
       /// zero.
       /// </summary>
       private void SetPlaceHolder(int Start, int num)
       {
           string s = num.ToString();
           if (s.Length == 1)
           {
               _PlaceHolder[Start] = '0';
               _PlaceHolder[Start + 1] = s[0];
           }
           else
           {
               _PlaceHolder[Start] = s[0];
               _PlaceHolder[Start + 1] = s[1];
           }
       }

       /// <summary>
       /// The colons at positions 2 and 5 are never overwritten.
       /// </summary>
       private char[] _PlaceHolder = new char[] { '0', '0', ':', '0', '0', ':', '0', '0' };
        
     }
}
