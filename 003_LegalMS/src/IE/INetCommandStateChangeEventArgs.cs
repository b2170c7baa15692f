using System;

namespace Legal.MS.IE
{
    /// <summary>
    /// A browser command (such as back or forward) became enabled or disabled.
    /// </summary>
    public class INetCommandStateChangeEventArgs : EventArgs
    {
        private int command;
        private bool enable;

        public INetCommandStateChangeEventArgs(int command, bool enable)
        {
            this.command = command;
            this.enable = enable;
        }

        public int Command
        {
            get { return command; }
        }

        public bool Enable
        {
            get { return enable; }
        }
    }
}
