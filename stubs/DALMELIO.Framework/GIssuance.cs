// Stand-in for the host framework's issuance tools: the CA lock (a device), files and zip packages.
using System;
using System.Collections.Generic;

namespace DALMELIO.Framework
{
    public static partial class GIssuance
    {
        public static class Security
        {
            public static string CA锁内企业名称 => throw new NotImplementedException();
            public static string CA锁硬件序列号 => throw new NotImplementedException();
            public static string 签名公钥 => throw new NotImplementedException();
            public static string 加密公钥 => throw new NotImplementedException();
            public static string 数字签名 { get; private set; }
            public static string 数字信封 { get; private set; }

            public static void SignAndEncrypt(string zipFile, string encFile, string password) { throw new NotImplementedException(); }
            public static void Decrypt(string encFile, string zipFile, string envelope) { throw new NotImplementedException(); }
            public static bool VerifySign(string file, string signature, string publicKey) { throw new NotImplementedException(); }
        }

        public static class File
        {
            public static void FolderDelete(string folder) { throw new NotImplementedException(); }
            public static void FileCopy(string source, string target) { throw new NotImplementedException(); }
            public static bool IsExists(string file) { throw new NotImplementedException(); }
        }

        public static class Zip
        {
            public static void ZipFolder(string folder, string zipFile) { throw new NotImplementedException(); }
            public static void UnZip(string zipFile, string folder) { throw new NotImplementedException(); }
        }
    }
}
