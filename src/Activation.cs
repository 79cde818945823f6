/*
 * Validates a product key and obtains a license for it, first from a local check bound to a
 * hardware id and otherwise by starting a server request that completes later. ActivateKeys fills
 * the two static clients, and GetActivateResult reads them afterwards, so it must run only after
 * ActivateKeys. If the local license is valid, GetActivateResult never touches the server client.
 * CheckProductKey is a separate check that rebuilds its own template and client from the values
 * passed in and uses neither static field.
 */
using System;
using SoftActivate.Licensing;

namespace LicenseCheck
{
    class Activation
    {
        private const int SAMPLE_PRODUCT_ID_NO_VALIDATION_FIELDS = 0x3039; // 12345
        private const int SAMPLE_PRODUCT_ID_WITH_VALIDATION_FIELDS = 0xD431; // 54321

        /// <summary>
        /// Replaced on every ActivateKeys call; GetActivateResult reads it first and dereferences
        /// it, so calling that method before any activation throws.
        /// </summary>
        public static LicensingClient localLicensingClient;
        /// <summary>
        /// Assigned only when the local check fails; otherwise it keeps whatever an earlier call
        /// left there, which is null before any server attempt.
        /// </summary>
        public static LicensingClient serverLicensingClient;
        
        public enum ActivateResult
        {
            None = 0,
            KeyInvalid,
            Activated,
            HardwareIdError,
            WaitingServer,
            TimeOut,
            KeyExpired,
            Unknown
        }
        /// <summary>
        /// Returns Activated when the local license is already valid, otherwise WaitingServer right
        /// after starting the server request, without waiting for its outcome; the final result is
        /// read later through GetActivateResult.
        /// </summary>
        public static ActivateResult ActivateKeys(int productId, string productKey, string hardwareId, string userName="")
        {
            ActivateResult activateResult = ActivateResult.None;

            KeyTemplate licenseTemplate;

            // Product 5 gets its own key template; every other id, for example 7, falls through to
            // the default template.
            if (productId == 5)
            {
                licenseTemplate = new KeyTemplate(5, 5,
                    "PRODUCT5_KEY_PLACEHOLDER",
                    "PRODUCT5_KEY_DATA_PLACEHOLDER",
                    109, 16, "ProductId");
            }
            else
            {
                licenseTemplate = new KeyTemplate(5, 5,
                    "DEFAULT_KEY_PLACEHOLDER",
                    "DEFAULT_KEY_DATA_PLACEHOLDER", 109, 16, "ProductId");
            }

            // Stays null when the key fails validation, and that null is then handed to both
            // clients.
            byte[] validationData = null;

            KeyValidator keyValidator = new KeyValidator(licenseTemplate,productKey);
            
            if (keyValidator.IsKeyValid())
            {
                validationData = keyValidator.QueryValidationData();
            }
            
            // Sits in the argument position where CheckProductKey passes the stored activation
            // key, so this local check runs with an empty string there.
            string lastUser = "";

            localLicensingClient = new LicensingClient(licenseTemplate, productKey,
                                                                    validationData, hardwareId,
                                                                    lastUser);
            // Set before IsLicenseValid below, so that check runs with the time validation method
            // set to none.
            localLicensingClient.TimeValidationMethod =
                TIME_VALIDATION_METHOD.TVM_NONE;


            if (!localLicensingClient.IsLicenseValid()) {

                Console.WriteLine("Product needs to be activated");
                Console.Write("Requesting license activation from server...");


                //Activated By Server
                serverLicensingClient = new LicensingClient("http://activate.example/",licenseTemplate,
                                                            productKey, validationData, productId);
                serverLicensingClient.TimeValidationMethod =
                TIME_VALIDATION_METHOD.TVM_NONE;


                try
                {
                    // Only starts the request; the outcome arrives through the client's completion
                    // or exception events, which callers must subscribe to, so "done." means the
                    // request was started, not that a license was granted.
                    serverLicensingClient.BeginAcquireLicense();
                    Console.WriteLine("done.");
                }
                catch (Exception e)
                {
                   Console.Write("Exception caught during activation (is the server started ?) ! " + e.Message);
                }

                // Returned whether or not starting the request threw.
                activateResult = ActivateResult.WaitingServer;

            }
            else
            {
                Console.WriteLine("Local Activation successfully!");
                activateResult = ActivateResult.Activated;
            }


            return activateResult;
            
        }

        /// <summary>
        /// Prefers the local client: if it is valid, its activation key and hardware id are
        /// returned. Otherwise the server client's status is mapped to a result, and on failure
        /// both out values stay empty.
        /// </summary>
        public static ActivateResult GetActivateResult(out string activateKey, out string hardwareId)
        {
            ActivateResult activateResult = ActivateResult.None;
            activateKey = "";
            hardwareId = "";

            if (localLicensingClient.IsLicenseValid() == true)
            {
                activateKey = localLicensingClient.ActivationKey;
                hardwareId = localLicensingClient.HardwareId;
                activateResult = ActivateResult.Activated;
                return activateResult;
            }
            else
            {
                //Get by Server
                LicensingClient serverLicensingClient = Activation.serverLicensingClient;

                if (serverLicensingClient.IsLicenseValid() == false)
                {


                    // Only three library statuses have their own result; any other failure status
                    // becomes Unknown.
                    switch (serverLicensingClient.LicenseStatus)
                    {
                        case LICENSE_STATUS.LS_FAIL_INVALID_ACTIVATION_KEY:
                            {
                                activateResult = ActivateResult.KeyInvalid;
                            }
                            break;
                        case LICENSE_STATUS.LS_FAIL_HARDWARE_ID_MISMATCH:
                            {
                                activateResult = ActivateResult.HardwareIdError;
                            }
                            break;
                        case LICENSE_STATUS.LS_FAIL_KEY_IS_EXPIRED:
                            {
                                DateTime expireDate = serverLicensingClient.LicenseExpirationDate;
                                activateResult = ActivateResult.KeyExpired;
                            }
                            break;
                        default:
                         activateResult = ActivateResult.Unknown;
                         break;
                         
                    }


                    Console.WriteLine("Activation validation failed. Reason: " + activateResult.ToString());
                }
                else
                {

                    activateResult = ActivateResult.Activated;
                    activateKey = serverLicensingClient.ActivationKey;
                    hardwareId = serverLicensingClient.HardwareId;
                    DateTime licenseExpirationDate =
                    serverLicensingClient.LicenseExpirationDate;
                    // A MinValue expiration date is treated as a license that never expires; other
                    // dates are printed as month/day/year without zero padding.
                    if (licenseExpirationDate == DateTime.MinValue)
                    {
                        Console.WriteLine("License Expiration Date: Never");
                    }
                    else
                    {
                        Console.WriteLine("License Expiration Date: " + licenseExpirationDate.Month + "/" +
                            licenseExpirationDate.Day + "/" +
                            licenseExpirationDate.Year);
                    }
                }

            }

            return activateResult;
        }



        public static string GetCurrentHardwareId()
        {
            return KeyHelper.GetCurrentHardwareId();
        }



        /// <summary>
        /// Works offline: all three strings must be non-empty, the key must pass validation, and
        /// its embedded ProductId field must equal productId before the license is checked against
        /// the given hardware id and activation key. A key for product 7 checked with productId 5
        /// returns false without building a client.
        /// </summary>
        public static bool CheckProductKey(int productId, string hardwareId, string productKey, string activationKey)
        {
            bool result = false;

            if (!string.IsNullOrEmpty(hardwareId) && !string.IsNullOrEmpty(productKey) && !string.IsNullOrEmpty(activationKey))
            {
                KeyTemplate licenseTemplate;

                if (productId == 5)
                {
                    licenseTemplate = new KeyTemplate(5, 5,
                    "PRODUCT5_KEY_PLACEHOLDER",
                    "PRODUCT5_KEY_DATA_PLACEHOLDER",
                    109, 16, "ProductId");
                }
                else
                {
                    licenseTemplate = new KeyTemplate(5, 5,
                        "DEFAULT_KEY_PLACEHOLDER",
                        "DEFAULT_KEY_DATA_PLACEHOLDER", 109, 16, "ProductId");
                }

                KeyValidator keyValidator = new KeyValidator(licenseTemplate, productKey);

                if (keyValidator.IsKeyValid() && keyValidator.QueryIntKeyData("ProductId") == productId)
                {
                    // Validation data is passed as null here, unlike in ActivateKeys, and the
                    // activation key takes the fifth argument.
                    LicensingClient localLC = new LicensingClient(licenseTemplate, productKey, null, hardwareId, activationKey);
                    if (localLC.IsLicenseValid())
                    {
                        result = true;
                    }
                }
            }



            if (result == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
