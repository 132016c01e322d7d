using System.Diagnostics;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>
    /// Writes each line, with its level and the type's name, to System.Diagnostics.Trace.
    /// </summary>
    internal class TraceLogger : ILogger
    {
        private readonly string _typeName;

        public TraceLogger(string typeName)
        {
            _typeName = typeName;
        }

        public void Debug(string message) => Write("DEBUG", message);

        public void Info(string message) => Write("INFO", message);

        public void Error(string message) => Write("ERROR", message);

        private void Write(string level, string message)
        {
            Trace.WriteLine($"{level} {_typeName}: {message}");
        }
    }
}
