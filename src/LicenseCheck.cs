/*
 * Declares an interface for initialising, activating and checking keys, plus a parameterless
 * callback signature with cdecl calling convention.
 */
using System;
using System.Runtime.InteropServices;


namespace LicenseCheck
{


    public interface ILicenseCheck
    {
        void Init(IntPtr f1, IntPtr f2);

        bool Activate(string strKey);
        bool CheckProductKey(string strKey, string activateKey);
    }



    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ONLICENSECHECK();





}
