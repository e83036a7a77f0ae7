using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System;

namespace SelsaNix
{
    public class ControlSystem
    {
        private readonly string _tic = "ticcmd";
        private readonly string _start = " --exit-safe-start ";
        private readonly string _stop = " --halt-and-hold ";
        private readonly string _position = " --position ";
        private readonly string _velocity = " --velocity ";
        private readonly string _reset = " --reset ";
        private readonly string _startSpeed = " --starting-speed ";
        private readonly string _stepMode = " --step-mode ";
        private readonly string _status = " --status";
        private float _power;

        /// <summary>
        /// This method can check the connection between the System & Controller
        /// </summary>
        public bool CheckStatus()
        {
            StringBuilder commandToSend = new StringBuilder();
            commandToSend.Append(_tic);
            commandToSend.Append(_status);
            string structuredCommand = commandToSend.ToString();

            return ExecuteCommand(structuredCommand);
        }

        /// <summary>
        /// This method can check the voltage power of the Motor-conrtollers
        /// </summary>
        public float CheckPower()
        {
            StringBuilder commandToSend = new StringBuilder();
            commandToSend.Append(_tic);
            commandToSend.Append(_status);
            string structuredCommand = commandToSend.ToString();

            // A check that reads no voltage reports 0 V, not the voltage of an earlier check.
            _power = 0;
            ExecuteCommand(structuredCommand, true);

            return _power;
        }

        /// <summary>
        /// This method can start the motor with 
        /// parameters steps = the step mode of the motor
        /// speed = the starting speed of the motor
        /// vc = the velocity of the motor
        /// </summary>
        public void StartMotor(string steps, int speed, int vc)
        {
            if (steps != null && !steps.All(char.IsLetterOrDigit))
            {
                Console.WriteLine("Invalid step mode");
                return;
            }

            StringBuilder commandToSend = new StringBuilder();
            commandToSend.Append(_tic);
            commandToSend.Append(_stepMode);
            commandToSend.Append(steps);
            commandToSend.Append(_startSpeed);
            commandToSend.Append(speed);
            commandToSend.Append(_start);
            commandToSend.Append(_velocity);
            commandToSend.Append(vc);
            string structuredCommand = commandToSend.ToString();

            ExecuteCommand(structuredCommand);
        }

        /// <summary>
        /// This method can stop the motor
        /// </summary>
        public void StopMotor()
        {
            StringBuilder commandToSend = new StringBuilder();
            commandToSend.Append(_tic);
            commandToSend.Append(_stop);
            string structuredCommand = commandToSend.ToString();

            ExecuteCommand(structuredCommand);
        }

        /// <summary>
        /// This method can reset the motor 
        /// </summary>
        public void Reset()
        {
            StringBuilder commandToSend = new StringBuilder();
            commandToSend.Append(_tic);
            commandToSend.Append(_reset);
            string structuredCommand = commandToSend.ToString();

            ExecuteCommand(structuredCommand);
        }

        /// <summary>
        /// This method can execute commands in the command prompt
        /// </summary>
        private bool ExecuteCommand(string command, bool checkPower = false)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd", $"/c {command}")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using Process process = new Process
                {
                    StartInfo = startInfo
                };
                process.Start();

                string outputs = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                if (checkPower)
                {
                    foreach (var output in outputs.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None))
                    {
                        if (output.Contains("VIN voltage:"))
                        {
                            string power = output.Split(':')[1].Trim();
                            int length = power.Length;
                            string powerWithoutV = power.Remove(length - 2);
                            _power = float.Parse(powerWithoutV, NumberFormatInfo.InvariantInfo);
                        }
                    }
                    
                }

                // A failed command, such as a missing ticcmd, counts as no controller too.
                if (outputs.Contains("No device was found") || process.ExitCode != 0)
                {
                    Console.WriteLine("Device not found");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception :( " + e.Message);
                return false;
            }
        }
    }
}
