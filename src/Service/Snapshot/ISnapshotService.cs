/*
 * Contract that asynchronously saves a snapshot for a given time and returns a string.
 */
using System;
using System.Threading.Tasks;

namespace JalvoTo.Service.Snapshot
{
    public interface ISnapshotService
    {
        Task<string> SaveSnapshot(DateTime snapshotDateTime);
    }
}
