namespace JalvoTo.ViewModels
{
    /// <summary>
    /// Marks a view model that can be the root of the main window.
    /// </summary>
    public interface IShell
    {
    }
}
