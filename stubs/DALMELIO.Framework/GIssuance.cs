// Stand-in for the host framework's issuance tools: the CA lock (a device: one RSA key pair kept in a
// file under the user's application-data folder, made on first use), files and zip packages.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;

namespace DALMELIO.Framework
{
    public static partial class GIssuance
    {
        public static class Security
        {
            /// <summary>The company name held by the lock: the setting DALMELIO_CA_NAME.</summary>
            public static string CA锁内企业名称 => Environment.GetEnvironmentVariable("DALMELIO_CA_NAME") ?? "";

            /// <summary>The lock's hardware serial number: the setting DALMELIO_CA_SERIAL.</summary>
            public static string CA锁硬件序列号 => Environment.GetEnvironmentVariable("DALMELIO_CA_SERIAL") ?? "";

            public static string 签名公钥 => Convert.ToBase64String(Key().ExportCspBlob(false));

            public static string 加密公钥 => 签名公钥;

            /// <summary>The signature made by the last SignAndEncrypt.</summary>
            public static string 数字签名 { get; private set; }

            /// <summary>The AES key and IV of the last SignAndEncrypt, wrapped with the lock's public key.</summary>
            public static string 数字信封 { get; private set; }

            private static string KeyFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DALMELIO", "calock.key");

            /// <summary>Signs the zip and writes it AES-encrypted to encFile. The lock needs no PIN here.</summary>
            public static void SignAndEncrypt(string zipFile, string encFile, string pin)
            {
                var rsa = Key();
                var data = System.IO.File.ReadAllBytes(zipFile);
                数字签名 = Convert.ToBase64String(rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                using (var aes = Aes.Create())
                {
                    var secret = new byte[aes.Key.Length + aes.IV.Length];
                    aes.Key.CopyTo(secret, 0);
                    aes.IV.CopyTo(secret, aes.Key.Length);
                    数字信封 = Convert.ToBase64String(rsa.Encrypt(secret, true));
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        System.IO.File.WriteAllBytes(encFile, encryptor.TransformFinalBlock(data, 0, data.Length));
                    }
                }
            }

            /// <summary>Unwraps the envelope with the lock's private key and decrypts encFile into zipFile.</summary>
            public static void Decrypt(string encFile, string zipFile, string envelope)
            {
                var secret = Key().Decrypt(Convert.FromBase64String(envelope), true);
                using (var aes = Aes.Create())
                {
                    aes.Key = secret.Take(32).ToArray();
                    aes.IV = secret.Skip(32).ToArray();
                    var data = System.IO.File.ReadAllBytes(encFile);
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(zipFile));
                        System.IO.File.WriteAllBytes(zipFile, decryptor.TransformFinalBlock(data, 0, data.Length));
                    }
                }
            }

            public static bool VerifySign(string file, string signature, string publicKey)
            {
                try
                {
                    using (var rsa = new RSACryptoServiceProvider())
                    {
                        rsa.ImportCspBlob(Convert.FromBase64String(publicKey));
                        return rsa.VerifyData(System.IO.File.ReadAllBytes(file), Convert.FromBase64String(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (CryptographicException)
                {
                    return false;
                }
            }

            private static RSACryptoServiceProvider Key()
            {
                var rsa = new RSACryptoServiceProvider(2048);
                if (System.IO.File.Exists(KeyFile))
                {
                    rsa.ImportCspBlob(System.IO.File.ReadAllBytes(KeyFile));
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(KeyFile));
                    System.IO.File.WriteAllBytes(KeyFile, rsa.ExportCspBlob(true));
                }
                return rsa;
            }
        }

        public static class File
        {
            public static void FolderDelete(string folder)
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }

            public static void FileCopy(string source, string target)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                System.IO.File.Copy(source, target, true);
            }

            public static bool IsExists(string file)
            {
                return System.IO.File.Exists(file);
            }
        }

        public static class Zip
        {
            public static void ZipFolder(string folder, string zipFile)
            {
                if (System.IO.File.Exists(zipFile)) System.IO.File.Delete(zipFile);
                ZipFile.CreateFromDirectory(folder, zipFile);
            }

            public static void UnZip(string zipFile, string folder)
            {
                ZipHelper.UnZipFile(zipFile, folder);
            }
        }
    }
}
