/*
 * Command that lets the user pick a .txt licence backup and loads the file's full text into the
 * license code field of the view model passed as the parameter.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Commands.Licensing
{
    public class LoadLicenseFromFileCommand : ICommand
    {
        public void Execute(object parameter)
        {
            var viewModel = (LicensingViewModel) parameter;

            var openDialog = new OpenFileDialog {Filter = "Licence Backup (*.txt)|*.txt"};

            // Cancelling the dialog leaves the current license code untouched.
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                // The using block disposes the reader once the whole file has been read.
                using (var sr = File.OpenText(openDialog.FileName))
                {
                    viewModel.txtLicenseCode = sr.ReadToEnd();
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
