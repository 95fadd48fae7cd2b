namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    /// <summary>
    /// Exception thrown when a session is unable to be resolved.
    /// </summary>
    public class SessionResolutionException : Exception
    {
        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public SessionResolutionError Error { get; }

        /// <summary>
        /// Gets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        public string SessionId { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionResolutionException"/> class with a specified error message that describes the reason for the exception.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="message">The message.</param>
        public SessionResolutionException( SessionResolutionError error, string sessionId, string message ) : base( message )
        {
            // Error and SessionId are kept apart from the message so callers can branch on them
            // without parsing text.
            Error = error;
            SessionId = sessionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionResolutionException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SessionResolutionException( SessionResolutionError error, string sessionId, string message, Exception innerException ) : base( message, innerException )
        {
            // Same as the other constructor, also keeping the underlying cause as the inner
            // exception.
            Error = error;
            SessionId = sessionId;
        }
    }
}
