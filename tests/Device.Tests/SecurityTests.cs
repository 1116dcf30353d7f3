using System.IO;
using System.Security.Cryptography;
using System.Text;
using Tizen.TV.Security.SecureStorage;
using Tizen.TV.Security.VDKeyManager;
using Xunit;
using SdpApi = Tizen.TV.Security.SDP.API;
using SimeApi = Tizen.TV.Security.SecureIME.API;
using StorageApi = Tizen.TV.Security.SecureStorage.API;

namespace Device.Tests
{
    // 056's jobs on the C stand-ins of the secure storage, SDP installer, key manager and secure IME.
    public class SecurityTests
    {
        [Fact]
        public void SecureStorageKeepsDataByNameUntilDeleted()
        {
            var creds = new Credentials();
            Assert.Equal(0, StorageApi.InitCredentials(ref creds, 7, 1, 2, 1, 0));
            Assert.Equal(7u, creds.module_id);
            byte[] data = Encoding.UTF8.GetBytes("pin=4321"), read = null;
            Assert.Equal(0, StorageApi.Write(data, "SecurityTests.pin", creds));
            Assert.True(StorageApi.CheckSSValidate("SecurityTests.pin", creds));
            Assert.Equal(0, StorageApi.Read(ref read, "SecurityTests.pin", creds));
            Assert.Equal(data, read);
            Assert.Equal(0, StorageApi.Delete("SecurityTests.pin", creds));
            Assert.NotEqual(0, StorageApi.Read(ref read, "SecurityTests.pin", creds));
        }

        [Fact]
        public void KeyManagerEncryptsWithTheStoredKeyAndDecryptsBack()
        {
            byte[] key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
            byte[] plain = Encoding.UTF8.GetBytes("a secret for the remote");
            KeyManager.KvsStoreDoubleEncryptedKey(3, 1, key);
            byte[] cipher = KeyManager.KvsAesEncrypt(3, 128, 1, 1, plain, iv);
            using var aes = Aes.Create();
            aes.Key = key;
            Assert.Equal(aes.EncryptCbc(plain, iv), cipher);
            Assert.Equal(plain, KeyManager.KvsAesDecrypt(3, 128, 1, 1, cipher, iv));
        }

        [Fact]
        public void SdpInstallsAPackageFromAFileOrABuffer()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            Assert.Equal(0, SdpApi.InstallFromFile(path));
            File.Delete(path);
            Assert.Equal(-1, SdpApi.InstallFromFile(path));
            Assert.Equal(0, SdpApi.InstallFromBuffer(new byte[] { 4, 5 }));
        }

        [Fact]
        public void SecureImeGivesTheTypedInputEncryptedAndTheKeyPairDecryptsIt()
        {
            using var rsa = RSA.Create(1024);
            RSAParameters p = rsa.ExportParameters(true);
            byte[] n = p.Modulus, d = p.D;
            Assert.Equal(0, SimeApi.CreateSIME(0, 0, 4, 8, n, p.Exponent, d));
            SimeApi.ProcessKeyEvent("1", out int close);
            SimeApi.ProcessKeyEvent("Return", out close);
            Assert.Equal(0, close);
            foreach (string key in new[] { "2", "3", "4", "Return" }) SimeApi.ProcessKeyEvent(key, out close);
            Assert.Equal(1, close);
            Assert.Equal(0, SimeApi.GetData(out byte[] encKey, out byte[] encData, out int len));
            Assert.Equal(4, len);
            Assert.Equal(0, SimeApi.DecryptWithRSAKeyPair(ref n, ref d, len, ref encKey, ref encData, out byte[] plain));
            Assert.Equal("1234", Encoding.ASCII.GetString(plain));
            Assert.Equal(0, SimeApi.DeleteSIME());
        }
    }
}
