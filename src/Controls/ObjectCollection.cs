/*
 * Observable collection of untyped objects, for binding lists of mixed items.
 */
using System.Collections.ObjectModel;

namespace JalvoTo.Controls
{
    public class ObjectCollection : ObservableCollection<object>
    {
    }
}
