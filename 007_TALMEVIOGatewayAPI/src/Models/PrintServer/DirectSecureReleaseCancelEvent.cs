/*
 * Identifies a cancel by job GlobalId, personal queue and device.
 */
namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DirectSecureReleaseCancelEvent
{
    public string GlobalId { get; set; }

    public string PersonalQ { get; set; }

    public string DeviceId { get; set; }
}
