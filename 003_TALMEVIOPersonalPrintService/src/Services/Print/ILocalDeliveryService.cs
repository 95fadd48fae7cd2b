/*
 * Prints a file at a path to a named printer under a title and reports stream progress.
 * LocalDeliveryError lists failure kinds, with FileNotFound as the zero default.
 */
using System;
using System.Threading.Tasks;
using TALMEVIO.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public enum LocalDeliveryError
    {
        FileNotFound,
        PrinterNotFound,
        InvalidFileFormat,
        CommunicationError,
        PrintError,
        UnknownError
    }

    public interface ILocalDeliveryService
    {
        Task PrintAsync(string path, string printer, string title, IProgress<StreamProgress> progress);
    }
}
