namespace JalvoTo.ViewModels
{
    /// <summary>
    /// Marks a view model that validates its input fields.
    /// </summary>
    public interface IDataValidation
    {
    }
}
