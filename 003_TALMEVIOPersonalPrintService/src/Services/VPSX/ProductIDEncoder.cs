using System.Text;

using TALMEVIO.PersonalPrint.Service.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Encodes IPP ProductIDs using AES
    /// </summary>
    public class ProductIDEncoder : IProductIDEncoder
    {
        private TimeProvider _timeProvider;
        private readonly string ENC_KEY;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductIDEncoder"/> class.
        /// </summary>
        /// <param name="timeProvider">Provides the current timestamp.</param>
        public ProductIDEncoder(TimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
            ENC_KEY = "<ENC_KEY_16CHAR>";
        }

        /// <inheritdoc/>
        public string EncodeProductIDString(string prodKey)
        {
            // Build the ProductID string
            string productID = BuildProductID(prodKey);

            // Get the bytes for each string representation
            byte[] plainBytes = Encoding.UTF8.GetBytes(productID);
            // The key bytes come from UTF-8 text, so the key string must encode to a length AES
            // accepts (for example 16 bytes for AES-128).
            byte[] encKeyBytes = Encoding.UTF8.GetBytes(ENC_KEY);

            // Encrypt the bytes
            byte[] cipherBytes = BinaryAesCipher.Encrypt(plainBytes, encKeyBytes);

            // Return the base 64 encoded string
            return Convert.ToBase64String(cipherBytes);
        }

        /// <summary>
        /// Builds the ProductID string.
        /// </summary>
        /// <param name="prodkey">Product ID.</param>
        /// <returns>ProductID string.</returns>
        private string BuildProductID(string prodkey)
        {
            // Seconds since the Unix epoch, rounded to a whole number by the "0" format, so for
            // example "ABC" at 1970-01-01T00:00:10Z gives "ABC-10".
            TimeSpan stampSpan = _timeProvider.GetUtcNow().DateTime - new DateTime(1970, 1, 1);
            string stamp = $"{prodkey}-{stampSpan.TotalSeconds:0}";

            return stamp;
        }
    }
}
