using System;
using Jalvoto.Communication.Communication;

namespace JalvoTo.Service.Weather
{
    /// <summary>
    /// Forwards the events of the current communication source, with the service as sender, and
    /// counts down to its next reading. The events arrive on the source's timer thread.
    /// </summary>
    public class WeatherService : IWeatherService
    {
        private CommunicationStateMachine _stateMachine;
        private TimeSpan _interval;
        private DateTime _lastUpdate;

        public event EventHandler<EventArgs> Validating;

        public event EventHandler<EventArgs> Validated;

        public event EventHandler<ErrorReceivedEventArgs> Error;

        public event EventHandler<WeatherDataReceivedEventArgs> DataReceived;

        public event EventHandler<EventArgs> Stopped;

        public WeatherServiceState CurrentState { get; set; }

        /// <summary>
        /// Whole seconds, rounded up, until an interval has passed since the last reading or
        /// request. Zero once it has, and while no source was set.
        /// </summary>
        public int TimeLeftToUpdate
        {
            get { return Math.Max(0, (int)Math.Ceiling((_interval - (DateTime.UtcNow - _lastUpdate)).TotalSeconds)); }
        }

        /// <summary>
        /// Setting it detaches and stops the previous source, and attaches the new one without
        /// starting it.
        /// </summary>
        public CommunicationStateMachine CommunicationStateMachine
        {
            get { return _stateMachine; }
            set
            {
                if (_stateMachine != null)
                {
                    _stateMachine.Validating -= OnValidating;
                    _stateMachine.Validated -= OnValidated;
                    _stateMachine.Error -= OnError;
                    _stateMachine.DataReceived -= OnDataReceived;
                    _stateMachine.Stopped -= OnStopped;
                    _stateMachine.Stop();
                }
                _stateMachine = value;
                if (value != null)
                {
                    value.Validating += OnValidating;
                    value.Validated += OnValidated;
                    value.Error += OnError;
                    value.DataReceived += OnDataReceived;
                    value.Stopped += OnStopped;
                }
            }
        }

        /// <summary>
        /// Replaces any previous source and starts the new one.
        /// </summary>
        public void SetCommunicationSource(CommunicationStateMachine stateMachine, TimeSpan interval)
        {
            _interval = interval;
            CommunicationStateMachine = stateMachine;
            Start();
        }

        public bool HasSource()
        {
            return _stateMachine != null;
        }

        public void RemoveSource()
        {
            CommunicationStateMachine = null;
        }

        /// <summary>
        /// Stopping without a source does nothing.
        /// </summary>
        public void Stop()
        {
            if (_stateMachine != null) _stateMachine.Stop();
        }

        public void Start()
        {
            _lastUpdate = DateTime.UtcNow;
            _stateMachine.Start();
        }

        public void RequestValidation()
        {
            _lastUpdate = DateTime.UtcNow;
            _stateMachine.RequestValidation();
        }

        public void RequestUpdate()
        {
            _lastUpdate = DateTime.UtcNow;
            _stateMachine.RequestUpdate();
        }

        private void OnValidating(object sender, EventArgs e)
        {
            Validating?.Invoke(this, e);
        }

        private void OnValidated(object sender, EventArgs e)
        {
            Validated?.Invoke(this, e);
        }

        private void OnError(object sender, ErrorReceivedEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        private void OnDataReceived(object sender, WeatherDataReceivedEventArgs e)
        {
            _lastUpdate = DateTime.UtcNow;
            DataReceived?.Invoke(this, e);
        }

        private void OnStopped(object sender, EventArgs e)
        {
            Stopped?.Invoke(this, e);
        }
    }
}
