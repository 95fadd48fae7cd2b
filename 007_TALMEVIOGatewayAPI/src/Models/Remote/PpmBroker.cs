/*
 * Models for remote networks and their PPM broker registrations. A PpmBroker links a device to a
 * network along with request and review details, and a RemoteNetwork holds its brokers. The
 * filter, add and update types carry query and edit input. PpmBroker and RemoteNetwork point at
 * each other, which is why the back reference is kept out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Models.Generic;
using TALMEVIO.Gateway.API.Models.Logins;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models.Remote;

public class PpmBroker
{
    public string DeviceId { get; set; }

    public DeviceLogin Device { get; set; }

    public string Requester { get; set; }
    public DateTime RequestedAt { get; set; }
    public bool IsPending { get; set; }
    public bool IsApproved { get; set; }

    public DateTime? ReviewedAt { get; set; }
    public string Reviewer { get; set; }

    public string Reason { get; set; }

    /// <summary>
    /// The network name is held as a plain string beside the RemoteNetwork object.
    /// </summary>
    public string Network { get; set; }

    /// <remarks>Ignored from serialization to break endless recursion.</remarks>
    [JsonIgnore]
    public RemoteNetwork RemoteNetwork { get; set; }
}

public class PpmBrokerFilter : PagingInfo
{
    /// <summary>
    /// By default only pending registrations are included, and approved or rejected ones must be
    /// asked for.
    /// </summary>
    public bool IncludePending { get; set; } = true;
    public bool IncludeApproved { get; set; }
    public bool IncludeRejected { get; set; }

    /// <remarks>
    /// It is safe to put this here at this time.
    /// At the time this code was written, the Remote Network name was specifically handled so no injection could occur.
    /// </remarks>
    [Unrestricted("This value will be matched against a valid PPM Broker on use")]
    public string Network { get; set; }

    [Unrestricted("This is a free-form search against multiple fields. It is checked against valid values in the database.")]
    public string Search { get; set; }

    /// <summary>
    /// These two helpers name the edge cases of the three include flags: with none set nothing is
    /// selected, and with all set every status is selected.
    /// </summary>
    public bool IsNothingRequested() => !IncludePending && !IncludeApproved && !IncludeRejected;
    public bool IsEverythingRequested() => IncludePending && IncludeApproved && IncludeRejected;
}

public class PpmBrokerRegistrationUpdate
{
    public bool IsApproved { get; set; }

    [Unrestricted("There are no constraints on the value of Reviewer")]
    public string Reviewer { get; set; }

    [Unrestricted("There are no constraints on the value of network")]
    public string Network { get; set; }

    [Unrestricted("There are no constraints on the value of Reason")]
    public string Reason { get; set; }
}

public class RemoteNetwork
{
    public string Name { get; set; }

    /// <summary>
    /// Kept out of JSON and filled by Normalized for lookups.
    /// </summary>
    [JsonIgnore]public string NormalizedName { get; set; }
    public string Description { get; set; }
    public ICollection<PpmBroker> PpmBrokers { get; set; }

    /// <summary>
    /// Upper-cases Name in place with the invariant culture, copies it into NormalizedName and
    /// returns the same instance for chaining. A null Name throws here.
    /// </summary>
    public RemoteNetwork Normalized()
    {
        NormalizedName = Name = Name.ToUpperInvariant();
        return this;
    }
}

public class RemoteNetworkAdd
{
    [Unrestricted("There are no constraints on the name of a network")]
    public string Name { get; set; }

    [Unrestricted("There are no constraints on the description of a network")]
    public string Description { get; set; }
}

public class RemoteNetworkFilter : PagingInfo
{
    [Unrestricted("There are no constraints on the value of Search. It is checked against the database on use.")]
    public string Search { get; set; }
    public bool Active { get; set; }
}

public class RemoteNetworkUpdate
{
    [Unrestricted("There are no constraints on the value of Description")]
    public string Description { get; set; }
}
