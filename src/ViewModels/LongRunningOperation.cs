/*
 * Marks a view model busy for its lifetime: construction increments the busy count and Dispose
 * decrements it, so use it in a using block.
 */
using System;

namespace JalvoTo.ViewModels
{
    public class LongRunningOperation : IDisposable
    {
        private readonly BaseViewModel _viewModel;

        public LongRunningOperation(BaseViewModel viewModel)
        {
            _viewModel = viewModel;
            _viewModel.IncrementBusyCount();
        }

        /// <summary>
        /// Calling Dispose more than once decrements more than once.
        /// </summary>
        public void Dispose()
        {
            _viewModel.DecrementBusyCount();
        }
    }
}
