/*
 * Bit flags for kinds of implicit use, combinable with bitwise OR.
 */
using System;

namespace JalvoTo.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 7: Access, Assign and the fixed-constructor flag, without the value 8.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8,
    }
}
