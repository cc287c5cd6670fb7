/*
 * Checks the pieces the jobs are built on, calling them directly without a Board process. These
 * are the chrono's elapsed time across a pause, the state reported with each change, and the
 * statistics and Previous of a SwimTimingCollection. They also cover the signed difference a swim
 * shows from the one before it, and TimeSpanFormatter with and without hundredths.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

// The chrono counts whole ticks of a timer: tests run one at a time so that no other test delays them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SwimTrainer.Tests
{
    // The rules the jobs rest on: the chrono's count, the statistics, the formats.
    public class RuleTests
    {
        [Fact]
        public void ChronoCountsTheTimeRunAcrossAPauseAndResume()
        {
            Chrono chrono = new Chrono();
            chrono.Start();
            Thread.Sleep(900);
            chrono.Pause();
            chrono.Start();
            Thread.Sleep(500);
            chrono.Stop();
            // The chrono runs 900 + 500 = 1400 ms. The range allows for whole-tick counting and
            // for scheduling delays in either direction.
            Assert.InRange(chrono.Elapsed.TotalSeconds, 1.35, 1.9);
        }

        [Fact]
        public void ChronoReportsEachChangeWithItsOwnState()
        {
            Chrono chrono = new Chrono();
            List<ChronoEventArgs> reports = new List<ChronoEventArgs>();
            chrono.IntervalElapsed += delegate(object sender, ChronoEventArgs e) { reports.Add(e); };
            chrono.Start();
            // Start and Stop follow each other at once, yet each report carries the state of its
            // own change, not the chrono's current state.
            chrono.Stop();
            Assert.Equal(ChronoState.Started, reports[0].State);
            Assert.Equal(ChronoState.Stopped, reports[1].State);
        }

        [Fact]
        public void StatisticsOfNoSwimsAreEmpty()
        {
            SwimTimingCollection swims = new SwimTimingCollection();
            // With no swims there is no last swim, and every statistic is zero, not an error.
            Assert.Null(swims.GetLast());
            Assert.Equal(TimeSpan.Zero, swims.GetAverage());
            Assert.Equal(TimeSpan.Zero, swims.GetMin());
            Assert.Equal(TimeSpan.Zero, swims.GetMax());
        }

        [Fact]
        public void StatisticsAndPreviousOfSeveralSwims()
        {
            SwimTimingCollection swims = new SwimTimingCollection();
            SwimTiming first = new SwimTiming(DateTime.Now, TimeSpan.FromSeconds(80));
            SwimTiming second = new SwimTiming(DateTime.Now, TimeSpan.FromSeconds(70));
            SwimTiming third = new SwimTiming(DateTime.Now, TimeSpan.FromSeconds(90));
            swims.Add(first);
            swims.Add(second);
            swims.Add(third);
            // Numbers are given by Add in order, so the third swim added is number 3.
            Assert.Equal(3, third.Number);
            Assert.Same(third, swims.GetLast());
            // The average is (80 + 70 + 90) / 3 = 80 s.
            Assert.Equal(TimeSpan.FromSeconds(80), swims.GetAverage());
            Assert.Equal(TimeSpan.FromSeconds(70), swims.GetMin());
            Assert.Equal(TimeSpan.FromSeconds(90), swims.GetMax());
            // The first swim has no previous swim, so Previous returns null for it.
            Assert.Null(swims.Previous(first));
            Assert.Same(second, swims.Previous(third));
        }

        [Fact]
        public void DifferenceFromThePreviousSwimIsSigned()
        {
            SwimTimingCollection swims = new SwimTimingCollection();
            DateTime start = new DateTime(2026, 12, 10, 18, 30, 0);
            swims.Add(new SwimTiming(start, new TimeSpan(0, 0, 1, 20, 500)));
            swims.Add(new SwimTiming(start, new TimeSpan(0, 0, 1, 18, 0)));
            swims.Add(new SwimTiming(start, new TimeSpan(0, 0, 1, 21, 0)));
            // The first swim is compared with zero, so its difference is "+" and its own time,
            // 1:20.500, shown as 01:20:50.
            Assert.Equal("18:30    01:20:50   (+01:20:50)", swims[0].ToString());
            // 78.0 s − 80.5 s = −2.5 s, shown as "-00:02:50".
            Assert.Equal("18:30    01:18:00   (-00:02:50)", swims[1].ToString());
            // 81 s − 78 s = +3 s, measured against the previous swim, not the first.
            Assert.Equal("18:30    01:21:00   (+00:03:00)", swims[2].ToString());
        }

        [Fact]
        public void TimeSpanFormatterWithAndWithoutHundredths()
        {
            TimeSpanFormatter formatter = new TimeSpanFormatter();
            TimeSpan time = new TimeSpan(0, 0, 3, 7, 450);
            // 3 min 7.450 s shows 45 hundredths, because the 450 ms becomes 45. Without
            // hundredths, only minutes and seconds are shown.
            Assert.Equal("03:07:45", formatter.GetFormattedTime(time, true));
            Assert.Equal("03:07", formatter.GetFormattedTime(time, false));
        }
    }
}
