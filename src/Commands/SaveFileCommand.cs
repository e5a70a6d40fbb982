/*
 * Saves the current calculation as an XML .ark file through a save dialog. Before showing the
 * dialog it makes sure the configured save folder exists. If that fails it creates and switches to
 * the default save path, and failing that it runs the folder-choice command. The suggested file
 * name is built from the calculation's track, event, date and comments, with invalid characters
 * removed. After a confirmed save it may apply lite values, applies nozzle offsets permanently,
 * serializes the calculation, raises a save event and records the file as LastFile; on any
 * exception it logs the error and offers a retry that runs the whole command again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Extensions;
using JalvoTo.Models;
using JalvoTo.Properties;
using JalvoTo.Services.License;
using JalvoTo.Services.Logging;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels;
using Microsoft.Win32;
using NLog.Fluent;

namespace JalvoTo.Commands
{
    public class SaveFileCommand : ICommand
    {
        private readonly JalvoTo.Models.ApplicationSettingsModel _settings;
        private readonly ILicenseManager _licenseManager;
        private readonly IMediator _mediator;
        private readonly ICommand _chooseDefaultSaveFolderCommand;
        private readonly Func<JalvoToViewModel> _jalvoToViewModelFactory;
        private readonly IWindowService _windowService;

        public SaveFileCommand(ILicenseManager licenseManager, ApplicationSettingsModel settings, IMediator mediator, ChooseDefaultSaveFolderLocationCommand chooseDefaultSaveFolderLocationCommand, IWindowService windowService, Func<JalvoToViewModel> jalvoToViewModelFactory)
        {
            _windowService = windowService;
            _licenseManager = licenseManager;
            _settings = settings;
            _mediator = mediator;
            _chooseDefaultSaveFolderCommand = chooseDefaultSaveFolderLocationCommand;
            _jalvoToViewModelFactory = jalvoToViewModelFactory;
        }

        public void Execute(object parameter)
        {
            //Get the settings
            var dialog = new SaveFileDialog
            {
                Filter = Resources.Saved_Alkyracer_Files___ark____ark,
                FilterIndex = 1,
                InitialDirectory = _settings.Settings.SaveFolder,
            };
            
            // Recovery order: create the configured folder; if that fails, create and switch to
            // the default path; if that also fails, ask the user to choose a folder.
            if (!Directory.Exists(dialog.InitialDirectory))
            {
                //Try and create a directory
                if (!dialog.InitialDirectory.CreateDirectory())
                {
                    //We failed to make a directory, make them choose a new directory
                    if (!FileExtensions.GetDefaultSavePath().CreateDirectory())
                    {
                        // Passing null makes that command write to its own injected settings.
                        // Re-reading _settings below picks up the new choice only when both
                        // commands share the same settings instance.
                        _chooseDefaultSaveFolderCommand.Execute(null);
                        dialog.InitialDirectory = _settings.Settings.SaveFolder;
                    }
                    else
                    {
                        // The default path is stored and saved before the dialog is shown, so the
                        // reset persists even if the save itself is cancelled.
                        _settings.Settings.SaveFolder = FileExtensions.GetDefaultSavePath();
                        _settings.Save();
                        MessageBox.Show("We failed to read from your save folder. Your save folder has been reset", "Error.");
                        dialog.InitialDirectory = FileExtensions.GetDefaultSavePath();
                    }
                }
            }
            // The factory is called once per Execute, retries included, and the Calculation it
            // exposes is the object serialized below.
            var jalvoToViewModel = _jalvoToViewModelFactory();
            //Lets get our file name right here.
            var fileName = CreateFileName(jalvoToViewModel.Calculation.Track, jalvoToViewModel.Calculation.TrackEvent , jalvoToViewModel.Calculation.DateTime, jalvoToViewModel.Calculation.Comments);
            dialog.FileName = fileName;

            //Show the save view
            if (dialog.ShowDialog() == true)
            {
                var failed = false;
                try
                {
                    if (_licenseManager.IsLite())
                    {
                        // For lite licences, SetLiteValues runs on the calculation before it is
                        // written.
                        jalvoToViewModel.Calculation.SetLiteValues();
                    }

                    //Check if they changed anything
                    if (!dialog.FileName.Equals(fileName))
                    {
                        fileName = dialog.FileName;
                    }

                    //Since we saved the file, remove nozzle offsets
                    jalvoToViewModel.Calculation.FuelSystem.ApplyNozzleOffsetsPermanently();
                    
                    //Move the writer handling here
                    var writer = new XmlSerializer(typeof(EvterexRacerModel));
                    // FileMode.Create truncates an existing file, so saving over an earlier file
                    // replaces its whole contents.
                    using (var file = new FileStream(fileName, FileMode.Create))
                    {
                        writer.Serialize(file, jalvoToViewModel.Calculation);
                    }

                    // The event, LastFile and the settings save are reached only after the stream
                    // closes, so they are skipped when serialization throws.
                    _mediator.RaiseEvent(new SaveFileEventArgs());
                    _settings.Settings.LastFile = fileName;
                    _settings.Save();
                    failed = false;
                }
                catch (IOException ex)
                {
                    failed = true;
                    LoggingService.Logger.Log(NLog.LogLevel.Error).Message("Failed to open or save EvterexRacer file.")
                        .Exception(ex)
                        .Write();

                }
                catch (Exception ex)
                {
                    failed = true;
                    LoggingService.Logger.Log(NLog.LogLevel.Error).Message("Failed to open or save EvterexRacer file.")
                        .Exception(ex)
                        .Write();
                }

                // Answering Yes calls Execute recursively, which repeats the folder checks and the
                // dialog. Each further failure that is retried nests one more call.
                if (failed)
                {
                    //Could not open and save the EvterexRacer file, show them the file save location folder
                    var result_click = _windowService.ShowMessageBox(Resources.MessageBox_Could_Not_Save_File, Resources.MessageBox_Could_Not_Save_File_2, MessageBoxButton.YesNo);
                    if (result_click == MessageBoxResult.Yes)
                    {
                        Execute(parameter);
                    }
                }
            }
        }

        private static string CreateFileName(string track, string eventName, DateTime dateTime, string comments)
        {
            // The date part uses the "d-MMM-yy" pattern, with month names from the current
            // culture. The whole formatted string is then cleaned, not each field on its own.
            return CleanInvalidFilePathCharacters(string.Format(Resources.SaveFileCommand_CreateFileName_StringFormat_EvterexRacerSave, track, eventName, dateTime.ToString(@"d-MMM-yy"), comments));
        }

        private static string CleanInvalidFilePathCharacters(string filePath)
        {
            // Invalid file-name and invalid path characters are both stripped, so separators
            // disappear too: a fragment such as "A/B: C" becomes "AB C", and the result is always
            // a bare name with no folder part.
            var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            return invalidChars.Aggregate(filePath, (current, badChar) => current.Replace(badChar.ToString(CultureInfo.InvariantCulture), string.Empty));
        }
        
        public bool CanExecute(object parameter)
        {
            // Always enabled, and CanExecuteChanged is not raised in this class.
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
