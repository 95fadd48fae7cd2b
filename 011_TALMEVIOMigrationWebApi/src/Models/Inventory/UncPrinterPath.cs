/*
 * Validated server and printer pair for a UNC printer path, created from the two names or parsed
 * from a \\server\printer string, with the full and domain-less paths computed once in the
 * constructor.
 */
using System;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// UNC Path that by definition must have valid values and can therefore not be null.
/// </summary>
public class UncPrinterPath
{
	/// <summary>
	/// Throws ArgumentException for a null or empty server or printer, so every instance has both
	/// parts set.
	/// </summary>
	public UncPrinterPath(string server, string printer)
	{
		if (string.IsNullOrEmpty(server))
		{
			throw new ArgumentException("UNC Path Server cannot be null or empty.", "server");
		}
		if (string.IsNullOrEmpty(printer))
		{
			throw new ArgumentException("UNC Path Printer cannot be null or empty.", "printer");
		}
		Server = server;
		Printer = printer;
		// Any dot in the server marks it as fully qualified, as in srv01.example.com.
		IsServerFullyQualified = Server.Contains('.');
		ServerWithoutDomain = Server.SubstringBeforeFirst('.');
		// For server srv01 and printer Queue1 this yields \\srv01\Queue1.
		FullPath = "\\\\" + Server + "\\" + Printer;
		FullPathWithoutDomain = "\\\\" + ServerWithoutDomain + "\\" + Printer;
	}

	public string Server { get; }

	public string Printer { get; }

	public string FullPath { get; }

	public bool IsServerFullyQualified { get; }

	public string ServerWithoutDomain { get; }

	public string FullPathWithoutDomain { get; }

	public static bool TryCreate(string unc, out UncPrinterPath path)
	{
		// The split yields only non-empty parts, so the constructor cannot throw here.
		if (TrySplitUncPath(unc, out var server, out var printer))
		{
			path = new UncPrinterPath(server, printer);
			return true;
		}
		path = null;
		return false;
	}

	public static bool TrySplitUncPath(string unc, out string server, out string printer)
	{
		server = null;
		printer = null;
		if (string.IsNullOrEmpty(unc))
		{
			return false;
		}
		// Empty segments are dropped, so doubled separators still pass; the text must begin with
		// two backslashes and hold exactly two segments, so srv\q and \\srv\q\extra both fail.
		var parts = unc.Split(new char[1] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		if (unc.StartsWith("\\\\") && parts.Length == 2)
		{
			server = parts[0];
			printer = parts[1];
			return true;
		}
		return false;
	}
}
