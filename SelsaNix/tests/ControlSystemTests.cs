/*
 * Tests ControlSystem and Program.Main by putting a directory named stubs at the front of PATH and
 * reading the key=value lines that the commands leave in a state file. xUnit builds a new instance
 * for each test. The constructor therefore runs before every test: it prepends that directory,
 * points TICCMD_STATE_FILE at a fresh temporary path, sets TICCMD_VIN and removes
 * TICCMD_NO_DEVICE. Dispose deletes the file afterwards. Environment variables are process-wide,
 * so a test that changes PATH restores it itself.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SelsaNix.Tests
{
    /// <summary>
    /// Runs ControlSystem against the stand-ins stubs/cmd and stubs/ticcmd, found through PATH.
    /// The controller's state lies in a file of this test, so each test reads what was sent.
    /// </summary>
    public class ControlSystemTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test's file apart in the shared temp directory. The test
        /// class never creates the file; it exists only once a command has written state.
        /// </summary>
        private readonly string stateFile = Path.Combine(Path.GetTempPath(), "ticcmd-" + Guid.NewGuid().ToString("N"));
        private readonly ControlSystem control = new ControlSystem();

        public ControlSystemTests()
        {
            // Walks up from the build output until a parent holds a stubs directory; if none does,
            // GetDirectoryName returns null at the root and Path.Combine then throws.
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            string stubs = Path.Combine(dir, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending only when the directory is not already first keeps PATH from growing by
            // one entry for every test instance in the process.
            if (!path.StartsWith(stubs + Path.PathSeparator))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
            }
            // CheckPowerReturnsTheReportedVoltage expects the 12.5 set here. Setting
            // TICCMD_NO_DEVICE to null removes the variable, undoing what the CheckStatus test
            // sets.
            Environment.SetEnvironmentVariable("TICCMD_STATE_FILE", stateFile);
            Environment.SetEnvironmentVariable("TICCMD_VIN", "12.5");
            Environment.SetEnvironmentVariable("TICCMD_NO_DEVICE", null);
        }

        public void Dispose()
        {
            // File.Delete does nothing when no command wrote the file, as in the refused step-mode
            // test.
            File.Delete(stateFile);
        }

        private string State()
        {
            // Throws FileNotFoundException if nothing has written state yet.
            return File.ReadAllText(stateFile);
        }

        private static string ConsoleOutput(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps later output off this StringWriter even when the
                // action throws.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void ProgramPrintsHelloMotor()
        {
            // Main is looked up as a non-public static method and given an empty argument array;
            // an exception it throws arrives wrapped in TargetInvocationException.
            string output = ConsoleOutput(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));

            Assert.Equal("Hello Motor!", output.Trim());
        }

        [Fact]
        public void CheckStatusTellsWhetherAControllerIsAttached()
        {
            Assert.True(control.CheckStatus());

            Environment.SetEnvironmentVariable("TICCMD_NO_DEVICE", "1");
            Assert.False(control.CheckStatus());

            // The command shell is there, the controller's utility is not.
            string path = Environment.GetEnvironmentVariable("PATH");
            string shellOnly = Directory.CreateTempSubdirectory().FullName;
            // The first PATH entry is the stubs directory the constructor put in front, so this
            // copies its cmd into a directory without ticcmd.
            File.Copy(Path.Combine(path.Split(Path.PathSeparator)[0], "cmd"), Path.Combine(shellOnly, "cmd"));
            Environment.SetEnvironmentVariable("PATH", shellOnly + Path.PathSeparator + "/usr/bin" + Path.PathSeparator + "/bin");
            try
            {
                Assert.False(control.CheckStatus());
            }
            finally
            {
                // Restored in finally so a failed assertion does not leave later tests without the
                // stubs directory on PATH.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void CheckPowerReturnsTheReportedVoltage()
        {
            Assert.Equal(12.5f, control.CheckPower());
        }

        [Fact]
        public void StartMotorSendsStepModeSpeedsAndExitsSafeStart()
        {
            control.StartMotor("16", 500, 2000);

            Assert.Contains("operation=Normal", State());
            Assert.Contains("step_mode=16", State());
            Assert.Contains("starting_speed=500", State());
            Assert.Contains("target_velocity=2000", State());
        }

        [Fact]
        public void StartMotorRefusesAStepModeWithOtherCharacters()
        {
            string output = ConsoleOutput(() => control.StartMotor("1;x", 500, 2000));

            Assert.Contains("Invalid step mode", output);
            // The semicolon must be refused before any command runs; the absent state file shows
            // that nothing was sent.
            Assert.False(File.Exists(stateFile));
        }

        [Fact]
        public void StopMotorHaltsAndHolds()
        {
            control.StartMotor("16", 500, 2000);
            control.StopMotor();

            Assert.Contains("operation=Halted", State());
            Assert.Contains("target_velocity=0", State());
        }

        [Fact]
        public void ResetReturnsTheControllerToItsStartState()
        {
            control.StartMotor("16", 500, 2000);
            control.Reset();

            Assert.Contains("operation=De-energized", State());
            // The trailing newline stops step_mode=16 from the earlier start from matching
            // "step_mode=1".
            Assert.Contains("step_mode=1\n", State());
        }
    }
}
