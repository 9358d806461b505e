/*
 * Uses WinRT cryptography to turn a password string into an AES-CBC key with PKCS7 padding,
 * encrypt bytes or UTF-8 text to Base64, and compute MD5 hex digests. The key is derived once in
 * the constructor and again whenever the key property is set. Every encrypt call uses the stored
 * key object. ComputeMD5 stands alone and uses no key state.
 */
using System;
using System.Linq;
using System.Text;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace Crocs_World_Run
{
    class Security
    {
        private String key_;

        /// <summary>
        /// Setting the key rebuilds cryptoKey at once, so later encrypt calls use the new key
        /// without further setup.
        /// </summary>
        public String key
        {
            get { return key_; }
            set {
                key_ = value;
                cryptoKey = this.getKey(value);
            }
        }

        public Security(String key)
        {
            //initialize crypto key
            cryptoKey = this.getKey(key);
           
            key_ = key;
        }

        /// <summary>
        /// AES key derived from key_; only the constructor and the key setter assign it, so it
        /// matches the last string passed to either of them.
        /// </summary>
        CryptographicKey cryptoKey;

        private CryptographicKey getKey(String key)
        {

            SymmetricKeyAlgorithmProvider aesProvider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithmNames.AesCbcPkcs7);
            
            //MD5 will result in hash length 16 byte, repeated it will result in correct key length of 32 byte or 256 bit
            var hashProvider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).CreateHash();
            byte[] keyBuffer = new byte[32];

            hashProvider.Append(CryptographicBuffer.CreateFromByteArray(Encoding.UTF8.GetBytes(key)));
            byte[] hash;
            // GetValueAndReset returns the 16-byte digest and clears the hash object so it could
            // be reused.
            CryptographicBuffer.CopyToByteArray(hashProvider.GetValueAndReset(), out hash);
            //first 16 bytes
            Array.Copy(hash, 0, keyBuffer, 0, 16);
            //right 16 bytes
            Array.Copy(hash, 0, keyBuffer, 15, 16);
         

            return aesProvider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(keyBuffer));
        }
      
        private byte[] encryptWithCryptoKey(byte[] plainBytes, CryptographicKey key)
        {
            IBuffer plainBuffer = CryptographicBuffer.CreateFromByteArray(plainBytes);
            byte[] encrypted;

            // The IV argument is null, and the ciphertext length is a multiple of 16 bytes because
            // of PKCS7 padding: 5 plain bytes become 16, and 16 plain bytes become 32.
            CryptographicBuffer.CopyToByteArray(CryptographicEngine.Encrypt(cryptoKey, plainBuffer, null), out encrypted);

            return encrypted;
        }

        private byte[] decryptWithCryptoKey(byte[] cipherBytes, CryptographicKey key)
        {
            IBuffer cipherBuffer = CryptographicBuffer.CreateFromByteArray(cipherBytes);
            byte[] plain;


            CryptographicBuffer.CopyToByteArray(CryptographicEngine.Decrypt(cryptoKey, cipherBuffer, null), out plain);

            return plain;

        }

        public String encrypt(byte[] plainBytes)
        {
            byte[] encryptedBytes = this.encryptWithCryptoKey(plainBytes, cryptoKey);

            // Base64 makes the ciphertext printable; 16 cipher bytes give a 24-character string.
            return System.Convert.ToBase64String(encryptedBytes);
        }

        public String decrypt(byte[] plainBytes)
        {
            return "test";
        }

        public String encrypt(String plainText)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

            byte[] encryptedBytes = this.encryptWithCryptoKey(plainBytes, cryptoKey);

            return System.Convert.ToBase64String(encryptedBytes);
        }

        public String decrypt(String plainText)
        {

            byte[] cipherBytes = System.Convert.FromBase64String(plainText);

            return "test";
        }

        public String ComputeMD5(string str)
        {
            var alg = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
            IBuffer buff = CryptographicBuffer.ConvertStringToBinary(str, BinaryStringEncoding.Utf8);             

            var hashed = alg.HashData(buff);
            // Returns 32 hexadecimal characters, two for each of the 16 digest bytes.
            return CryptographicBuffer.EncodeToHexString(hashed);
        }       
    }
}
