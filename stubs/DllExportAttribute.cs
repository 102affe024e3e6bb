// Stand-in for the DllExport build step's attribute, which no package here serves. It only marks
// a method as a native export under a name; turning the method into that export is the package's
// Windows build step, which does not run here. A caller that plays the native loader's part finds
// the method by ExportName.
namespace System.Runtime.InteropServices
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
            ExportName = exportName;
        }

        public string ExportName { get; }

        public CallingConvention CallingConvention { get; set; }
    }
}
