namespace JalvoTo.Extensions
{
    /// <summary>
    /// Gives the Resources text for a key.
    /// </summary>
    public static class TranslateExtension
    {
        /// <summary>
        /// A key with no entry gives the key itself, so a missing text shows its name.
        /// </summary>
        public static string GetString(string key)
        {
            return Properties.Resources.ResourceManager.GetString(key) ?? key;
        }
    }
}
