/*
 * Collects audit records into size-capped in-memory batches and posts each batch, tagged with the
 * machine's host name, to the gateway's audit upload endpoint through a compressed POST. Before
 * AddRecordAsync appends a record that would push the running size past the cap, it flushes the
 * current batch through UploadAllAsync. UploadAllAsync empties the queue whatever the outcome.
 * After a successful post, each record's file is renamed with an ".old" suffix and the record is
 * deleted from the repository. Counters of records added, records uploaded and failed batches feed
 * the summary that LogDiagnostics writes.
 */
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Net = System.Net;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;

/// <summary>
/// Utility class which uploads audit records in batches.
/// </summary>
public class AuditBatchUploader : IAuditBatchUploader
{
	private IAuditSystemGatewayClient _client;
	private IAuditRecordRepository _recordRepository;
	private ILogger<AuditBatchUploader> _logger;
	private TimeProvider _timeProvider;

	public AuditBatchUploader(IAuditSystemGatewayClient client, IAuditRecordRepository recordRepository,
		ILogger<AuditBatchUploader> logger, TimeProvider timeProvider)
	{
		_client = client;
		_recordRepository = recordRepository;
		_logger = logger;
		_timeProvider = timeProvider;

		Records = [];
	}

	private List<AuditRecord> Records { get; }
	
	/// <summary>
	/// Sum of the size arguments passed for the records currently queued; Clear resets it to zero.
	/// </summary>
	private int Size { get; set; }

	/// <summary>
	/// Count of failed batch uploads over the object's lifetime. It is never reset, so once it
	/// reaches MaxFailedBatches every later AddRecordAsync returns MaxFailAttempts.
	/// </summary>
	private int UploadFailures { get; set; }
	
	private int TotalRecords { get; set; }
	
	private int TotalRecordsUploaded { get; set; }

	private const int MaxBatchSize = 131072;

	private const int MaxFailedBatches = 3;

	public async Task<AuditBatchResult> AddRecordAsync(AuditRecord record, int size)
	{
		AuditBatchResult result = AuditBatchResult.AddRecord;
		
		// The Size > 0 guard means an empty queue is never flushed. With Size 100000 and size
		// 40000, the 100000-byte batch is uploaded first and the new record starts a fresh batch
		// at 40000. A first record of 200000 is simply queued over the cap.
		if (Size + size > MaxBatchSize && Size > 0)
		{
			// Upload current queue of audit records.
			result = await UploadAllAsync()
				? AuditBatchResult.UploadBatchSuccess // Can upload appended record. 
				: AuditBatchResult.UploadBatchFail; // Unable to upload records; must create a new batch.
		}
		
		// Too many uploads have failed.
		if (UploadFailures >= MaxFailedBatches)
		{
			result = AuditBatchResult.MaxFailAttempts;
		}
		
		// The record is appended after any flush, so it belongs to the next batch whether or not
		// that flush succeeded.
		Records.Add(record);
		Size += size;
		++TotalRecords;
		return result;
	}

	public async Task<bool> UploadAllAsync()
	{
		bool success = await UploadRecordsAsync(Records);
		
		if (success)
		{
			TotalRecordsUploaded += Records.Count;
		}
		else
		{
			UploadFailures++;
		}

		// Clear runs on success and on failure alike, so a failed batch is dropped from memory and
		// its files stay in place, because files are only renamed after a successful post. Called
		// with an empty queue, UploadRecordsAsync returns false, so that also counts as a failure.
		Clear();
		return success;
	}

	public async Task<bool> UploadRecordAsync(AuditRecord record)
	{
		// Single-record uploads bypass the queue and leave every counter unchanged.
		bool success = await UploadRecordsAsync([record]);
		return success;
	}

	public void LogDiagnostics(bool immediateMode)
	{
		if (TotalRecords == 0)
		{
			if (immediateMode)
			{
				_logger.LogTrace("No audit records available to upload");
			}
			else
			{
				_logger.LogInformation("No audit records available to upload");
			}    
			return;
		}
		
		// Records that are queued but not yet flushed count as failed here, because failed is
		// computed as total minus uploaded.
		if (TotalRecordsUploaded != TotalRecords)
		{
			_logger.WithProperty("uploaded", TotalRecordsUploaded).WithProperty("failed",
				TotalRecords - TotalRecordsUploaded).WithProperty("total", TotalRecords)
				.LogWarning("Audit records only partially uploaded");
			return;
		}

		_logger.WithProperty("uploaded", TotalRecordsUploaded).LogInformation("All audit records uploaded");
	}

	public bool IsEmpty => Records.Count == 0;

	private async Task<bool> UploadRecordsAsync(List<AuditRecord> records)
	{
		if (records.Count == 0)
		{
			_logger.LogError("No audit records available to upload");
			return false;
		}

		var request = new AuditUploadRequest<AuditRecord>
		{
			Hostname = System.Net.Dns.GetHostName(),
			Records = records
		};
        var result = await _client.PostObjectCompressedAsync<AuditUploadRequest<AuditRecord>, AuditUploadResult>("/api/audit/upload", request);

        if (!result.IsSuccess)
		{
			_logger.WithProperty("error", result.Error?.ErrorDescription).LogError("Audit record upload failed");
			return false;
		}

		// Remove audit record entries.
		await UploadBatchCompleteAsync(records);
		return true;
	}

	private async Task UploadBatchCompleteAsync(List<AuditRecord> records)
	{
		var timeStamp = _timeProvider.GetLocalNow().DateTime;
		// The timestamp is taken once, so every file in the batch gets the same modified time.
		// Each record has its own try block, so one failing record does not stop the rest.
		foreach (var record in records)
		{
			try
			{
				var file = new FileInfo(_recordRepository.GetAuditRecordFilePath(record.RecordFilename));
				// DeprecateFile catches its own errors, so the repository delete still runs when
				// the file is missing or the rename fails.
				DeprecateFile(file, timeStamp);
				await _recordRepository.DeleteAsync(record, false);
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Failed to deprecate audit record file");
			}
		}
	}

	private void DeprecateFile(FileInfo file, DateTime modified)
	{
		try
		{
			if (!file.Exists)
			{
				_logger.WithProperty("filename", file.Name).LogWarning("Audit record file not found");
				return;
			}

			file.LastWriteTime = modified; // Rename does not update modified timestamp so do it beforehand.
			file.MoveTo(file.FullName + ".old");
		}
		catch (Exception ex)
		{
			_logger.WithProperty("filename", file.Name).LogWarning(ex, "Failed to deprecate audit record file");
		}
	}

	private void Clear()
	{
		Records.Clear();
		Size = 0;
	}
}
