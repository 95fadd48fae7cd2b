/*
 * Extracts error details stored in an HTTP exception's Data dictionary. It either deserializes the
 * response body kept under ResponseString or takes a ready GatewayErrorResponse kept under
 * GatewayError.
 */
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Http;
using System;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class HttpRequestExceptionExtensions
{
    public static bool TryParseErrorResponse<TRsp>(this HttpRequestException e, IJsonObjectSerializer serializer, out TRsp? rsp)
        where TRsp : class
    {
        rsp = default;

        if (e?.Data == null || !e.Data.Contains("ResponseString"))
        {
            return false;
        }

        var json = e.Data["ResponseString"]?.ToString();

        if (string.IsNullOrEmpty(json))
        {
            return false;
        }

        // Deserialization failures are swallowed and reported as false. A serializer that returns
        // null without throwing still yields true, with a null response.
        try
        {
            rsp = serializer.DeserializeJson<TRsp>(json);
            return true;
        }
        catch (Exception)
        {
            // ignore
            return false;
        }
    }

    public static bool TryGetGatewayErrorResponse(this HttpRequestException e, out GatewayErrorResponse? rsp)
    {
        if (e != null &&
            e.Data.Contains("GatewayError") &&
            e.Data["GatewayError"] is GatewayErrorResponse err)
        {
            rsp = err;
            return true;
        }

        rsp = null;
        return false;
    }
}
