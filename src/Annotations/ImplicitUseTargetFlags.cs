/*
 * Bit flags for implicit use targets: Default equals Itself, and WithMembers is 3.
 */
using System;

namespace JalvoTo.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
