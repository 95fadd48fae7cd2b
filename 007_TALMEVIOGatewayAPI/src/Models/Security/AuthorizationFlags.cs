using System;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Packages up an arbitrary number of authorization flags, with the
    /// option of uint or string (hex) representations.
    /// </summary>
    public class AuthorizationFlags : HexAccessString
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationFlags"/> class.
        /// </summary>
        /// <param name="rawFlags">Raw integer flag values representing the authorization flags.</param>
        public AuthorizationFlags(params uint[] rawFlags) : base(rawFlags)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationFlags"/> class.
        /// </summary>
        /// <param name="str">String following the format of the authorization flags string
        /// specification (<c>"0-0"</c>).</param>
        public AuthorizationFlags(string str) : base(str)
        { }

        /// <summary>
        /// Constructor that sets first four byte flags explicitly
        /// </summary>
        /// <param name="auth1">First byte group</param>
        /// <param name="auth2">Second byte group</param>
        public AuthorizationFlags(SecurityGeneralAuthority auth1, SecurityGeneralAuthority2 auth2 = SecurityGeneralAuthority2.None) :
            base(new[] { (uint)auth1, (uint)auth2 })
        {

        }

        /// <summary>
        /// <para>
        /// This property contains the general authority value corresponding to
        /// the first 32 bits of the hex authorization sequence.
        /// </para>
        /// <para>
        /// If the flags value has been read from the TALMEVIO Central Gateway, this value matches
        /// the datastore for the Central Gateway authorization group and
        /// is a value of the following enumerants:
        /// </para>
        /// <list type="bullet">
        ///    <item>
        ///       <term>EDirectoryAuthorities</term>
        ///       <description>The general authority for eDirectory users</description>
        ///    </item>
        ///    <item>
        ///       <term>ActiveDirectoryAuthorities</term>
        ///       <description>The general authority for Active Directory users.</description>
        ///    </item>
        /// </list>
        /// <para>
        /// This value is represented as a discreet object because it has context
        /// beyond the raw flags value.  It can be used to specify rights for users
        /// generally, e.g. if the general authority for eDirectory users has the
        /// <see cref="SecurityGeneralAuthority.UseVpsxPrinters" /> value set, then any eDirectory
        /// user will be granted the right to print on VPSX printers.
        /// </para>
        /// </summary>
        /// <seealso cref="SecurityGeneralAuthority"/>
        public SecurityGeneralAuthority GeneralAuthority
        {
            get
            {
                // An empty flag array, such as one parsed from an empty string, means no authority
                // rather than an index error.
                if (RawFlags.Length == 0)
                    return SecurityGeneralAuthority.None;

                return (SecurityGeneralAuthority) RawFlags[0];
            }
        }

        /// <summary>
        /// <para>
        /// This property contains the second general authority value corresponding to
        /// the second 32 bits of the hex authorization sequence.
        /// </para>
        /// <para>
        /// If the flags value has been read from the TALMEVIO Central Gateway, this value matches
        /// the datastore for the Central Gateway authorization group and
        /// is a value of the following enumerants:
        /// </para>
        /// <list type="bullet">
        ///    <item>
        ///       <term>EDirectoryAuthorities</term>
        ///       <description>The general authority for eDirectory users</description>
        ///    </item>
        ///    <item>
        ///       <term>ActiveDirectoryAuthorities</term>
        ///       <description>The general authority for Active Directory users.</description>
        ///    </item>
        /// </list>
        /// <para>
        /// This value is represented as a discreet object because it has context
        /// beyond the raw flags value.  It can be used to specify rights for users
        /// generally, e.g. if the general authority for eDirectory users has the
        /// <see cref="SecurityGeneralAuthority.UseVpsxPrinters" /> value set, then any eDirectory
        /// user will be granted the right to print on VPSX printers.
        /// </para>
        /// </summary>
        /// <seealso cref="SecurityGeneralAuthority2"/>
        public SecurityGeneralAuthority2 GeneralAuthority2
        {
            get
            {
                // A one-word string such as "1f" carries no second word, so it is read as None.
                if (RawFlags.Length <= 1)
                    return SecurityGeneralAuthority2.None;

                // The raw word is cast without checking, so bits with no defined member survive
                // the cast.
                return (SecurityGeneralAuthority2) RawFlags[1];
            }
        }

        /// <summary>
        /// Converts the specified string into an authorization flags instance,
        /// and returns a value indicating whether the conversion successfully
        /// parsed the string or not.
        /// </summary>
        /// <param name="str">String to parse.</param>
        /// <param name="flags">Parsed flags.</param>
        public static bool TryParse(string str, out AuthorizationFlags flags)
        {
            if (TryParse(str, out uint[] parsedFlags, out _))
            {
                // A successful parse always yields a non-null array, which is empty for null or
                // empty input.
                flags = new AuthorizationFlags(parsedFlags);
                return true;
            }

            // Flags is null only when the method returns false.
            flags = null;
            return false;
        }
    }
}
