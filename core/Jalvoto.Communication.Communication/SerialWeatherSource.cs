using System;
using System.IO;
using System.IO.Ports;
using Jalvoto.Communication.Exceptions;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Reads the lines a station sends on a serial port (9600 baud, 8N1). An empty port name means
    /// automatic selection: the ports are tried in turn and the first to send a valid line is kept.
    /// </summary>
    public class SerialWeatherSource : WeatherSource
    {
        private readonly string _portName;
        private readonly TimeSpan _readTimeout;
        private SerialPort _port;
        private TextReader _reader;

        public SerialWeatherSource(string portName, TimeSpan readTimeout)
        {
            _portName = portName;
            _readTimeout = readTimeout;
        }

        public override WeatherDataReceivedEventArgs Validate()
        {
            Exception failure = null;
            foreach (var portName in string.IsNullOrEmpty(_portName) ? SerialPort.GetPortNames() : new[] { _portName })
            {
                try
                {
                    Close();
                    _reader = new StreamReader(Open(portName));
                    // The port may open in the middle of a line, so the first line is dropped.
                    _reader.ReadLine();
                    var data = Read();
                    if (data != null) return data;
                }
                catch (Exception e)
                {
                    failure = e;
                }
            }
            Close();
            throw new UnableToValidateWeatherStationException(failure);
        }

        public override WeatherDataReceivedEventArgs Read()
        {
            string line = null;
            try
            {
                // Lines that queued up since the last read are passed over, so the newest counts.
                do
                {
                    line = _reader.ReadLine() ?? line;
                } while (_reader.Peek() >= 0);
            }
            catch (TimeoutException)
            {
                // Nothing more within the timeout; a line read before it still counts.
            }
            catch (IOException e)
            {
                throw new UnableToReadDataFromWeatherStationException(e);
            }
            return line == null ? null : Parse(line);
        }

        public override void Close()
        {
            _port?.Dispose();
            _reader?.Dispose();
            _port = null;
            _reader = null;
        }

        /// <summary>
        /// Opens the port and returns its stream; the read timeout ends a wait for a line.
        /// </summary>
        protected virtual Stream Open(string portName)
        {
            _port = new SerialPort(portName) { ReadTimeout = (int)_readTimeout.TotalMilliseconds };
            _port.Open();
            return _port.BaseStream;
        }
    }
}
