/*
 * Deserialized payload of a notification call; ValidateNotification rejects a blank Id or Type.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class EomNotificationMessage
{
    public string Id { get; set; }
    public string Type { get; set; }
}
