namespace TALMEVIO.PersonalPrint.Service.Security
{
    public static class LoginIdProviderExtensions
    {
        /// <summary>
        /// The login id alone; null when no method determined one.
        /// </summary>
        public static async Task<string?> GetLoginIdAsync(this ILoginIdProvider provider, ActionRequiringRemoteAuth action, bool allowRetry = false)
        {
            var result = await provider.GetLoginIdResultAsync(action, allowRetry);
            return result.LoginId;
        }
    }
}
