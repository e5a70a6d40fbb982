/*
 * Window shown for an unhandled exception that lets the user send a JSON report of it to a
 * configured URL. The constructor copies the email and report URL from the settings and binds the
 * window to itself. The submit command runs on a background task with IsBusy set around the work.
 * It asks for confirmation when no email is given, then calls SubmitErrorReport, which posts the
 * JSON and counts a response containing "Created" as success.
 */
using JalvoTo.Commands;
using JalvoTo.Models;
using NLog;
using NLog.Layouts;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Net;
using System.IO;
using System.Windows.Input;

namespace JalvoTo.Views
{
    /// <summary>
    /// Interaction logic for UnhandledExceptionWindow.xaml
    /// </summary>
    public partial class UnhandledExceptionWindow : Window
    {
        public UnhandledExceptionWindow(ApplicationSettingsModel settings, ResendableExceptionModel exception)
        {
            InitializeComponent();
            Email = settings.Settings.Email;
            ErrorReportUrl = settings.Settings.ErrorReportUrl;
            ExceptionInfo = exception;
            // Binding to the window itself lets the XAML reach Email, JsonErrorDetail, IsBusy and
            // the commands directly.
            this.DataContext = this;
        }

        /// <summary>
        /// Registered as a dependency property so bound controls update when IsBusy changes; it
        /// defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool),
             typeof(UnhandledExceptionWindow), new PropertyMetadata(false));

        public string JsonErrorDetail
        {
            get
            {
                // Serialized again on every read, so it includes the Email copied into
                // ExceptionInfo just before submission.
                return Utilities.GetJsonString(ExceptionInfo);
            }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public ICommand SubmitErrorReportCommand
        {
            get
            {
                // A new command object is built each time the property is read.
                return new DelegateCommand(async cmdArg =>
                {
                    IsBusy = true;

                    await TaskEx.Run(async () =>
                    {
                        try
                        {
                            // With no email, the user must answer Yes to send anyway; any other
                            // answer returns without sending anything.
                            if (string.IsNullOrEmpty(this.Email))
                            {
                                if (MessageBox.Show(Properties.Resources.NoEmailErrorDetail, Properties.Resources.NoEmail, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                    return;
                            }
                            else
                            {
                                this.ExceptionInfo.Email = this.Email;
                            }


                            bool response = await SubmitErrorReport();

                            if (response)
                            {
                                MessageBox.Show(Properties.Resources.ErrorDetailSubmittedSuccessfully, Properties.Resources.Contact_Us, MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBox.Show(Properties.Resources.ErrorDetailSubmitFailed, Properties.Resources.FunctionServer, MessageBoxButton.OK);
                            }
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(Properties.Resources.ErrorDetailSubmitFailed2, Properties.Resources.FunctionServer, MessageBoxButton.OK);
                        }
                    });

                    // Reached once the background task ends, whether the report succeeded, failed,
                    // threw or was declined by the user.
                    IsBusy = false;
                });
            }
        }

        public ICommand CloseWindowCommand
        {
            get
            {
                return new DelegateCommand(cmdArg => { this.Close(); });
            }
        }

        public ICommand ViewLogFolderCommand
        {
            get
            {
                return new ViewLogFolderCommand();
            }
        }

        private async Task<bool> SubmitErrorReport()
        {
            bool result = false;

            try
            {
                //send result back to server
                var request = WebRequest.Create(ErrorReportUrl);
                // The timeout is in milliseconds, so 30000 allows thirty seconds.
                request.Timeout = 30000;
                request.Method = "POST";

                var postData = Encoding.UTF8.GetBytes(this.JsonErrorDetail);
                request.ContentType = "application/json";
                // The length is the UTF-8 byte count, not the character count; for example, "é"
                // counts as two bytes.
                request.ContentLength = postData.Length;
                var stream = request.GetRequestStream();

                stream.Write(postData, 0, postData.Length);
                // The request body must be fully written and the stream closed before the response
                // is requested.
                stream.Close();

                var response = await request.GetResponseAsync();
                using (var sReader = new StreamReader(response.GetResponseStream()))
                {
                    // Success rests only on the response body containing the text Created; any
                    // other body gives false.
                    if (sReader.ReadToEnd().Contains("Created"))
                        result = true;
                    else
                        result = false;
                }
            }
            catch (Exception)
            {
                // Network failures, timeouts and HTTP error statuses all end here as false instead
                // of reaching the caller.
                result = false;
            }

            return result;
        }

        public string Email { get; set; }
        private string ErrorReportUrl { get; set; }
        private ResendableExceptionModel ExceptionInfo { get; set; }
    }
}
