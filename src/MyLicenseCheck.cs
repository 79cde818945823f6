/*
 * Exports activation and key checks to native callers. Activate blocks on a shared
 * ManualResetEvent until a server callback or an exception releases it; the callbacks store the
 * key, hardware id and success flag in static fields. GetActivatedResult and GetHardwareId then
 * return those fields, so they are meaningful only after Activate has returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;


namespace LicenseCheck
{
    public static class MyLicenseCheck
    {
        static Activation.ActivateResult activateResult;

        static ONLICENSECHECK onLicenseComplete;
        static ONLICENSECHECK onLicenseException;

        static long func1;
        static long func2;

        /// <summary>
        /// Created on the first Activate call and reset at the start of each one; either callback
        /// or the catch block sets it.
        /// </summary>
        static ManualResetEvent checkEvent;

        /// <summary>
        /// Only the completion callback sets this to true; the exception callback leaves it false.
        /// </summary>
        static bool CheckResult;
        static string ActivatedKey;
        static string CurHardwareId;


        [DllExport("Activate")]
        static bool Activate(int productId, string strKey, string hardwareId)
        {

            // An input with no key-shaped text yields an empty string, and Activate then returns
            // false without contacting anything.
            string key = NativeHelper.MatchLicenseKey(strKey);
            string name = "";

            if (checkEvent == null)
                checkEvent = new ManualResetEvent(false);

            if (key == "")
            {
                return false;
            }

            try
            {
                checkEvent.Reset();

                CheckResult = false;

                activateResult = Activation.ActivateKeys(productId, key, hardwareId, name);

                // Handlers are attached only after ActivateKeys has started the request.
                Activation.serverLicensingClient.OnLicensingComplete += new SoftActivate.Licensing.LicensingCompleteEventHandler(OnLicensingComplete);
                Activation.serverLicensingClient.OnLicensingException += new SoftActivate.Licensing.LicensingExceptionEventHandler(OnLicensingException);
            }

            catch (Exception e)
            {
                checkEvent.Set();
                return false;
            }

            // Blocks until a callback sets the event; true here only means the wait finished, and
            // the license outcome comes from GetActivatedResult.
            checkEvent.WaitOne();

            return true;
        }

        [DllExport("GetActivatedResult")]
        public static bool GetActivatedResult(out string activatedKey)
        {
            // Before any callback has run, this is null and the return value is false.
            activatedKey = ActivatedKey;

            return CheckResult;
        }

        [DllExport("GetHardwareId")]
        public static void GetHardwareId(out string hardwareId)
        {
            hardwareId = CurHardwareId;
        }

        [DllExport("Activate2")]
        public static bool Activate(int productId, string strKey)
        {
            string hardwareId = Activation.GetCurrentHardwareId();
            return Activate(productId, strKey, hardwareId);
        }

        static void OnLicensingException(Exception ex)
        {
            string activatedKey = "";
            string hardwareId = "";
            //on exception
            activateResult = Activation.GetActivateResult(out activatedKey, out hardwareId);

            ActivatedKey = activatedKey;
            CurHardwareId = hardwareId;

            checkEvent.Set();
        }

        /// <summary>
        /// Marks the check as done whether or not GetActivateResult reports an activated license.
        /// </summary>
        static void OnLicensingComplete()
        {
            string activatedKey = "";
            string hardwareId = "";
            activateResult = Activation.GetActivateResult(out activatedKey, out hardwareId);

            CheckResult = true;

            ActivatedKey = activatedKey;
            CurHardwareId = hardwareId;

            checkEvent.Set();


        }

        [DllExport("CheckProductKey2")]
        public static bool CheckProductKey2(int productId, string hardwareId, string productkey, string activatekey)
        {
            return Activation.CheckProductKey(productId, hardwareId, productkey, activatekey);
        }

        [DllExport("CheckProductKey")]
        public static bool CheckProductKey(int productId, string productKey, string activateKey)
        {
            string hardwareId = Activation.GetCurrentHardwareId();
            return Activation.CheckProductKey(productId, hardwareId, productKey, activateKey);
        }
    }
}
