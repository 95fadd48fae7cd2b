/*
 * Holds the version, operation-or-status code and request id decoded by ReadHeaderAsync.
 */
namespace TALMEVIO.IPP {
    public class Header {
        public byte MajorVersion {
            get; set;
        }

        public byte MinorVersion {
            get; set;
        }

        public short OperationOrStatus {
            get; set;
        }

        public int RequestId {
            get; set;
        }
    }
}
