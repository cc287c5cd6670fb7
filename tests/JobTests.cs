/*
 * Tests each user-facing job end to end: each test starts a Board, presses buttons, and checks the
 * screens it printed or the files it left behind. Screens are compared as text. The history is
 * listed newest first, followed by a separator, the statistics menu with "> " on the selected
 * entry, another separator, and the clock. A timed wait is used only where a swim must run for a
 * measurable time, or where a timeout must pass.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace SwimTrainer.Tests
{
    // Each job of the program, started as a person starts it, with pins typed on its input.
    public class JobTests
    {
        /// <summary>
        /// This is the screen with no swims: an empty history, "Last" selected, and an empty clock
        /// line.
        /// </summary>
        private const string c_EmptyWindow = "---\n> Last\n  Average\n  Lower\n  Higher\n---\n";

        private static Board Start()
        {
            string folder = Board.NewFolder();
            // The COM1 file sits inside the fresh flash folder, so a test leaves nothing in shared
            // folders.
            return new Board(folder, Path.Combine(folder, "COM1"));
        }

        [Fact]
        public void StartShowsEmptyHistoryStatisticsAndReactsToAPin()
        {
            Board board = Start();
            // The constructor returns as soon as the first screen appears, so the output holds
            // exactly that one screen.
            Assert.Equal(c_EmptyWindow, board.Output.Replace("=== LCD ===\n", ""));
            board.Press(Board.Joy5Down);
            Assert.Contains("\n> Average\n", Board.Last(board.End()));
        }

        [Fact]
        public void PlayPauseTimesTheSwimAndStopAddsItToTheHistory()
        {
            Board board = Start();
            board.Press(Board.PlayPause);
            Thread.Sleep(1500);
            // The first swim runs for about 1.5 s before it is paused, resumed and stopped. The
            // running screens show the clock as "00:00" and "00:01", and the stopped swim shows it
            // with hundredths.
            board.Press(Board.PlayPause, Board.PlayPause, Board.Stop);
            // a swim stopped while paused
            board.Press(Board.PlayPause, Board.PlayPause, Board.Stop);
            string[] screens = board.End();
            string output = string.Join("", screens);
            Assert.Contains("---\n00:00\n", output);
            Assert.Contains("---\n00:01\n", output);
            Assert.Matches(new Regex("---\n00:01:[0-9]{2}\n"), output);
            // Newest first: swim 1 has no previous swim, so its difference is "+" and its own
            // time.
            Assert.Matches(new Regex(@"^  2 \[image\] .*\n  1 \[image\] [0-9]{2}:[0-9]{2}    00:01:[0-9]{2}   \(\+00:01:[0-9]{2}\)\n---\n"), Board.Last(screens));
        }

        [Fact]
        public void StatisticsShowLastAverageLowerHigherAndStopAtEitherEnd()
        {
            Board board = Start();
            board.Press(Board.PlayPause, Board.Stop, Board.PlayPause);
            Thread.Sleep(300);
            // Swim 1 is started and stopped at once, and swim 2 runs about 300 ms, so swim 2 is
            // the longer of the two.
            board.Press(Board.Stop, Board.Joy5Down, Board.Joy5Down, Board.Joy5Down, Board.Joy5Down, Board.Joy5Up, Board.Joy5Up, Board.Joy5Up, Board.Joy5Up);
            string[] screens = board.End();
            MatchCollection times = Regex.Matches(Board.Last(screens), @"\] [0-9:]{5}    ([0-9:]{8})");
            // The history lists newest first, so the first match is swim 2, the longer one.
            string longer = times[0].Groups[1].Value;
            string shorter = times[1].Groups[1].Value;
            string[] expected = new string[] { "Average", "Lower", "Higher", "Lower", "Average", "Last" };
            // There are eight presses but only six screens. A Down at Higher and an Up at Last
            // change nothing, so no screen is printed for them.
            for (int i = 0; i < expected.Length; i++)
                Assert.Contains("\n> " + expected[i] + "\n", screens[screens.Length - expected.Length + i]);
            string average = Board.Clock(screens[screens.Length - 6]);
            // The times are fixed-width and zero-padded "mm:ss:hh", so an ordinal comparison
            // orders them the same way as the durations.
            Assert.True(string.CompareOrdinal(shorter, average) <= 0 && string.CompareOrdinal(average, longer) <= 0, average);
            Assert.Equal(shorter, Board.Clock(screens[screens.Length - 5]));
            Assert.Equal(longer, Board.Clock(screens[screens.Length - 4]));
            // Last shows swim 2, the latest one, which is also the longer one.
            Assert.Equal(longer, Board.Clock(screens[screens.Length - 1]));
        }

        [Fact]
        public void Joy5RightAndLeftScrollTheHistoryALine()
        {
            Board board = Start();
            // With no swims, Right and Left change nothing, so the first two screens are the empty
            // window and the one after PlayPause starts.
            board.Press(Board.Joy5Right, Board.Joy5Left, Board.PlayPause, Board.Stop, Board.PlayPause, Board.Stop, Board.Joy5Right, Board.Joy5Left);
            string[] screens = board.End();
            // After two swims, Right scrolls the list so that it starts at swim 1, and Left brings
            // swim 2 back to the top.
            Assert.StartsWith("  1 [image]", screens[screens.Length - 2]);
            Assert.StartsWith("  2 [image]", Board.Last(screens));
            Assert.Equal(c_EmptyWindow, screens[0]);
            Assert.StartsWith("---\n> Last\n", screens[1]);
        }

        [Fact]
        public void EnterEmptiesTheHistoryAndGoesBackToLast()
        {
            Board board = Start();
            board.Press(Board.PlayPause, Board.Stop, Board.Joy5Down, Board.Enter);
            // Down first moves the selection to Average, so the empty window also proves that
            // Enter sets the selection back to Last.
            Assert.Equal(c_EmptyWindow, Board.Last(board.End()));
        }

        [Fact]
        public void KeypadClearSendsTheSwimsOnCom1OrShowsTheException()
        {
            string folder = Board.NewFolder();
            Board board = new Board(folder, Path.Combine(folder, "COM1"));
            board.Press(Board.PlayPause, Board.Stop, Board.KeypadClear);
            // the upload's two-second constraint ends with it
            Thread.Sleep(2100);
            board.Press(Board.Joy5Down);
            Assert.Contains("\n> Average\n", Board.Last(board.End()));
            // The stub serializes the swims with their type names, so the type name appears in the
            // COM1 file.
            Assert.Contains("SwimTrainer.SwimTiming", File.ReadAllText(Path.Combine(folder, "COM1")));

            // COM1 names the folder itself, so opening the port fails, and the clock line shows
            // the exception instead.
            board = new Board(folder, folder);
            board.Press(Board.KeypadClear);
            Assert.StartsWith("Exception ", Board.Clock(Board.Last(board.End())));
        }

        [Fact]
        public void ShiftHibernatesAndTheNextButtonGoesOn()
        {
            Board board = Start();
            board.Press(Board.Shift, Board.Joy5Down);
            Assert.Contains("\n> Average\n", Board.Last(board.End()));
            // The stub's HibernateSystem only prints its message to standard error.
            Assert.Contains("hibernates", board.Errors);
        }

        [Fact]
        public void SwimsSurviveAPowerDownUntilEnter()
        {
            string folder = Board.NewFolder();
            string com1 = Path.Combine(folder, "COM1");
            Board board = new Board(folder, com1);
            board.Press(Board.PlayPause, Board.Stop, Board.PlayPause, Board.Stop);
            board.End();

            // The second board reads the flash left by the first board. Its first screen still
            // lists both swims with Last selected, and Enter empties them.
            board = new Board(folder, com1);
            board.Press(Board.Enter);
            string[] screens = board.End();
            Assert.Matches(new Regex(@"^  2 \[image\] .*\n  1 \[image\] .*\n---\n> Last\n"), screens[0]);
            Assert.StartsWith(c_EmptyWindow, Board.Last(screens));

            // The third board starts empty, so Enter also wrote the empty history to flash.
            board = new Board(folder, com1);
            Assert.Equal(c_EmptyWindow, Board.Last(board.End()));
        }
    }
}
