/*
 * Contract for a weather data source driven by a CommunicationStateMachine. Callers attach a
 * source with an interval, then start or stop it, and subscribe to validation, data, error and
 * stop events. The current state is exposed and can be set.
 */
using Jalvoto.Communication.Communication;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using System;

namespace JalvoTo.Service.Weather
{
    public interface IWeatherService
    {
        event EventHandler<EventArgs> Validating;

        event EventHandler<EventArgs> Validated; 

        event EventHandler<ErrorReceivedEventArgs> Error;

        event EventHandler<WeatherDataReceivedEventArgs> DataReceived;

        event EventHandler<EventArgs> Stopped;

        WeatherServiceState CurrentState { get; set; }

        int TimeLeftToUpdate { get; }

        void Stop();

        void Start();

        void RequestValidation();

        void RequestUpdate();

        /// <summary>
        /// Sets the state machine and the update interval together. HasSource and RemoveSource are
        /// the matching query and clear operations.
        /// </summary>
        void SetCommunicationSource(CommunicationStateMachine stateMachine, TimeSpan interval);

        bool HasSource();

        void RemoveSource();

        CommunicationStateMachine CommunicationStateMachine { get; set; }
    }
}
