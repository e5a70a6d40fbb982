/*
 * Sends the current weather readings and main jet size to a SignalR hub, and raises a snapshot
 * event when the hub asks for one. SetNotificationInterval starts a shared timer that fires at
 * once and then periodically, calling SendNotification. SendNotification connects on demand
 * through StartAsync, posts the rows under the user passphrase and counts each successful post.
 * Hub "SubscribeJalvoTo" calls reach OnSubscribe, which raises SaveSnapshotEventArgs through the
 * mediator when the passphrase matches. Every path first requires a non-evaluation license and a
 * non-empty passphrase.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jalvoto.Communication;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Enums;
using JalvoTo.Models;
using JalvoTo.Services.License;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Shared;
using Timer = System.Threading.Timer;

namespace JalvoTo.Service.Notification
{
    public class NotificationService : INotificationService
    {
        private readonly HubConnection _hubConnection;
        private readonly IHubProxy _hubProxy;
        private readonly ILicenseManager _licenseManager;
        private readonly ApplicationSettingsModel _settingsModel;
        private readonly Func<EvterexRacerModel> _model;
        private readonly IMediator _mediator;
        private bool _isConnected;
        /// <summary>
        /// Static, so one timer is shared by every instance and is created only by the first
        /// qualifying SetNotificationInterval call.
        /// </summary>
        private static Timer _timer;
        private static string passphrase;
        /// <summary>
        /// Static count of successful PostNotification calls, reset to zero by every constructor.
        /// </summary>
        private static int _counter = 0;

        public static int NumberOfMessages => _counter;

        public NotificationService(Func<EvterexRacerModel> model, ApplicationSettingsModel settings, ILicenseManager licenseManager, IMediator mediator)
        {
            _licenseManager = licenseManager;
            _model = model;
            _settingsModel = settings;
            _mediator = mediator;
            _hubConnection = new HubConnection("https://notifications.example/");
            _hubProxy = _hubConnection.CreateHubProxy("JalvoToHub");
            _hubConnection.Closed += _hubConnection_Closed;
            _hubConnection.Error += _hubConnection_Error;

            // Registered before the connection starts, so server calls arriving after StartAsync
            // are routed to OnSubscribe.
            _hubProxy.On<string>("SubscribeJalvoTo", OnSubscribe);
            _counter = 0;
        }

        private void _hubConnection_Error(Exception obj)
        {
        }

        private void _hubConnection_Closed()
        {
            // Clearing the flag makes the next StartAsync reconnect and send JoinServer again.
            _isConnected = false;
        }

        /// <summary>
        /// Async void, so the timer cannot await it, and any connection or invoke exception is
        /// caught and dropped without changing the counter.
        /// </summary>
        public async void SendNotification()
        {
            if (!_licenseManager.IsEvaluation() &&
                !string.IsNullOrEmpty(_settingsModel.Settings.UserPassphrase) &&
                _settingsModel.Settings.IsBroadcastEnabled)
            {
                try
                {
                    await StartAsync();
                    // The factory is called on each send, so every post carries the model's
                    // current values.
                    var model = _model();

                    var data = new Collection<DataKeyRow>
                    {
                        new DataKeyRow() {Key = "Temperature", Value = model.Weather.Fahrenheit},
                        new DataKeyRow() {Key = "TemperatureUnits", Value = model.Weather.TempUnits},
                        new DataKeyRow() {Key = "BarometricPressureUnits", Value = model.Weather.PBarUnits},
                        new DataKeyRow() {Key = "BarometricPressure", Value = model.Weather.PBar},
                        new DataKeyRow() {Key = "RelativeHumidity", Value = model.Weather.RelativeHumidity},
                        new DataKeyRow() {Key = "AbsoluteHumidity", Value = model.Weather.AbsoluteHumidity},
                        new DataKeyRow() {Key = "DensityAltitude", Value = model.Weather.DAlt},
                        new DataKeyRow() {Key = "MainJetSize", Value = model.FuelSystem.MainJet},
                    };

                    if (!string.IsNullOrEmpty(_settingsModel.Settings.UserPassphrase))
                    {
                        await _hubProxy.Invoke("PostNotification",
                            _settingsModel.Settings.UserPassphrase, data);
                        // Reached only after Invoke completes without throwing.
                        _counter++;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void SetNotificationInterval(int intervalMinutes)
        {
            if (!_licenseManager.IsEvaluation() &&
                !string.IsNullOrEmpty(_settingsModel.Settings.UserPassphrase))
            {
                // Later calls only change the period, and the passphrase is captured once.
                if (_timer == null)
                {
                    _timer = new Timer(OnTimerTick);
                    passphrase = _settingsModel.Settings.UserPassphrase;
                }

                // Due time zero sends immediately, and a non-positive interval falls back to two
                // minutes: 0 gives every 2 minutes, 5 gives every 5.
                _timer?.Change(TimeSpan.FromSeconds(0), TimeSpan.FromMinutes(intervalMinutes <= 0 ? 2 : intervalMinutes));
            }
        }

        private void OnTimerTick(object state)
        {
            SendNotification();
        }

        public async Task StartAsync()
        {
            if (!_isConnected)
            {
                await _hubConnection.Start();
                // The flag is set before JoinServer, so if that invoke throws, later calls skip
                // the join until the connection closes.
                _isConnected = true;
                await _hubProxy.Invoke("JoinServer", _settingsModel.Settings.UserPassphrase, _hubConnection.ConnectionId);
            }
        }

        public Task StopAsync()
        {
            if (_isConnected)
            {
                _hubConnection.Stop();
                _isConnected = false;
            }

            // _isConnected is false after either branch, so the returned task always carries
            // false.
            return TaskEx.FromResult(_isConnected);
        }

        private void OnSubscribe(string passPhrase)
        {
            if (_licenseManager.IsEvaluation()) return;
            if(string.IsNullOrEmpty(_settingsModel.Settings.UserPassphrase) ||
               !_settingsModel.Settings.IsBroadcastEnabled) return;
            // Only an exact string match triggers the snapshot, and any other passphrase is
            // ignored.
            if (passPhrase == _settingsModel.Settings.UserPassphrase)
            {
                _mediator.RaiseEvent(new SaveSnapshotEventArgs());
            }
        }
    }
}
