using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Http
{
}
