using System;

namespace JalvoTo.Models
{
    /// <summary>
    /// Marks a view model result property; BaseViewModel.UpdateReadonlyProperties refreshes these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyPropertyAttribute : Attribute
    {
    }
}
