/*
 * One constant: the message text for a missing licence code.
 */
namespace JalvoTo.Properties
{
    public static class Tooltips
    {
        public const string MC_JALVOTO_STARTUP_LICENSEMISSING_MESSAGE = "No licence code has been entered. The application will now close.";
    }
}
