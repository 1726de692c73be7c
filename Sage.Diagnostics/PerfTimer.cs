using System;
using System.Diagnostics;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Measures elapsed time and writes it into a message.
    /// </summary>
    public class PerfTimer
    {
        public enum OutputType
        {
            Console,
            Trace
        }

        private readonly OutputType _output;
        private readonly Stopwatch _watch = new Stopwatch();

        public PerfTimer(OutputType output)
        {
            _output = output;
        }

        public void Start()
        {
            _watch.Reset();
            _watch.Start();
        }

        /// <summary>
        /// Writes the time since Start, in milliseconds, as argument {0} of the format.
        /// </summary>
        public void Total(string format)
        {
            string text = string.Format(format, _watch.ElapsedMilliseconds + " ms");
            if (_output == OutputType.Console)
            {
                System.Console.WriteLine(text);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(text);
            }
        }
    }
}
