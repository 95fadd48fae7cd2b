/*
 * Base contract shared by the policy data and commands serializers, exposing only their file
 * format.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    public interface IPolicyFileSerializer
    {
        string FileFormat { get; }
    }
}
