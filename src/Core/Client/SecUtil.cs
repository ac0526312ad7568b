using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace cyriLia.Certificati.Core.Client
{
    /// <summary>
    /// Encryption of the values the SAC wants protected (pincode, tax codes) and one-way hashing.
    /// </summary>
    public static class SecUtil
    {
        /// <summary>
        /// The SAC's public certificate (PEM) among the app's assets. The one shipped is the SAC
        /// stand-in's (stubs/Sac); the certificate the SAC publishes replaces it for the real service.
        /// </summary>
        public const string CertificateAsset = "sac_certificate.pem";

        private static RSA _publicKey;

        /// <summary>
        /// RSA PKCS#1 v1.5 encryption of the UTF-8 text with the SAC certificate, in base64.
        /// </summary>
        public static string Encrypt(string text)
        {
            if (_publicKey == null)
            {
                using (var reader = new StreamReader(Android.App.Application.Context.Assets.Open(CertificateAsset)))
                {
                    _publicKey = X509Certificate2.CreateFromPem(reader.ReadToEnd()).GetRSAPublicKey();
                }
            }
            return Convert.ToBase64String(_publicKey.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.Pkcs1));
        }

        /// <summary>
        /// SHA-256 of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
