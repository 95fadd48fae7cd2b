namespace TALMEVIO.PersonalPrint.Service.Shared
{
}
