// Stand-in for Windows.Security.Cryptography and .Core: hands on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    /// <summary>An IBuffer over a byte array.</summary>
    internal sealed class ByteBuffer : IBuffer
    {
        internal readonly byte[] Bytes;

        public ByteBuffer(byte[] bytes) { Bytes = bytes; }

        public uint Capacity { get { return (uint)Bytes.Length; } }
        /// <summary>
        /// Setting Length is ignored in this stub, so it always equals Capacity; a WinRT buffer
        /// keeps the length it is given, up to Capacity.
        /// </summary>
        public uint Length { get { return (uint)Bytes.Length; } set { } }
    }
}

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding { Utf8 = 0, Utf16LE = 1, Utf16BE = 2 }

    public static class CryptographicBuffer
    {
        public static IBuffer CreateFromByteArray(byte[] value)
        {
            return new ByteBuffer((byte[])value.Clone());
        }

        public static void CopyToByteArray(IBuffer buffer, out byte[] value)
        {
            // Only buffers made by this stub are taken here, since any other IBuffer fails the
            // cast, while WinRT copies from any buffer.
            value = (byte[])((ByteBuffer)buffer).Bytes.Clone();
        }

        public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            Encoding e = encoding == BinaryStringEncoding.Utf8 ? Encoding.UTF8 : encoding == BinaryStringEncoding.Utf16LE ? Encoding.Unicode : Encoding.BigEndianUnicode;
            return new ByteBuffer(e.GetBytes(value));
        }

        public static string EncodeToHexString(IBuffer buffer)
        {
            return Convert.ToHexString(((ByteBuffer)buffer).Bytes).ToLowerInvariant();
        }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Md5 { get { return "MD5"; } }
    }

    public static class SymmetricAlgorithmNames
    {
        public static string AesCbcPkcs7 { get { return "AES_CBC_PKCS7"; } }
    }

    public sealed class HashAlgorithmProvider
    {
        readonly HashAlgorithmName name;

        HashAlgorithmProvider(string algorithm) { name = new HashAlgorithmName(algorithm); }

        /// <summary>
        /// Any name is taken here, and an unknown one only fails later in CreateHash when
        /// IncrementalHash rejects it; WinRT's OpenAlgorithm rejects it at once.
        /// </summary>
        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            return new HashAlgorithmProvider(algorithm);
        }

        public CryptographicHash CreateHash()
        {
            return new CryptographicHash(IncrementalHash.CreateHash(name));
        }

        public IBuffer HashData(IBuffer data)
        {
            CryptographicHash hash = CreateHash();
            hash.Append(data);
            return hash.GetValueAndReset();
        }
    }

    public sealed class CryptographicHash
    {
        readonly IncrementalHash hash;

        internal CryptographicHash(IncrementalHash hash) { this.hash = hash; }

        public void Append(IBuffer data)
        {
            hash.AppendData(((ByteBuffer)data).Bytes);
        }

        public IBuffer GetValueAndReset()
        {
            return new ByteBuffer(hash.GetHashAndReset());
        }
    }

    public sealed class SymmetricKeyAlgorithmProvider
    {
        SymmetricKeyAlgorithmProvider() { }

        public static SymmetricKeyAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            if (algorithm != SymmetricAlgorithmNames.AesCbcPkcs7)
                throw new ArgumentException("Unsupported algorithm: " + algorithm);
            return new SymmetricKeyAlgorithmProvider();
        }

        public CryptographicKey CreateSymmetricKey(IBuffer keyMaterial)
        {
            return new CryptographicKey(((ByteBuffer)keyMaterial).Bytes);
        }
    }

    public sealed class CryptographicKey
    {
        internal readonly byte[] Key;

        internal CryptographicKey(byte[] key) { Key = key; }
    }

    /// <summary>AES-CBC with PKCS7 padding; a null IV is all zeros, as in WinRT.</summary>
    public static class CryptographicEngine
    {
        public static IBuffer Encrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            using (Aes aes = Create(key))
                return new ByteBuffer(aes.EncryptCbc(((ByteBuffer)data).Bytes, IV(iv), PaddingMode.PKCS7));
        }

        public static IBuffer Decrypt(CryptographicKey key, IBuffer data, IBuffer iv)
        {
            using (Aes aes = Create(key))
                return new ByteBuffer(aes.DecryptCbc(((ByteBuffer)data).Bytes, IV(iv), PaddingMode.PKCS7));
        }

        static Aes Create(CryptographicKey key)
        {
            Aes aes = Aes.Create();
            aes.Key = key.Key;
            return aes;
        }

        static byte[] IV(IBuffer iv)
        {
            return iv == null ? new byte[16] : ((ByteBuffer)iv).Bytes;
        }
    }
}
