namespace TALMEVIO.PersonalPrint.Service.Security
{
    /// <summary>
    /// TalmevioLoginId is -1, so the default value 0 is JwtClaim, not TalmevioLoginId.
    /// </summary>
    public enum LoginIdMethodType
    {
        TalmevioLoginId = -1, JwtClaim = 0, WindowsRegistry = 1, MacDefaults = 2, File = 3, WindowsUserPrincipalName = 4, Username = 5, WindowsDownLevelLogonName = 6, SpecifiedLoginId = 7
    }
}
