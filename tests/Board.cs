/*
 * Drives the program as a separate dotnet process, sending pin names to its standard input and
 * collecting what it prints. Each Board gets its own flash folder and COM1 file through SPOT_FLASH
 * and SPOT_COM1. The expected order of calls is construct, then Press any number of times, then
 * End once. End closes the input, which the program treats as power-off, and returns the output
 * cut into one string per LCD screen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace SwimTrainer.Tests
{
    // Runs the program as its README starts it, with its own flash folder and COM1 file, and types pins on its input.
    internal class Board
    {
        /// <summary>
        /// Each button is the name of the GPIO pin that the program's input reader parses back into
        /// a pin.
        /// </summary>
        public const string Joy5Up = "GPIO_Pin0";
        public const string Joy5Down = "GPIO_Pin1";
        public const string Joy5Left = "GPIO_Pin2";
        public const string Joy5Right = "GPIO_Pin3";
        public const string Enter = "GPIO_Pin4";
        public const string Shift = "GPIO_Pin5";
        public const string KeypadClear = "GPIO_Pin6";
        public const string PlayPause = "GPIO_Pin7";
        public const string Stop = "GPIO_Pin8";

        private const string c_ScreenStart = "=== LCD ===";
        private readonly Process _Process;
        private readonly StringBuilder _Output = new StringBuilder();
        private readonly StringBuilder _Errors = new StringBuilder();

        public Board(string Flash, string Com1)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "SwimTrainer.dll");
            info.WorkingDirectory = AppContext.BaseDirectory;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.Environment["SPOT_FLASH"] = Flash;
            info.Environment["SPOT_COM1"] = Com1;
            // Output is read asynchronously, so the handlers run on other threads while the test
            // thread reads Output and Errors; both builders are therefore locked.
            _Process = Process.Start(info);
            _Process.OutputDataReceived += new DataReceivedEventHandler(Output_DataReceived);
            _Process.ErrorDataReceived += new DataReceivedEventHandler(Errors_DataReceived);
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
            // pins are typed once the window is up
            for (int i = 0; i < 200 && Output.IndexOf(c_ScreenStart) < 0; i++)
                Thread.Sleep(50);
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "swimtrainer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public string Output
        {
            get { lock (_Output) return _Output.ToString(); }
        }

        public string Errors
        {
            get { lock (_Errors) return _Errors.ToString(); }
        }

        public void Press(params string[] Pins)
        {
            foreach (string pin in Pins)
                _Process.StandardInput.WriteLine(pin);
            // Flushing makes the lines reach the program's reader now, not when the buffer fills
            // or the input closes.
            _Process.StandardInput.Flush();
        }

        // Ends the input, as the board is switched off, and returns each screen printed, oldest first.
        public string[] End()
        {
            // Closing the input makes the program's ReadLine return null, which ends its
            // dispatcher loop and so the process.
            _Process.StandardInput.Close();
            if (!_Process.WaitForExit(20000))
                _Process.Kill();
            // The untimed WaitForExit also waits for the asynchronous output reads to finish, so
            // Output is complete after this call.
            _Process.WaitForExit();
            // The output starts with the marker, so the empty text before it is removed, and each
            // element is one screen without its marker line.
            string[] screens = Output.Split(new string[] { c_ScreenStart + "\n" }, StringSplitOptions.RemoveEmptyEntries);
            return screens;
        }

        public static string Last(string[] Screens)
        {
            // This throws on an empty array, for example when no screen was printed.
            return Screens[Screens.Length - 1];
        }

        // The clock is what stands below the statistics.
        public static string Clock(string Screen)
        {
            // In a screen ending "  Higher\n---\n00:01\n", this returns "00:01".
            string end = "Higher\n---\n";
            return Screen.Substring(Screen.IndexOf(end) + end.Length).TrimEnd('\n');
        }

        private void Output_DataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data marks the end of the stream. Lines are rejoined with '\n', so the
            // screens compare the same on every platform.
            if (e.Data != null)
                lock (_Output) _Output.Append(e.Data).Append('\n');
        }

        private void Errors_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
                lock (_Errors) _Errors.Append(e.Data).Append('\n');
        }
    }
}
