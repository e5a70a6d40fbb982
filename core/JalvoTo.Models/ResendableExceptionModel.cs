using System;

namespace JalvoTo.Models
{
    /// <summary>
    /// An unhandled exception as the error report sends it, with the user's e-mail.
    /// </summary>
    public class ResendableExceptionModel
    {
        public ResendableExceptionModel(Exception exception)
        {
            ExceptionType = exception.GetType().FullName;
            Message = exception.Message;
            Details = exception.ToString();
        }

        public string Email { get; set; }

        public string ExceptionType { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The full text of the exception, inner exceptions and stack traces included.
        /// </summary>
        public string Details { get; set; }
    }
}
