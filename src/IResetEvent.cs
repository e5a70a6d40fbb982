/*
 * Contract exposing a single parameterless Reset operation.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace JalvoTo
{
    public interface IResetEvent
    {
        void Reset();
    }
}
