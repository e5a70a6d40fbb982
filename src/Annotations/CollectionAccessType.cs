/*
 * Bit flags for collection access, where UpdatedContent equals 6 and so includes
 * ModifyExistingContent's bit.
 */
using System;

namespace JalvoTo.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4
    }
}
