using System;

namespace HEM2XML
{
    /// <summary>
    /// Progress of an export: a percentage and the status line to show.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public int Progress { get; private set; }
        public string Message { get; private set; }

        public ProgressEventArgs(int progress, string message)
        {
            Progress = progress;
            Message = message;
        }
    }
}
