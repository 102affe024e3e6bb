using System.Runtime.InteropServices;

namespace JalnoRa
{
    /// <summary>
    /// The COM event interface of Salaus_dll. The class raises no events.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDorientation
    {
    }
}
