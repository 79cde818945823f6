/*
 * Tests MyLicenseCheck's calls: activation with a key found in text, text without a full key, and
 * activation keys that are expected to fail validation.
 */
using System;
using System.IO;
using LicenseCheck;
using Xunit;

namespace LicenseCheck.Tests
{
    // Activate2 asks the stand-in activation server, reached through http_proxy (see README.md).
    public class MyLicenseCheckTests
    {
        const string ProductKey = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";

        [Fact]
        public void Activate2_KeyInText_EndsInServerRefusal()
        {
            // Console output is captured so the printed refusal reason can be checked, and the
            // finally block restores Console.Out even if the call throws.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.True(MyLicenseCheck.Activate(12345, "key: " + ProductKey));
            }
            finally
            {
                Console.SetOut(console);
            }

            // Activate returned true, yet no activation is recorded and the key comes back empty.
            Assert.False(MyLicenseCheck.GetActivatedResult(out string activatedKey));
            Assert.Equal("", activatedKey);
            Assert.Contains("Reason: KeyInvalid", output.ToString());
        }

        [Fact]
        public void Activate2_TextWithoutKey_ReturnsFalse()
        {
            // The text holds only two of the five five-letter groups that ProductKey has.
            Assert.False(MyLicenseCheck.Activate(12345, "no key here: ABCDE-FGHIJ"));
        }

        [Fact]
        public void CheckProductKey_EmptyOrUnverifiedActivationKey_IsFalse()
        {
            Assert.False(MyLicenseCheck.CheckProductKey(12345, ProductKey, ""));
            Assert.False(MyLicenseCheck.CheckProductKey(12345, ProductKey, "SOME-ACTIVATION-KEY"));
        }

        [Fact]
        public void CheckProductKey2_GivenHardwareId_IsFalse()
        {
            // Twenty hex characters is the length GetCurrentHardwareId returns, because it
            // converts 10 hash bytes to hex.
            Assert.False(MyLicenseCheck.CheckProductKey2(5, "0123456789ABCDEF0123", ProductKey, "SOME-ACTIVATION-KEY"));
        }
    }
}
