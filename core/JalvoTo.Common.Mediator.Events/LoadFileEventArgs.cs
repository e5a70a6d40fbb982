using System;
using JalvoTo.Calculator.Model;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Announces the file now in use: a new blank file, the bundled default file or a loaded one.
    /// </summary>
    public class LoadFileEventArgs : EventArgs
    {
        public LoadFileEventArgs(EvterexRacerModel file, string fileName, bool isNewFile, bool isDefaultFile)
        {
            File = file;
            FileName = fileName;
        }

        public EvterexRacerModel File { get; }

        /// <summary>
        /// Empty for a new blank file.
        /// </summary>
        public string FileName { get; }
    }
}
