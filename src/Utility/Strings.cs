/*
 * Fixed English texts for applying a licence code: a wait message, a window title, and a heading
 * and two messages for a successful application, all compile-time constants.
 */
namespace JalvoTo.Utility
{
    /// <summary>
    /// Texts shown while a licence code is applied.
    /// </summary>
    public static class Strings
    {
        public const string licensingviewmodel_wait = "Applying the licence, please wait...";

        public const string window_applylicence = "Apply Licence";

        public const string window_licensesuccess = "The licence has been applied.";

        public const string window_licensesuccess_heading = "Licence Applied";

        public const string window_licensesuccess_message = "Thank you. Your licence has been applied successfully.";
    }
}
