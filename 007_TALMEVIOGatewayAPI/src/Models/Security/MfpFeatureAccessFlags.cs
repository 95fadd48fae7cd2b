/*
 * Exposes fourteen device feature permissions as named boolean properties, each reading and
 * writing one fixed position, 0 through 13, of a fourteen-position access string kept by the base
 * class.
 */
namespace TALMEVIO.Gateway.API.Models.Security
{
    public class MfpFeatureAccessFlags : BinaryAccessString
    {
        public MfpFeatureAccessFlags() : base(14) { }
        public MfpFeatureAccessFlags(string flags) : this(flags, false) { }
        /// <summary>
        /// Forwards the flag string, the length 14 and the on switch to InitString; the public
        /// string constructor always passes false, so only AllOn passes true.
        /// </summary>
        private MfpFeatureAccessFlags(string flags, bool on) : base(BinaryAccessString.InitString(flags, 14, on)) { }

        public static MfpFeatureAccessFlags AllOn()
        {
            // Passes an empty flag string with on set to true.
            return new MfpFeatureAccessFlags(string.Empty, true);
        }

        /// <summary>
        /// Each property's index must stay unique and below 14; adding a feature means raising both
        /// places where the constructors pass 14.
        /// </summary>
        public bool Copy { get { return IsSet(0); } set { Set(0, value); } }
        public bool CopyColor { get { return IsSet(1); } set { Set(1, value); } }
        public bool Email { get { return IsSet(2); } set { Set(2, value); } }
        public bool Fax { get { return IsSet(3); } set { Set(3, value); } }
        public bool SendToFolder { get { return IsSet(4); } set { Set(4, value); } }
        public bool JobStorage { get { return IsSet(5); } set { Set(5, value); } }
        public bool CreateJobStorage { get { return IsSet(6); } set { Set(6, value); } }
        public bool DssSecondaryEmail { get { return IsSet(7); } set { Set(7, value); } }
        public bool DssWorkflow { get { return IsSet(8); } set { Set(8, value); } }
        public bool VpsxSecureDelivery { get { return IsSet(9); } set { Set(9, value); } }
        public bool VpsxFastDelivery { get { return IsSet(10); } set { Set(10, value); } }
        public bool VpsxScanToMail { get { return IsSet(11); } set { Set(11, value); } }
        public bool VpsxScanToPcx { get { return IsSet(12); } set { Set(12, value); } }
        public bool VpsxSecureScan { get { return IsSet(13); } set { Set(13, value); } }

    }
}
