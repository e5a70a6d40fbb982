using System;
using System.Windows.Markup;

namespace JalvoTo.Extensions
{
    /// <summary>
    /// Gives the Resources text for a key in XAML, e.g. {ext:Translate Register_MenuItem}.
    /// </summary>
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetString(Key);
        }

        /// <summary>
        /// A key with no entry gives the key itself, so a missing text shows its name.
        /// </summary>
        public static string GetString(string key)
        {
            return Properties.Resources.ResourceManager.GetString(key) ?? key;
        }
    }
}
