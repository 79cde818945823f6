// Stand-in for the DllExport package's attribute. Without that package's build step
// nothing is exported natively; .NET callers call the marked methods directly.
namespace System.Runtime.InteropServices
{
    [AttributeUsage(AttributeTargets.Method)]
    public class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
        }
    }
}
