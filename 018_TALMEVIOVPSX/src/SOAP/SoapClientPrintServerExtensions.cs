using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.VPSX.SOAP
{
    /// <summary>
    /// Provides high-level convenience methods for <see cref="ISoapClient"/> to work with Print Server SOAP operations,
    /// including retrieving print servers, keys, drivers, locations, users, groups, and log records.
    /// </summary>
    public static class SoapClientPrintServerExtensions
    {
        #region Server
        /// <summary>
        /// Gets a list of Print Servers from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="printServerId">The specific Print Server ID to query. If null, all Print Servers are returned.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="VPS"/> objects representing Print Servers.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static Task<List<VPS>> GetPrintServersAsync(this ISoapClient client, Uri uri, string? printServerId = null, CancellationToken cancellationToken = default)
            => GetPrintServersAsync(client, uri, new VPS_VPSList { VPSID = printServerId }, cancellationToken);

        /// <summary>
        /// Gets a list of Print Servers from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="VPS_VPSList"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="VPS"/> objects representing Print Servers.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<VPS>> GetPrintServersAsync(this ISoapClient client, Uri uri, VPS_VPSList request, CancellationToken cancellationToken = default)
        {
            var response = await client.SendRequestAsync<VPS_VPSList, VPS_VPSListResponse>(uri, request, cancellationToken);
            // A null response, or a null VPSList in the response, yields null rather than an empty
            // list.
            return response?.VPSList?.Select(ConvertPrintServer).ToList();
        }

        /// <summary>
        /// Field-by-field copy from the wire struct to the public model, with VPSID becoming ID.
        /// Any field added to VLST_Struct has to be added here as well, or it is silently dropped.
        /// </summary>
        static VPS ConvertPrintServer(VLST_Struct v) => new()
        {
            ID = v.VPSID,
            Status = v.Status,
            StatusFlags = v.StatusFlags,
            Version = v.Version,
            Release = v.Release,
            Fix = v.Fix,
            Mod = v.Mod,
            InitTime = v.InitTime,
            Description = v.Description,
            Message = v.Message,
            SpoolSpace = v.SpoolSpace
        };

        /// <summary>
        /// Gets a list of Print Server keys from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="printServerId">The specific Print Server ID to query. If null, all Print Server keys are returned.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="VPSKey"/> objects representing Print Server keys.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static Task<List<VPSKey>> GetPrintServerKeysAsync(this ISoapClient client, Uri uri, string? printServerId = null, CancellationToken cancellationToken = default)
            => GetPrintServerKeysAsync(client, uri, new VPSX_SystemKeys { VPSID = printServerId }, cancellationToken);

        /// <summary>
        /// Gets a list of Print Server keys from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="VPSX_SystemKeys"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="VPSKey"/> objects representing Print Server keys.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<VPSKey>> GetPrintServerKeysAsync(this ISoapClient client, Uri uri, VPSX_SystemKeys request, CancellationToken cancellationToken = default)
        {
            var response = await client.SendRequestAsync<VPSX_SystemKeys, VPSX_SystemKeysResponse>(uri, request, cancellationToken);
            // A null response, or a null VPSKeys in the response, yields null rather than an empty
            // list.
            return response?.VPSKeys?.Select(ConvertKey).ToList();
        }

        /// <summary>
        /// Field-by-field copy of a key struct. Any field added to VKEY_Struct has to be added here
        /// as well, or it is silently dropped.
        /// </summary>
        static VPSKey ConvertKey(VKEY_Struct k) => new()
        {
            Index = k.Index,
            Name = k.Name,
            Platform = k.Platform,
            Message = k.Message,
            Type = k.Type,
            Count = k.Count,
            Expiration = k.Expiration,
            Available = k.Available,
            Used = k.Used,
            Licensed = k.Licensed,
            ProdId = k.ProdId,
            ProdNum = k.ProdNum,
            MigrationWarning = k.MigrationWarning
        };

        /// <summary>
        /// Gets a list of drivers from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="printServerId">The specific Print Server ID to query. If null, all drivers are returned.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="Driver"/> objects representing drivers.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<Driver>> GetDriversAsync(this ISoapClient client, Uri uri, string? printServerId = null, CancellationToken cancellationToken = default)
        {
            var request = new VPSX_DriverList { VPSID = printServerId };
            // Unlike the overload that takes a request, this one goes through GetAllItemsAsync
            // with the same converter, so both paths produce identical Driver objects.
            return await client.GetAllItemsAsync<VPSX_DriverList, VPSX_DriverListResponse, Driver, PDRV_Struct>(uri, request, ConvertDriver, cancellationToken);
        }

        /// <summary>
        /// Gets a list of drivers from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="VPSX_DriverList"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="Driver"/> objects representing drivers.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<Driver>> GetDriversAsync(this ISoapClient client, Uri uri, VPSX_DriverList request, CancellationToken cancellationToken = default)
        {
            var response = await client.SendRequestAsync<VPSX_DriverList, VPSX_DriverListResponse>(uri, request, cancellationToken);
            // A single request is sent and only that response is converted. A null response, or a
            // null DrvList, yields null.
            return response?.DrvList?.Select(ConvertDriver).ToList();
        }

        /// <summary>
        /// Field-by-field copy of a driver struct. Any field added to PDRV_Struct has to be added
        /// here as well, or it is silently dropped.
        /// </summary>
        static Driver ConvertDriver(PDRV_Struct d) => new()
        {
            Model = d.Model,
            Manufacturer = d.Manufacturer,
            Options = d.Options,
            Version = d.Version,
            Platform = d.Platform,
            InstallVersions = d.InstallVersions,
            DriverOptions = d.DriverOptions,
            Language = d.Language,
            UserID = d.UserID,
            Host = d.Host,
            UploadTime = d.UploadTime,
            Size = d.Size,
            Key = d.Key
        };
        #endregion

        #region Log Records
        /// <summary>
        /// Shared body for both log browse calls. It relies on the BaseLogBrowse and
        /// BaseLogBrowseResponse constraints so that one copy routine serves the security-server
        /// and print-server variants.
        /// </summary>
        static async Task<LogRecordList> GetLogRecordsAsync<TRequest, TResponse>(this ISoapClient client, Uri uri, TRequest request, CancellationToken cancellationToken = default)
            where TRequest : BaseLogBrowse
            where TResponse : BaseLogBrowseResponse
        {
            var response = await client.SendRequestAsync<TRequest, TResponse>(uri, request, cancellationToken);
            var result = new LogRecordList();
            // A null response gives an empty LogRecordList rather than null, so callers of the log
            // methods always get an object back.
            if (response == null) return result;
            result.Result = response.Result;
            result.LogFile = response.LogFile;
            result.FirstLine = response.FirstLine;
            result.LastLine = response.LastLine;
            result.TotalLines = response.TotalLines;
            // The records are appended in the order the server returned them. Line keeps each
            // record's line number in the log file, which can be compared with FirstLine, LastLine
            // and TotalLines.
            result.LogRecords.AddRange(response.LogRecs.Select(r => new LogRecord { Line = r.Line, Type = r.Type, Record = r.Record }));
            return result;
        }

        /// <summary>
        /// Gets log records from the Security Server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="Server_LogBrowse"/> request object with filter and paging options.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A <see cref="LogRecordList"/> containing the log records.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<LogRecordList> GetSecurityServerLogRecordsAsync(this ISoapClient client, Uri uri, Server_LogBrowse? request = null, CancellationToken cancellationToken = default)
        {
            // A missing request is replaced with a default one, so the call still goes out with no
            // filter or paging options set.
            request ??= new Server_LogBrowse();
            return await client.GetLogRecordsAsync<Server_LogBrowse, Server_LogBrowseResponse>(uri, request, cancellationToken);
        }

        /// <summary>
        /// Gets log records from a Print Server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="VPSX_LogBrowse"/> request object with filter and paging options.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A <see cref="LogRecordList"/> containing the log records.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<LogRecordList> GetPrintServerLogRecordsAsync(this ISoapClient client, Uri uri, VPSX_LogBrowse? request = null, CancellationToken cancellationToken = default)
        {
            // A missing request is replaced with a default one, so the call still goes out with no
            // filter or paging options set.
            request ??= new VPSX_LogBrowse();
            return await client.GetLogRecordsAsync<VPSX_LogBrowse, VPSX_LogBrowseResponse>(uri, request, cancellationToken);
        }
        #endregion

        #region Locations
        /// <summary>
        /// Gets a list of locations from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="parent">The parent location containing the locations to retrieve. If null, returns all locations.</param>
        /// <param name="userName">The user name of the user for private locations, if any.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="Location"/> objects matching the specified criteria.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<Location>> GetLocationsAsync(this ISoapClient client, Uri uri, string? parent = null, string? userName = null, CancellationToken cancellationToken = default)
        {
            var request = new VPS_GetLocations()
            {
                Location = parent,
                UserName = userName
            };
            // Goes through GetAllItemsAsync, whereas the overload taking a request sends a single
            // request.
            return await client.GetAllItemsAsync<VPS_GetLocations, VPS_GetLocationsResponse, Location, LCLST_Struct>(uri, request, ConvertLocation, cancellationToken);
        }

        /// <summary>
        /// Gets a list of locations from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="VPS_GetLocations"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="Location"/> objects matching the specified criteria.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<Location>> GetLocationsAsync(this ISoapClient client, Uri uri, VPS_GetLocations request, CancellationToken cancellationToken = default)
        {
            // A null request is replaced with an empty one, so it is sent with neither a parent
            // location nor a user name.
            request ??= new VPS_GetLocations();
            var response = await client.SendRequestAsync<VPS_GetLocations, VPS_GetLocationsResponse>(uri, request, cancellationToken);
            // A null response, or a null Locations in the response, yields null.
            return response?.Locations?.Select(ConvertLocation).ToList();
        }

        /// <summary>
        /// Loc is mapped to Name. Child is carried over unchanged from the struct.
        /// </summary>
        static Location ConvertLocation(LCLST_Struct l) => new()
        {
            Name = l.Loc,
            Child = l.Child
        };
        #endregion

        #region Users and Groups
        /// <summary>
        /// Gets a list of users from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="userId">The user ID to query. If null, returns all users.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="User"/> objects representing users.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<User>> GetUsersAsync(this ISoapClient client, Uri uri, string? userId = null, CancellationToken cancellationToken = default)
        {
            var request = new Server_UserList() { UserID = userId };
            // Goes through GetAllItemsAsync, whereas the overload taking a request sends a single
            // request.
            return await client.GetAllItemsAsync<Server_UserList, Server_UserListResponse, User, ULST_Struct>(uri, request, ConvertUser, cancellationToken);
        }

        /// <summary>
        /// Gets a list of users from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="Server_UserList"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="User"/> objects representing users.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<User>> GetUsersAsync(this ISoapClient client, Uri uri, Server_UserList request, CancellationToken cancellationToken = default)
        {
            // A null request is replaced with an empty one, so it is sent with no user ID filter.
            request ??= new Server_UserList();
            var response = await client.SendRequestAsync<Server_UserList, Server_UserListResponse>(uri, request, cancellationToken);
            // A null response, or a null UserList in the response, yields null.
            return response?.UserList?.Select(ConvertUser).ToList();
        }

        /// <summary>
        /// The lower-case logon_locked field on the struct is mapped to IsLogonLocked.
        /// </summary>
        static User ConvertUser(ULST_Struct u) => new()
        {
            ID = u.UserID,
            Description = u.Description,
            LastLogon = u.LastLogon,
            IsLogonLocked = u.logon_locked
        };

        /// <summary>
        /// Gets a list of active users from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="userReference">The user reference to query. If null, returns all active users.</param>
        /// <param name="index">Index used for paging. Usually set to the last returned index + 1.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="ActiveUser"/> objects representing active users.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<ActiveUser>> GetActiveUsersAsync(this ISoapClient client, Uri uri, string? userReference = null, int index = 0, CancellationToken cancellationToken = default)
        {
            // The index is sent as the starting position. Passing the last returned index + 1
            // continues from the previous page.
            var request = new Server_ActiveUserList() { UserRef = userReference, Index = index };
            // Goes through GetAllItemsAsync with the given starting index.
            return await client.GetAllItemsAsync<Server_ActiveUserList, Server_ActiveUserListResponse, ActiveUser, AULST_Struct>(uri, request, ConvertActiveUser, cancellationToken);
        }

        /// <summary>
        /// Gets a list of active users from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="Server_ActiveUserList"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="ActiveUser"/> objects representing active users.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<ActiveUser>> GetActiveUsersAsync(this ISoapClient client, Uri uri, Server_ActiveUserList request, CancellationToken cancellationToken = default)
        {
            // A null request is replaced with an empty one, so it is sent with no user reference
            // and the default index.
            request ??= new Server_ActiveUserList();
            var response = await client.SendRequestAsync<Server_ActiveUserList, Server_ActiveUserListResponse>(uri, request, cancellationToken);
            // A null response, or a null UserList in the response, yields null.
            return response?.UserList?.Select(ConvertActiveUser).ToList();
        }

        /// <summary>
        /// Index is carried over from each entry so that callers can build the next paging request
        /// from it.
        /// </summary>
        static ActiveUser ConvertActiveUser(AULST_Struct u) => new()
        {
            UserReference = u.UserRef,
            SessionReference = u.SessionRef,
            Index = u.Index,
            IdleTime = u.IdleTime,
            StartTime = u.StartTime
        };

        /// <summary>
        /// Gets a list of user groups from the SOAP server.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="group">The name of the group to query. If null, returns all groups.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="UserGroup"/> objects representing user groups.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<UserGroup>> GetUserGroupsAsync(this ISoapClient client, Uri uri, string? group = null, CancellationToken cancellationToken = default)
        {
            // A null group asks for every group.
            var request = new Server_GroupList() { Group = group };
            // Goes through GetAllItemsAsync, whereas the overload taking a request sends a single
            // request.
            return await client.GetAllItemsAsync<Server_GroupList, Server_GroupListResponse, UserGroup, GLST_Struct>(uri, request, ConvertUserGroup, cancellationToken);
        }

        /// <summary>
        /// Gets a list of user groups from the SOAP server using a specific request.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="request">The <see cref="Server_GroupList"/> request object with filter criteria.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>A list of <see cref="UserGroup"/> objects representing user groups.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<List<UserGroup>> GetUserGroupsAsync(this ISoapClient client, Uri uri, Server_GroupList request, CancellationToken cancellationToken = default)
        {
            // A null request is replaced with an empty one, so it is sent with no group filter.
            request ??= new Server_GroupList();
            var response = await client.SendRequestAsync<Server_GroupList, Server_GroupListResponse>(uri, request, cancellationToken);
            // A null response, or a null GroupList in the response, yields null.
            return response?.GroupList?.Select(ConvertUserGroup).ToList();
        }

        /// <summary>
        /// ADGroup is mapped to IsActiveDirectoryGroup.
        /// </summary>
        static UserGroup ConvertUserGroup(GLST_Struct g) => new()
        {
            Name = g.Group,
            Description = g.Description,
            IsActiveDirectoryGroup = g.ADGroup
        };
        #endregion

        #region Licensing
        /// <summary>
        /// Checks if MFP securePrint is licensed.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>True if MFP securePrint is licensed, otherwise false.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<bool> IsMfpsecurePrintLicensedAsync(this ISoapClient client, Uri uri, CancellationToken cancellationToken = default)
        {
            // A null response counts as not licensed, so this method only returns true when the
            // server explicitly reports IsLicensed.
            return (await client.SendRequestAsync<Server_IsMFPsecurePrintLicensed, Server_IsMFPsecurePrintLicensedResponse>(uri, new Server_IsMFPsecurePrintLicensed(), cancellationToken))?.IsLicensed ?? false;
        }

        /// <summary>
        /// Checks if MFP secureScan is licensed.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>True if MFP secureScan is licensed, otherwise false.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<bool> IsMfpsecureScanLicensedAsync(this ISoapClient client, Uri uri, CancellationToken cancellationToken = default)
        {
            // A null response counts as not licensed, so this method only returns true when the
            // server explicitly reports IsLicensed.
            return (await client.SendRequestAsync<Server_IsMFPsecureScanLicensed, Server_IsMFPsecureScanLicensedResponse>(uri, new Server_IsMFPsecureScanLicensed(), cancellationToken))?.IsLicensed ?? false;
        }
        #endregion

        #region Policies
        /// <summary>
        /// Gets a list of printer commands in XML format.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>The list of printer commands in XML format.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<string?> GetPrinterCommandsXmlAsync(this ISoapClient client, Uri uri, CancellationToken cancellationToken = default)
        {
            // The XML is returned as a raw string without parsing. A null response gives null.
            return (await client.SendRequestAsync<Server_GetPrtrCmdPDM, Server_GetPrtrCmdPDMResponse>(uri, new Server_GetPrtrCmdPDM(), cancellationToken))?.XMLData;
        }

        /// <summary>
        /// Gets a list of policies in JSON format.
        /// </summary>
        /// <param name="client">The SOAP client instance.</param>
        /// <param name="uri">The URI of the SOAP endpoint.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        /// <returns>The list of policies in JSON format.</returns>
        /// <exception cref="SoapClientException">Thrown if the request fails.</exception>
        /// <exception cref="PermissionDeniedException">Thrown if the current user does not have permission.</exception>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled via the cancellation token.</exception>
        public static async Task<string?> GetPolicyJsonAsync(this ISoapClient client, Uri uri, CancellationToken cancellationToken = default)
        {
            var response = await client.SendRequestAsync<Server_GetPoliciesPDM, Server_GetPoliciesPDMResponse>(uri, new Server_GetPoliciesPDM(), cancellationToken);
            // The data is reinterpreted only when it begins with the byte-order mark seen as three
            // separate chars. Without that prefix it is returned exactly as received, and a null
            // response or a null JSONData gives null.
            return response?.JSONData?.StartsWith("ï»¿") == true
                ? ConvertUtf8JsonData(response.JSONData)
                : response?.JSONData;
        }

        /// <summary>
        /// Reverses a decode in which each UTF-8 byte became its own char, as happens when bytes
        /// are read one per char. Every char from index 3 on is taken as one raw byte and regrouped
        /// into proper characters.
        /// </summary>
        static string ConvertUtf8JsonData(string jsonData)
        {
            var sb = new System.Text.StringBuilder();
            // Starting at 3 skips the three byte-order-mark chars that the caller has already
            // matched with StartsWith.
            for (int i = 3; i < jsonData.Length; i++)
            {
                // ASCII chars are single-byte UTF-8 sequences, so they are copied through
                // unchanged. For example 0x7B '{' stays '{'.
                if (jsonData[i] <= 0x7f)
                {
                    sb.Append(jsonData[i]);
                } else
                {
                    int firstByte = jsonData[i];
                    // The sequence length is read from the lead byte's high bits. 0xF0 and above
                    // gives 4 bytes, 0xE0–0xEF gives 3, and anything else above 0x7F gives 2. For
                    // example 0xC3 followed by 0xA9 is two bytes and decodes to 'é', and 0xE2 0x82
                    // 0xAC is three bytes and decodes to '€'. The 0xF0 test is checked first
                    // because a 4-byte lead also has the 0xE0 bits set.
                    int bytesToRead = ((firstByte & 0xF0) == 0xF0) ? 4 : (((firstByte & 0xE0) == 0xE0) ? 3 : 2);
                    var bytes = new byte[bytesToRead];
                    // The cast to byte keeps only the low 8 bits of each char, which is the
                    // original byte value when every char is at most 0xFF.
                    bytes[0] = (byte)firstByte;
                    for (int j = 1; j < bytesToRead && i < jsonData.Length; j++)
                    {
                        // Pre-incrementing i consumes the continuation chars. After this loop, the
                        // outer loop's i++ moves past the whole sequence, so no byte is read
                        // twice.
                        bytes[j] = (byte)jsonData[++i];
                    }
                    // Any slot left unfilled stays 0, and bytes that do not form valid UTF-8 are
                    // turned into replacement characters by Encoding.UTF8 rather than throwing.
                    sb.Append(System.Text.Encoding.UTF8.GetString(bytes));
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
