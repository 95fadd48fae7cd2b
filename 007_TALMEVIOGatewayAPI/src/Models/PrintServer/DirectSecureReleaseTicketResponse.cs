/*
 * Ticket returned for a direct secure release, naming the user, personal queue, job and device
 * with its queue and retain times.
 */
namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class DirectSecureReleaseTicketResponse
{
    public string User { get; set; }

    public string PersonalQ { get; set; }

    public string GlobalId { get; set; }

    public string DeviceId { get; set; }

    public int QTime { get; set; }

    public int Retain { get; set; }

    public string Ticket { get; set; }
}
