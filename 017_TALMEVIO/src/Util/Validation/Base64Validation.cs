namespace TALMEVIO.Util.Validation;

public static class Base64Validation
{
    public static bool IsValid(string value, Base64Variant variant = Base64Variant.Base64, bool allowNonPadded = false)
    {
        var isValid = true;
        var val = value;

        // The URL variant rejects "+" and "/", then maps "-" and "_" to the standard alphabet so
        // the normal decoder can be used.
        if (variant == Base64Variant.Base64Url)
        {
            // Base64URL cannot contain below characters, which can otherwise
            // occur in standard Base64. Some clients will break on URL encoded
            // values due to these, requiring extra encoding.
            if (val.Contains('+'))
            {
                return false;
            }

            if (val.Contains('/'))
            {
                return false;
            }

            val = val.Replace("-", "+");
            val = val.Replace("_", "/");
        }
        
        try
        {
            if (allowNonPadded)
            {
                // Pads to a multiple of four with "=". Example: a length of 6 gets two padding
                // characters to reach 8.
                var length = RoundUpToNearestMultipleOfFour(val.Length);
                val = val.PadRight(length, '=');
            }

            // The decoded result is thrown away. Only whether decoding succeeds matters.
            Convert.FromBase64String(val);
        }
        catch
        {
            isValid = false;
        }

        return isValid;
    }

    private static int RoundUpToNearestMultipleOfFour(int length)
    {
        var remainder = length % 4;
        if (remainder == 0)
        {
            return length;
        }

        return length + (4 - remainder);
    }
}
