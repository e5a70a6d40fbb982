namespace JalvoTo.ViewModels
{
    /// <summary>
    /// Marks a type meant to have one shared instance.
    /// </summary>
    public interface ISingleInstance
    {
    }
}
