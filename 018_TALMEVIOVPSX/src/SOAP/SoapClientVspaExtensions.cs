using System.Linq;

using TALMEVIO.VPSX.SOAP.Operations;


namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Provides API calls for Virtual PrintServer Administration, or, VSPA.
/// </summary>
public static class SoapClientVspaExtensions {
	/// <summary>
	/// Gets a list of desktop printers available to the client.
	/// </summary>
	/// <returns>A task that wraps a <see cref="List{T}"/> of <see cref="VSPA_Printer"/> objects, if any.</returns>
	/// <seealso cref="VSPA_GetDesktopPrinters" />
	/// <seealso cref="VSPA_GetDesktopPrintersResponse" />
	/// <seealso cref="VSPAPLST_Struct" />
	/// <seealso cref="VSPA_Printer" />
	public static Task<List<VSPA_Printer>?> GetVspaDesktopPrintersAsync(this ISoapClient client, Uri uri, string? user = null, string? terminal = null, string? ipAddress = null, List<string>? userAdGroups = null, List<string>? terminalAdGroups = null, CancellationToken cancellationToken = default) {
		// Empty or null group lists are sent as null rather than as an empty string.
		return GetVspaDesktopPrintersAsync(client, uri, new() {
			User = user,
			Terminal = terminal,
			IPAddr = ipAddress,
			UserADGroups = JoinVspaGroups(userAdGroups),
			TermADGroups = JoinVspaGroups(terminalAdGroups)
		}, cancellationToken);
	}
	
	/// <summary>
	/// Gets a list of desktop printers available to the client.
	/// </summary>
	/// <returns>A task that wraps a <see cref="List{T}"/> of <see cref="VSPA_Printer"/> objects, if any.</returns>
	/// <seealso cref="VSPA_GetDesktopPrinters" />
	/// <seealso cref="VSPA_GetDesktopPrintersResponse" />
	/// <seealso cref="VSPAPLST_Struct" />
	/// <seealso cref="VSPA_Printer" />
	public static async Task<List<VSPA_Printer>?> GetVspaDesktopPrintersAsync(this ISoapClient client, Uri uri, VSPA_GetDesktopPrinters request, CancellationToken cancellationToken = default) {
		// A null response or a missing PrinterList yields null, not an empty list.
		VSPA_GetDesktopPrintersResponse? response = await client.SendRequestAsync<VSPA_GetDesktopPrinters, VSPA_GetDesktopPrintersResponse>(uri, request, cancellationToken);
		return response?.PrinterList?.Select(ConvertVspaPrinter).ToList();
	}

	/// <summary>
	/// Each group is wrapped in double quotes and the results are concatenated with no separator,
	/// e.g. ["A","B"] becomes "A""B" as one string of six characters.
	/// </summary>
	private static string? JoinVspaGroups(IReadOnlyCollection<string>? groups) {
		// Returns null for a null or empty collection so the request field is left out.
		return groups is { Count: > 0 } ? String.Join("", groups.Select(g => '"' + g + '"')) : null;
	}

	/// <summary>
	/// Maps the wire struct to the public printer model; every field is copied across, with none
	/// defaulted or checked.
	/// </summary>
	private static VSPA_Printer ConvertVspaPrinter(VSPAPLST_Struct p) => new() {
		Name = p.PRT,
		URL = p.URL,
		ServerId = p.VPSID,
		IsDefault = p.IsDefault,
		IsGateway = p.IsGateway
	};

	/// <summary>
	/// Type and Options are cast straight from the wire integers, so values the enums do not name
	/// are kept as raw numbers.
	/// </summary>
	private static VSPA_Item ConvertVspaItem(VSPALST_Struct i) => new() {
		Id = i.Item,
		Type = (VSPA_ItemType)i.Type,
		Description = i.Desc,
		Options = (VSPA_ItemOptions)i.Options
	};

	/// <summary>
	/// Sets item information for a user or terminal.
	/// </summary>
	/// <param name="item">A <see cref="VSPA_Item" /> object.</param>
	/// <seealso cref="VSPA_SetItem" />
	/// <seealso cref="VSPA_SetItemResponse" />
	/// <seealso cref="VSPA_Item" />
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="item"/> is null.</exception>
	public static async Task SetVspaItemAsync(this ISoapClient client, Uri uri, VSPA_Item item, CancellationToken cancellationToken = default) {
		// Fails fast before any request object is built or sent.
		ArgumentNullException.ThrowIfNull(item, nameof(item));

		// The enums are cast back to the integer forms the wire request expects, the reverse of
		// ConvertVspaItem.
		VSPA_SetItem request = new() {
			Type = (int)item.Type,
			Item = item.Id,
			Desc = item.Description,
			Options = (uint)item.Options
		};

		await client.SendRequestAsync<VSPA_SetItem, VSPA_SetItemResponse>(uri, request, cancellationToken);
	}

	/// <summary>
	/// Removes user or terminal information.
	/// </summary>
	/// <param name="item">A <see cref="VSPA_Item" /> object.</param>
	/// <seealso cref="VSPA_RemoveItem" />
	/// <seealso cref="VSPA_RemoveItemResponse" />
	/// <seealso cref="VSPA_Item" />
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="item"/> is null.</exception>
	public static async Task RemoveVspaItemAsync(this ISoapClient client, Uri uri, VSPA_Item item, CancellationToken cancellationToken = default) {
		// Fails fast before any request object is built or sent.
		ArgumentNullException.ThrowIfNull(item, nameof(item));

		// Only Type and Id identify the item to remove; Description and Options are not sent.
		VSPA_RemoveItem request = new() {
			Type = (int)item.Type,
			Item = item.Id
		};
		await client.SendRequestAsync<VSPA_RemoveItem, VSPA_RemoveItemResponse>(uri, request, cancellationToken);
	}

	/// <summary>
	/// Adds printer access rights for a user or terminal.
	/// </summary>
	/// <param name="item">A <see cref="VSPA_Item" /> object.</param>
	/// <param name="printer">A <see cref="VSPA_Printer" /> object.</param>
	/// <seealso cref="VSPA_AddPrinter" />
	/// <seealso cref="VSPA_AddPrinterResponse" />
	/// <seealso cref="VSPA_Item" />
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="item"/> or <paramref name="printer"/> is null.</exception>
	public static async Task AddVspaPrinterAsync(this ISoapClient client, Uri uri, VSPA_Item item, VSPA_Printer printer, CancellationToken cancellationToken = default) {
		// Both arguments are checked before the request is built, so a null printer never produces
		// a partial request.
		ArgumentNullException.ThrowIfNull(item, nameof(item));
		ArgumentNullException.ThrowIfNull(printer, nameof(printer));

		// URL and IsGateway from the printer are not sent; the printer is identified by name and
		// server id.
		VSPA_AddPrinter request = new() {
			Type = (int)item.Type,
			Item = item.Id,
			PRT = printer.Name,
			VPSID = printer.ServerId,
			Default = printer.IsDefault
		};
		await client.SendRequestAsync<VSPA_AddPrinter, VSPA_AddPrinterResponse>(uri, request, cancellationToken);
	}

	/// <summary>
	/// Removes printer access rights for a user or terminal.
	/// </summary>
	/// <param name="item">A <see cref="VSPA_Item" /> object.</param>
	/// <param name="printer">A <see cref="VSPA_Printer" /> object.</param>
	/// <seealso cref="VSPA_RemovePrinter" />
	/// <seealso cref="VSPA_RemovePrinterResponse" />
	/// <seealso cref="VSPA_Item" />
	/// <seealso cref="VSPA_Printer" />
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="item"/> or <paramref name="printer"/> is null.</exception>
	public static async Task RemoveVspaPrinterAsync(this ISoapClient client, Uri uri, VSPA_Item item, VSPA_Printer printer, CancellationToken cancellationToken = default) {
		// Both arguments are checked before the request is built.
		ArgumentNullException.ThrowIfNull(item, nameof(item));
		ArgumentNullException.ThrowIfNull(printer, nameof(printer));

		// The printer is identified by name and server id only; URL and IsDefault are ignored
		// here.
		VSPA_RemovePrinter request = new() {
			Type = (int)item.Type,
			Item = item.Id,
			PRT = printer.Name,
			VPSID = printer.ServerId
		};
		await client.SendRequestAsync<VSPA_RemovePrinter, VSPA_RemovePrinterResponse>(uri, request, cancellationToken);
	}

	/// <summary>
	/// Gets a list of matching users or terminals.
	/// </summary>
	/// <param name="type">A value indicating whether users or terminals should be returned by this call.</param>
	/// <param name="find">Optional. An advanced query filter.</param>
	/// <param name="item">Optional. An identifier of a user or terminal.</param>
	/// <returns>A <see cref="List{T}" /> object.</returns>
	/// <seealso cref="VSPA_GetItems" />
	/// <seealso cref="VSPA_Item" />
	/// <seealso cref="VSPA_ItemType" />
	public static async Task<List<VSPA_Item>?> GetVspaItemsAsync(this ISoapClient client, Uri uri, VSPA_ItemType type, string? find = null, string? item = null, CancellationToken cancellationToken = default) {
		// Null find and item are passed through as they are, leaving the filter to the server.
		VSPA_GetItems request = new() {
			Type = (int)type,
			Find = find,
			Item = item
		};
		// Uses the paging helper GetAllItemsAsync rather than a single request.
		List<VSPA_Item>? items = await client.GetAllItemsAsync<VSPA_GetItems, VSPA_GetItemsResponse, VSPA_Item, VSPALST_Struct>(uri, request, ConvertVspaItem, cancellationToken);
		// This loop runs without a null check on items, even though the declared return type
		// allows null.
		foreach (VSPA_Item i in items) {
			// Every item gets the requested type, overriding the type converted from each returned
			// record.
			i.Type = type;
		}
		return items;
	}

	/// <summary>
	/// Gets a list of matching users or terminals.
	/// </summary>
	/// <returns>A task that wraps a <c ref="List{T}">List&lt;VSPA_Item&gt;</c> object.</returns>
	/// <seealso cref="VSPA_GetItems" />
	/// <seealso cref="VSPA_Item" />
	/// <seealso cref="VSPA_ItemType" />
	public static async Task<List<VSPA_Item>?> GetVspaItemsAsync(this ISoapClient client, Uri uri, VSPA_GetItems request, CancellationToken cancellationToken = default) {
		// Single request with no paging, unlike the overload that takes a type; a null response or
		// list yields null.
		VSPA_GetItemsResponse? response = await client.SendRequestAsync<VSPA_GetItems, VSPA_GetItemsResponse>(uri, request, cancellationToken);
		return response?.ItemList?.Select(ConvertVspaItem).ToList();
	}

	/// <summary>
	/// Gets printers available to users or terminals.
	/// </summary>
	/// <param name="item">A <see cref="VSPA_Item" /> object.</param>
	/// <param name="printerName">An optional value used to filter the printers returned by this method.</param>
	/// <param name="printServerId">An optional unique identifier used to filter the printers returned by this method.</param>
	/// <param name="find">An optional queryFilter.</param>
	/// <returns>A <see cref="List{T}" /> object.</returns>
	/// <seealso cref="VSPA_GetPrinters" />
	/// <seealso cref="VSPAPLST_Struct" />
	/// <seealso cref="VSPA_Printer" />
	/// <seealso cref="VSPA_Item" />
	public static async Task<List<VSPA_Printer>?> GetVspaPrintersAsync(this ISoapClient client, Uri uri, VSPA_Item item, string? printerName = null, string? printServerId = null, string? find = null, CancellationToken cancellationToken = default) {
		// Checked first because Type and Id are read from item.
		ArgumentNullException.ThrowIfNull(item, nameof(item));

		// Null filters are passed through unchanged, so an unset filter does not restrict the
		// results.
		VSPA_GetPrinters request = new() {
			Type = (int)item.Type,
			Item = item.Id,
			PRT = printerName,
			VPSID = printServerId,
			Find = find
		};
		// The paging helper collects all pages before returning the list.
		return await client.GetAllItemsAsync<VSPA_GetPrinters, VSPA_GetPrintersResponse, VSPA_Printer, VSPAPLST_Struct>(uri, request, ConvertVspaPrinter, cancellationToken);
	}

	/// <summary>
	/// Gets printers available to users or terminals.
	/// </summary>
	/// <returns>A task that wraps a <c ref="List{T}">List&lt;VSPA_Printer&gt;</c> object.</returns>
	/// <seealso cref="VSPA_GetPrinters" />
	/// <seealso cref="VSPAPLST_Struct" />
	/// <seealso cref="VSPA_Printer" />
	/// <seealso cref="VSPA_Item" />
	public static async Task<List<VSPA_Printer>?> GetVspaPrintersAsync(this ISoapClient client, Uri uri, VSPA_GetPrinters? request = null, CancellationToken cancellationToken = default) {
		// A null request is replaced with an empty one, so the call is sent with every field at
		// its default.
		VSPA_GetPrintersResponse? response = await client.SendRequestAsync<VSPA_GetPrinters, VSPA_GetPrintersResponse>(uri, request ?? new(), cancellationToken);
		// A null response or missing PrinterList yields null.
		return response?.PrinterList?.Select(ConvertVspaPrinter).ToList();
	}

	/// <summary>
	/// Adds a printer to a user or terminal desktop.
	/// </summary>
	/// <param name="id">The unique identifier of a user or terminal.</param>
	/// <param name="url">A fully qualified path and printer name separated by a forward slash (/printServer/printer).</param>
	/// <param name="type">Specifies whether the <paramref name="id" /> belongs to a user or terminal.</param>
	/// <param name="isDefault">True to mark the printer as the default; otherwise, false.</param>
	/// <seealso cref="VSPA_AddDesktopPrinter" />
	/// <seealso cref="VSPA_AddDesktopPrinterResponse" />
	/// <seealso cref="VSPA_ItemType" />
	public static async Task AddVspaDesktopPrinterAsync(this ISoapClient client, Uri uri, string id, string url, VSPA_ItemType type = VSPA_ItemType.User, bool isDefault = false, CancellationToken cancellationToken = default) {
		// id and url are sent without validation.
		VSPA_AddDesktopPrinter request = new() {
			Type = (int)type,
			Item = id,
			URL = url,
			Default = isDefault
		};
		// The response is not inspected; only exceptions from the send report failure.
		await client.SendRequestAsync<VSPA_AddDesktopPrinter, VSPA_AddDesktopPrinterResponse>(uri, request, cancellationToken);
	}

	/// <summary>
	/// Removes a printer from a user or terminal desktop.
	/// </summary>
	/// <param name="id">The unique identifier of a user or terminal.</param>
	/// <param name="url">A fully qualified path and printer name separated by a forward slash (/printServer/printer).</param>
	/// <param name="type">Specifies whether the <paramref name="id" /> belongs to a user or terminal.</param>
	/// <seealso cref="VSPA_RemoveDesktopPrinter" />
	/// <seealso cref="VSPA_RemoveDesktopPrinterResponse" />
	/// <seealso cref="VSPA_ItemType" />
	public static async Task RemoveVspaDesktopPrinterAsync(this ISoapClient client, Uri uri, string id, string url, VSPA_ItemType type = VSPA_ItemType.User, CancellationToken cancellationToken = default) {
		// id and url are sent without validation.
		VSPA_RemoveDesktopPrinter request = new() {
			Type = (int)type,
			Item = id,
			URL = url
		};
		// The response is not inspected; only exceptions from the send report failure.
		await client.SendRequestAsync<VSPA_RemoveDesktopPrinter, VSPA_RemoveDesktopPrinterResponse>(uri, request, cancellationToken);
	}
}
