/*
 * A string value tagged with the privacy type it contains. Get returns the value unchanged when
 * the allowed flags cover that type, and otherwise passes it to a redactor. Each subclass fixes
 * one PrivateDataType1 flag and can start empty or with a value, and Set replaces the value later.
 */
namespace TALMEVIO.Gateway.API.Models.Privacy;

public abstract class PrivateDataString
{
    private string _data;
    private readonly PrivacyFlags _typesPresent;

    protected PrivateDataString(string data, PrivacyFlags typesPresent)
    {
        _data = data;
        _typesPresent = typesPresent;
    }

    public void Set(string data) => _data = data;
    public string Get(PrivacyFlags typesAllowed, IPrivateDataRedactor redactor = null)
    {
        // Null or empty data is returned as is, without consulting the flags or the redactor.
        if (string.IsNullOrEmpty(_data))
            return _data;

        // HasFlags is called on typesAllowed, so a null typesAllowed throws once the data is
        // non-empty.
        if (typesAllowed.HasFlags(_typesPresent))
            return _data;

        // Without a redactor, the result is null, so disallowed data comes back as null. With
        // ConstantPrivateDataRedactor, its fixed replacement comes back instead.
        return redactor?.Redact(this, _data);
    }
}

public class UserSubjectIdString : PrivateDataString
{
    /// <summary>
    /// The parameterless constructors leave the value null, so Get returns null until Set is
    /// called.
    /// </summary>
    public UserSubjectIdString() : base(null, new PrivacyFlags(PrivateDataType1.UserSubjectId)) { }
    public UserSubjectIdString(string data) : base(data, new PrivacyFlags(PrivateDataType1.UserSubjectId)) { }
}
public class UsernameString : PrivateDataString
{
    public UsernameString() : base(null, new PrivacyFlags(PrivateDataType1.Username)) { }
    public UsernameString(string data) : base(data, new PrivacyFlags(PrivateDataType1.Username)) { }
}
public class UserDisplayNameString : PrivateDataString
{
    public UserDisplayNameString() : base(null, new PrivacyFlags(PrivateDataType1.UserDisplayName)) { }
    public UserDisplayNameString(string data) : base(data, new PrivacyFlags(PrivateDataType1.UserDisplayName)) { }
}
public class UserProviderIdString : PrivateDataString
{
    public UserProviderIdString() : base(null, new PrivacyFlags(PrivateDataType1.UserProviderId)) { }
    public UserProviderIdString(string data) : base(data, new PrivacyFlags(PrivateDataType1.UserProviderId)) { }
}
public class EmailAddressString : PrivateDataString
{
    public EmailAddressString() : base(null, new PrivacyFlags(PrivateDataType1.EmailAddress)) { }
    public EmailAddressString(string data) : base(data, new PrivacyFlags(PrivateDataType1.EmailAddress)) { }
}
public class IpAddressString : PrivateDataString
{
    public IpAddressString() : base(null, new PrivacyFlags(PrivateDataType1.IpAddress)) { }
    public IpAddressString(string data) : base(data, new PrivacyFlags(PrivateDataType1.IpAddress)) { }
}
public class HostnameString : PrivateDataString
{
    public HostnameString() : base(null, new PrivacyFlags(PrivateDataType1.Hostname)) { }
    public HostnameString(string data) : base(data, new PrivacyFlags(PrivateDataType1.Hostname)) { }
}
