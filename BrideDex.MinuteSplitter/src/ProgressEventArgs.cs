/*
 * Event data holding one progress value, set only by the constructor.
 */
using System;

namespace BrideDex.MinuteSplitter
{
public class ProgressEventArgs : EventArgs
{
    public double Progress {
        get;
        private set;
    }

    public ProgressEventArgs(double progress)
    {
        this.Progress = progress;
    }
}
}
