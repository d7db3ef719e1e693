using System.Security.Cryptography;

namespace utils
{
    /// <summary>
    /// RSA public-key encryption (PKCS#1 v1.5) with the key given as exponent and modulus bytes.
    /// </summary>
    public class RSAWrapper
    {
        private readonly RSAParameters key;

        public RSAWrapper(byte[] exponent, byte[] modulus)
        {
            key = new RSAParameters { Exponent = exponent, Modulus = modulus };
        }

        public byte[] Encrypt(byte[] data)
        {
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportParameters(key);
                return rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1);
            }
        }
    }
}
