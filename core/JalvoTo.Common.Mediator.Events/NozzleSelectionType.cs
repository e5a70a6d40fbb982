namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Which nozzle list a NozzleSelectionChangedEventArgs is about.
    /// </summary>
    public enum NozzleSelectionType
    {
        Injector,
        Primary,
        Secondary
    }
}
