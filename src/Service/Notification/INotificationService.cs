/*
 * Contract for sending notifications, setting their interval in minutes, and starting or stopping
 * asynchronously.
 */
using System.Threading.Tasks;

namespace JalvoTo.Service.Notification
{
    public interface INotificationService
    {
        void SendNotification();

        void SetNotificationInterval(int intervalMinutes);

        Task StartAsync();

        Task StopAsync();
    }
}
