namespace TALMEVIO.PersonalPrint.Service.Configuration
{
    /// <summary>
    /// Specifies the user authentication method to use.
    /// </summary>
    public enum AuthenticationMethod
    {
        /// <summary>No associated PrintServer for user authentication</summary>
        None = 0,
        /// <summary>User login ID is authenticated via ServerX</summary>
        ServerX = 1,
        /// <summary>User login ID is authenticated via Director</summary>
        Director = 2,
        /// <summary>User login ID is authenticated via Gateway</summary>
        Gateway = 3
    }
}
