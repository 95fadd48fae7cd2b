using System;

namespace TALMEVIO.IPP
{
    internal static class Utils
    {
        /// <summary>
        /// Return the user name of the person currently logged in.
        /// </summary>
        /// <returns>A string representing the user name</returns>
        public static string GetCurrentUser()
        {
            // Gives the account the process runs under, which is not always the interactive user.
            return Environment.UserName;
        }
    }
}
