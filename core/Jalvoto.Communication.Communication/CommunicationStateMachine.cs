using System;
using System.Threading;
using Jalvoto.Communication.Exceptions;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Validates its source, then reads it every interval on a thread-pool timer. Results come
    /// back only through the events, raised on the timer's thread. Creating one starts nothing.
    /// </summary>
    public class CommunicationStateMachine
    {
        private readonly WeatherSource _source;
        private readonly TimeSpan _interval;
        private readonly object _timerLock = new object();
        private readonly object _tickLock = new object();
        private volatile Timer _timer;
        private volatile bool _validated;
        private volatile bool _requested;

        public event EventHandler<EventArgs> Validating;

        public event EventHandler<EventArgs> Validated;

        public event EventHandler<WeatherDataReceivedEventArgs> DataReceived;

        public event EventHandler<ErrorReceivedEventArgs> Error;

        public event EventHandler<EventArgs> Stopped;

        public CommunicationStateMachine(WeatherSource source, TimeSpan interval)
        {
            _source = source;
            _interval = interval;
        }

        public void Start()
        {
            RequestValidation();
        }

        /// <summary>
        /// Validates the source again at once; reading resumes after that.
        /// </summary>
        public void RequestValidation()
        {
            _validated = false;
            RequestUpdate();
        }

        /// <summary>
        /// Reads at once and counts the next interval from now. Starts the timer if stopped.
        /// </summary>
        public void RequestUpdate()
        {
            lock (_timerLock)
            {
                _requested = true;
                _timer = _timer ?? new Timer(Tick);
                _timer.Change(TimeSpan.Zero, _interval);
            }
        }

        /// <summary>
        /// Closes the source without waiting for a read in progress; that read raises nothing.
        /// </summary>
        public void Stop()
        {
            lock (_timerLock)
            {
                _timer?.Dispose();
                _timer = null;
                // The source is closed, so any restart validates it again first.
                _validated = false;
            }
            _source.Close();
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private void Tick(object state)
        {
            // A tick that finds the previous one still reading is skipped.
            if (!Monitor.TryEnter(_tickLock)) return;
            try
            {
                var requested = _requested;
                _requested = false;
                WeatherDataReceivedEventArgs data;
                if (!_validated)
                {
                    Raise(Validating, EventArgs.Empty);
                    data = _source.Validate();
                    _validated = true;
                    Raise(Validated, EventArgs.Empty);
                }
                else
                {
                    data = _source.Read();
                }
                if (data != null)
                {
                    Raise(DataReceived, data);
                }
                // A request may come just after a timed read, so finding nothing new is an error
                // only on a timed read. Requests restart the interval, so a timed read always
                // comes one whole interval after the read before it.
                else if (!requested)
                {
                    throw new NoDataReceivedInIntervalException(_interval.TotalSeconds);
                }
            }
            catch (Exception e)
            {
                Raise(Error, new ErrorReceivedEventArgs(e));
            }
            finally
            {
                Monitor.Exit(_tickLock);
            }
        }

        private void Raise<T>(EventHandler<T> handler, T eventArgs)
        {
            if (_timer != null) handler?.Invoke(this, eventArgs);
        }
    }
}
