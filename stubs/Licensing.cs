// Stand-in for the SoftActivate.Licensing SDK, with only the members that LicenseCheck calls.
// The maker's key and signature scheme is not here, and the templates in Activation.cs hold
// placeholders: so no product key and no activation key is valid. IsKeyValid and
// IsLicenseValid answer false for every key.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace SoftActivate.Licensing
{
    public delegate void LicensingCompleteEventHandler();

    public delegate void LicensingExceptionEventHandler(Exception ex);

    public enum TIME_VALIDATION_METHOD
    {
        TVM_NONE
    }

    // 0 has no name: the status of a server client that has had no answer.
    public enum LICENSE_STATUS
    {
        LS_FAIL_INVALID_ACTIVATION_KEY = 1,
        LS_FAIL_HARDWARE_ID_MISMATCH,
        LS_FAIL_KEY_IS_EXPIRED
    }

    public class KeyTemplate
    {
        public KeyTemplate(int groupCount, int groupLength, string key, string keyData,
                           int signatureBits, int dataBits, string dataFieldName)
        {
        }
    }

    public class KeyValidator
    {
        public KeyValidator(KeyTemplate template, string key)
        {
        }

        public bool IsKeyValid()
        {
            return false;
        }

        public byte[] QueryValidationData()
        {
            throw new InvalidOperationException("The key is not valid.");
        }

        public int QueryIntKeyData(string fieldName)
        {
            throw new InvalidOperationException("The key is not valid.");
        }
    }

    public static class KeyHelper
    {
        public static string GetCurrentHardwareId()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return Convert.ToHexString(hash, 0, 10);
        }
    }

    public class LicensingClient
    {
        private readonly string serverUrl;
        private readonly string productKey;
        private readonly int productId;

        // A local client, checking an activation key that was given.
        public LicensingClient(KeyTemplate template, string productKey, byte[] validationData,
                               string hardwareId, string activationKey)
        {
            HardwareId = hardwareId;
            ActivationKey = activationKey;
            LicenseStatus = LICENSE_STATUS.LS_FAIL_INVALID_ACTIVATION_KEY;
        }

        // A client that asks the activation server at serverUrl for a licence.
        public LicensingClient(string serverUrl, KeyTemplate template, string productKey,
                               byte[] validationData, int productId)
        {
            this.serverUrl = serverUrl;
            this.productKey = productKey;
            this.productId = productId;
            HardwareId = KeyHelper.GetCurrentHardwareId();
        }

        // Never raised: no licence that the server sends can be verified here.
#pragma warning disable CS0067
        public event LicensingCompleteEventHandler OnLicensingComplete;
#pragma warning restore CS0067
        public event LicensingExceptionEventHandler OnLicensingException;

        public TIME_VALIDATION_METHOD TimeValidationMethod { get; set; }
        public string ActivationKey { get; }
        public string HardwareId { get; }
        public LICENSE_STATUS LicenseStatus { get; private set; }
        public DateTime LicenseExpirationDate { get; }

        public bool IsLicenseValid()
        {
            return false;
        }

        // Returns at once; the answer, or the error, comes through OnLicensingException
        // on another thread.
        public void BeginAcquireLicense()
        {
            Task.Run(AcquireLicense);
        }

        private async Task AcquireLicense()
        {
            try
            {
                using HttpClient http = new HttpClient();
                FormUrlEncodedContent request = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["ProductKey"] = productKey,
                    ["ProductId"] = productId.ToString(),
                    ["HardwareId"] = HardwareId
                });
                HttpResponseMessage response = await http.PostAsync(serverUrl, request);
                response.EnsureSuccessStatusCode();
                LicenseStatus = Enum.Parse<LICENSE_STATUS>((await response.Content.ReadAsStringAsync()).Trim());
            }
            catch (Exception e)
            {
                OnLicensingException?.Invoke(e);
                return;
            }
            OnLicensingException?.Invoke(new Exception("The activation server refused the key: " + LicenseStatus));
        }
    }
}
