/*
 * Lets the user pick a saved .ark file and reads it as the model. On success it tracks the
 * feature, raises a load event carrying the path, and stores that path as the last file. A file
 * that cannot be read as the model shows an error message and changes nothing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using Microsoft.Win32;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Opens a saved .ark file and announces it as the file in use.
    /// </summary>
    public class LoadFileCommand : ICommand
    {
        readonly ApplicationSettingsModel _settings;
        readonly IMediator _mediator;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public LoadFileCommand(ApplicationSettingsModel settings, IMediator mediator, IWindowService windowService)
        {
            _settings = settings;
            _mediator = mediator;
            _windowService = windowService;
        }

        /// <summary>
        /// Reads a model written by SaveFileCommand; returns null when the stream is not such a file.
        /// </summary>
        public static EvterexRacerModel LoadStream(Stream stream)
        {
            try
            {
                // XmlSerializer wraps malformed or mismatched XML in InvalidOperationException,
                // which is caught below; any other exception reaches the caller.
                return (EvterexRacerModel)new XmlSerializer(typeof(EvterexRacerModel)).Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public void Execute(object parameter)
        {
            var dialog = new OpenFileDialog
            {
                Filter = Properties.Resources.Saved_Alkyracer_Files___ark____ark,
                FilterIndex = 1,
                InitialDirectory = _settings.Settings.SaveFolder,
            };
            // ShowDialog returns a nullable bool, so both cancel (false) and closing without a
            // choice (null) return before anything is read.
            if (dialog.ShowDialog() != true) return;

            EvterexRacerModel file;
            // FileShare.ReadWrite lets the file open even while another process holds it open for
            // writing.
            using (var stream = File.Open(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                file = LoadStream(stream);
            }
            if (file == null)
            {
                _windowService.ShowMessageBox(Properties.Resources.Application_Title, Properties.Resources.ERROR_FILE_CANNOT_BE_LOADED, MessageBoxButton.OK);
                return;
            }

            // The returned task is not awaited, so loading goes on without waiting for the record
            // to be written.
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.LoadFile);
            // The third argument is false because this is an existing file, unlike NewFileCommand,
            // which passes true with an empty name.
            _mediator.RaiseEvent(new LoadFileEventArgs(file, dialog.FileName, false, false));
            // LastFile is stored only after the event is raised, so if a subscriber throws, the
            // setting is not changed.
            _settings.Settings.LastFile = dialog.FileName;
            _settings.Save();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
