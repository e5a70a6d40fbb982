using System;

namespace JalvoTo.Models
{
    /// <summary>
    /// Marks a view model input property; BaseViewModel.UpdateWriteableProperties refreshes these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WriteablePropertyAttribute : Attribute
    {
    }
}
