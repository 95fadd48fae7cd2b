/*
 * Active Directory settings, currently only the default domain DNS name.
 */
namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public class ActiveDirectoryConfiguration
    {
        public string DefaultDomainDnsName { get; set; }
    }
}
