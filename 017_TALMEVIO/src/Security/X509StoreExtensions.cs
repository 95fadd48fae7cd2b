using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace TALMEVIO.Security
{
    /// <summary>
    /// Provides Extensions for working with X 509 certificates
    /// </summary>
    public static class X509StoreExtensions
    {
        /// <summary>
        /// Returns a matching certificate
        /// </summary>
        /// <param name="store"></param>
        /// <param name="identifier"></param>
        /// <param name="x509FindType"></param>
        /// <param name="currentOnly"></param>
        /// <param name="validOnly"></param>
        /// <returns></returns>
        public static X509Certificate2 GetFirstMatchingCertificate(this X509Store store, object identifier, X509FindType x509FindType = X509FindType.FindBySubjectName, bool currentOnly = true, bool validOnly = true)
        {
            return store.GetAllMatchingCertificates(identifier, x509FindType, currentOnly, validOnly).FirstOrDefault();
        }

        /// <summary>
        /// Returns all matching certificates
        /// </summary>
        /// <param name="store"></param>
        /// <param name="identifier"></param>
        /// <param name="x509FindType"></param>
        /// <param name="currentOnly"></param>
        /// <param name="validOnly"></param>
        /// <returns></returns>
        public static IEnumerable<X509Certificate2> GetAllMatchingCertificates(this X509Store store, object identifier, X509FindType x509FindType = X509FindType.FindBySubjectName, bool currentOnly = true, bool validOnly = true)
        {
            var certificates = store.Certificates;
            if (currentOnly)
                certificates = certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);

            // When validOnly is true, Find keeps only certificates whose chain validates, so a
            // self-signed or expired certificate is left out.
            return certificates.Find(x509FindType, identifier, validOnly).OfType<X509Certificate2>();
        }
    }
}
