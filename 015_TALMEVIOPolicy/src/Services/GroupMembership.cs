/*
 * A process-wide slot for the provider that resolves a job's user groups; Use installs it and
 * GetUserGroups queries it, returning an empty list when no provider is set or the provider
 * returns null.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Services
{
	public class GroupMembership
	{
		private static readonly object _sync = new object();
		/// <summary>
		/// Volatile so a provider installed on one thread is seen by readers that do not take the
		/// lock.
		/// </summary>
		private static volatile IGroupMembershipProvider _provider;
		
		public static void Use(IGroupMembershipProvider provider_)
		{
			if (provider_ == null)
			{
				throw new ArgumentNullException("provider_", "Group membership provider cannot be null.");
			}
			
			lock (_sync)
			{
				_provider = provider_;
			}
		}

		private static IGroupMembershipProvider Provider
		{
			get { return _provider; }
		}
		
		public static List<string> GetUserGroups(IJobMetadata job)
		{
			return Provider?.GetUserGroupMembership(job) ?? new List<string>();
		}
	}
}
