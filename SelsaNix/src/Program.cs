/*
 * Entry point that only prints a greeting and exits, without calling ControlSystem.
 */
using System;

namespace SelsaNix
{
    public class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Hello Motor!");
        }
    }
}
