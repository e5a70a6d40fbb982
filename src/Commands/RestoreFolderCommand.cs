/*
 * After a yes/no confirmation, copies the top-level .ark files from a folder the user picks into
 * the current save folder, then reports success or failure in a message box. The settings are only
 * read for the destination and are never changed or saved here.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using JalvoTo.Extensions;
using JalvoTo.Models;
using JalvoTo.Service.Window;

namespace JalvoTo.Commands
{
    public class RestoreFolderCommand : ICommand
    {
        private readonly ApplicationSettingsModel _settings;
        private readonly IWindowService _windowService;

        public RestoreFolderCommand(ApplicationSettingsModel settings, IWindowService windowService)
        {
            _settings = settings;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            using var fbd = new FolderBrowserDialog { Description = @"Choose Save Folder" };
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                // The source path appears in the message box caption, not in its message text.
                var copyData = _windowService.ShowMessageBox("Would you like to copy files to your current save folder?", string.Format("Copy Files from:\n{0}", fbd.SelectedPath), MessageBoxButton.YesNo);
                if (copyData == MessageBoxResult.Yes)
                {
                    // Path.Combine with a single argument returns that path unchanged. The
                    // destination is whatever SaveFolder holds at the moment the command runs.
                    if (CopyFiles(Path.Combine(fbd.SelectedPath), _settings.Settings.SaveFolder))
                    {
                        _windowService.ShowMessageBox("Files successfully copied", "Successfully Copied");
                    }
                    else
                    {
                        _windowService.ShowMessageBox("Something went wrong and we couldn't copy your files.", "Didn't make it");
                    }
                }
            }
        }

        //Copies all the alkyracer files over to the save folder, overwriting existing ones
        private bool CopyFiles(string fromFolder, string toFolder)
        {
            // Only top-level files are copied, and the ordinal extension match skips names ending
            // in ".ARK". Returns false from the access check or when a copy fails.
            if (!toFolder.UserHasAccess() || !fromFolder.UserHasAccess()) return false;
            var saveFiles = Directory.GetFiles(fromFolder).Where(x => Path.GetExtension(x) == ".ark");
            foreach (var file in saveFiles)
            {
                var destFile = Path.Combine(toFolder, Path.GetFileName(file));
                try
                {
                    // The overwrite flag is true, so same-named files already in the save folder
                    // are replaced.
                    File.Copy(file, destFile, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // A failed copy ends the loop at once. Earlier copies are kept, so a partial
                    // restore is reported with the failure message.
                    return false;
                }
            }

            return true;
        }

        public bool CanExecute(object parameter)
        {
            // Always executable, and CanExecuteChanged is not raised in this class.
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
