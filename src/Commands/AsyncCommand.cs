using System;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Also runs the delegate synchronously: flags it sets are read right after a dialog closes.
    /// An async void delegate returns at its first await.
    /// </summary>
    public class AsyncCommand : DelegateCommand
    {
        public AsyncCommand(Action<object> execute) : base(execute)
        {
        }
    }
}
