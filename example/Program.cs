/*
 * Runs MyLicenseCheck's calls from the command line. Two arguments activate a product key found in
 * the given text, then print the activation result and the hardware ID. Three arguments check a
 * product key against an activation key. Any other count prints usage and exits with 1.
 */
using System;
using LicenseCheck;

// Does the native host's part: calls MyLicenseCheck's exports with the command line's input.
if (args.Length == 2)
{
    // int.Parse throws if the productId argument is not a number.
    Console.WriteLine("Activate2: " + MyLicenseCheck.Activate(int.Parse(args[0]), args[1]));
    Console.WriteLine("GetActivatedResult: " + MyLicenseCheck.GetActivatedResult(out string activatedKey)
                      + ", activated key: \"" + activatedKey + "\"");
    MyLicenseCheck.GetHardwareId(out string hardwareId);
    Console.WriteLine("GetHardwareId: \"" + hardwareId + "\"");
}
else if (args.Length == 3)
{
    Console.WriteLine("CheckProductKey: " + MyLicenseCheck.CheckProductKey(int.Parse(args[0]), args[1], args[2]));
}
else
{
    Console.WriteLine("usage: Example <productId> <text holding the product key>");
    Console.WriteLine("       Example <productId> <product key> <activation key>");
    return 1;
}
return 0;
