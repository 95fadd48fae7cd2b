/*
 * Copies 4 or 16 raw address bytes from a buffer into an IPAddress, choosing the length by an
 * address-family code, and returns null for any other code or when the buffer is too short.
 */
using System.Net;

namespace TALMEVIO.Util.Net
{
    public class IPUtils
    {
        public enum ADDRESS_FAMILIES
        {
            AF_INET = 2,
            AF_INET6 = 23
        }

        public static IPAddress GetIP(int family_, byte[] buffer_, int offset_ = 0)
        {
            switch ((ADDRESS_FAMILIES)family_)
            {
                case ADDRESS_FAMILIES.AF_INET:
                    // The check counts only the bytes from offset_ onward, so a 6-byte buffer with
                    // offset 2 still fits because 2 + 4 = 6.
                    if (offset_ + 4 > buffer_.Length)
                    {
                        return null;
                    }

                    var dst = new byte[4];
                    System.Array.Copy(buffer_, offset_, dst, 0, 4);
                    return new IPAddress(dst);

                case ADDRESS_FAMILIES.AF_INET6:
                    if (offset_ + 16 > buffer_.Length)
                    {
                        return null;
                    }

                    var dst6 = new byte[16];
                    System.Array.Copy(buffer_, offset_, dst6, 0, 16);
                    return new IPAddress(dst6);

                default:
                    return null;
            }
        }
    }
}
