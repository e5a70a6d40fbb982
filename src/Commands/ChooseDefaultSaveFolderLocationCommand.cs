/*
 * Lets the user pick a new default save folder, showing the folder dialog again until an
 * accessible folder is chosen or the dialog is cancelled. On a valid choice it writes the path
 * into the settings. If the folder really changed, it passes the old and new paths to a helper
 * that may offer to copy the top-level .ark files across. Only after that does it raise the
 * SaveFolder change notification and save the settings, so nothing is persisted until the user has
 * answered any copy prompt.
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
    public class ChooseDefaultSaveFolderLocationCommand : ICommand
    {
        private readonly IWindowService _windowService;
        private readonly ApplicationSettingsModel _settings;

        public ChooseDefaultSaveFolderLocationCommand(ApplicationSettingsModel settings, IWindowService windowService)
        {
            _settings = settings;
            _windowService = windowService;
        }

        private bool _hasCancelled;

        public bool HasCancelled
        {
            get => _hasCancelled;
            private set { _hasCancelled = value; }
        }

        /// <summary>
        /// Execute this button command. Chooses the default save folder location.
        /// </summary>
        /// <param name="parameter">ApplicationSettingsModel settings</param>
        public void Execute(object parameter)
        {
            // Each pass shows a fresh dialog. The loop ends only when the dialog is cancelled or
            // an accessible folder has been stored; an inaccessible choice shows a message and
            // loops again.
            while (true)
            {
                using var fbd = new FolderBrowserDialog {Description = "Choose Save Folder"};
                if (fbd.ShowDialog() != DialogResult.OK) break;
                if (fbd.SelectedPath.UserHasAccess())
                {
                    // The old folder is read from the injected settings before anything is
                    // assigned, so it still holds the previous path even when parameter is that
                    // same object.
                    var oldSaveFolder = _settings.Settings.SaveFolder;
                    // A null parameter falls back to the injected settings. A non-null parameter
                    // of another type makes the cast throw InvalidCastException.
                    var settings = (ApplicationSettingsModel) parameter ?? _settings;
                    settings.Settings.SaveFolder = fbd.SelectedPath;

                    // With no previous folder, or the same folder chosen again, there is nothing to
                    // offer to copy.
                    if (!string.IsNullOrEmpty(oldSaveFolder) && !string.Equals(Path.GetFullPath(oldSaveFolder), Path.GetFullPath(fbd.SelectedPath), StringComparison.OrdinalIgnoreCase))
                    {
                        MoveToNewFolder(oldSaveFolder, fbd.SelectedPath);
                    }

                    // The notification is raised explicitly, after any copy prompt, and the
                    // settings are saved right after it.
                    settings.Settings.OnPropertyChanged(nameof(settings.Settings.SaveFolder));
                    settings.Save();
                    break;
                }

                //Make them choose again
                _windowService.ShowMessageBox("We don't have access to that folder, please choose another.", "No Access");
            }
        }

        

        //Offers to copy the saved files from the old folder to the new folder.
        private void MoveToNewFolder(string oldPath, string newPath)
        {
            // Returns without a prompt when the old folder can't be accessed or holds no .ark
            // files, so the user is only asked when there is something to copy.
            if (!oldPath.UserHasAccess()) return;
            // The extension match is an ordinal, case-sensitive compare on top-level files only,
            // so names ending in ".ARK" and files in subfolders are ignored.
            var saveFiles = Directory.GetFiles(oldPath).Where(x => Path.GetExtension(x) == ".ark");
            if (!saveFiles.Any()) return;
            var copyData = _windowService.ShowMessageBox("You've changed the default folder location from:\n" + oldPath + "\nto\n" + newPath + "\n\nDo you would like the current files to be copied to the new save folder location?\n\n(EvterexRacer may open files from the old file location)", "Copy Files", MessageBoxButton.YesNo);
            if (copyData == MessageBoxResult.Yes)
            {
                // Files are copied, not moved, so the originals stay in the old folder whatever
                // the outcome.
                if (CopyAllFiles(oldPath, newPath))
                {
                    _windowService.ShowMessageBox("Success, files should be moved.", "Successfully Moved");
                }
                else
                {
                    _windowService.ShowMessageBox("HMMMM, something went wrong and we couldn't delete/copy your files.", "Didn't make it");
                }
            }
        }

        //Copies all the alkyracer files over to the new folder, overwriting existing ones
        private bool CopyAllFiles(string fromFolder, string toFolder)
        {
            // Nothing is deleted here. Returns false from the access check or when a copy fails.
            if (!toFolder.UserHasAccess() || !fromFolder.UserHasAccess()) return false;
            var saveFiles = Directory.GetFiles(fromFolder).Where(x => Path.GetExtension(x) == ".ark");
            foreach (var file in saveFiles)
            {
                // The destination keeps the source file name, and the true overwrite flag replaces
                // any same-named file already in the new folder.
                var destFile = Path.Combine(toFolder, Path.GetFileName(file));
                try
                {
                    File.Copy(file, destFile, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // The first failing copy ends the loop. Files copied before it stay in the
                    // destination, so a partial copy is reported as a failure.
                    return false;
                }
            }

            return true;
        }
        public bool CanExecute(object parameter)
        {
            // Always enabled, and CanExecuteChanged is never raised in this class.
            return true;
        }

        public event EventHandler CanExecuteChanged;

    }
}
