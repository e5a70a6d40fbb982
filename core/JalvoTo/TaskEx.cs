using System;
using System.Threading.Tasks;

namespace JalvoTo
{
    /// <summary>
    /// The TaskEx calls the code makes, handed on to Task.
    /// </summary>
    public static class TaskEx
    {
        public static Task<T> Run<T>(Func<T> function)
        {
            return Task.Run(function);
        }

        public static Task Run(Func<Task> function)
        {
            return Task.Run(function);
        }

        public static Task<T> FromResult<T>(T result)
        {
            return Task.FromResult(result);
        }
    }
}
