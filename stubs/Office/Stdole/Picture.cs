// Stand-in for the OLE picture interfaces of the stdole interop assembly (see stubs/Office/README.md):
// the types a ribbon image is handed to Office as. The running host's COM objects answer casts to them
// by their interface ids (olectl.h IID_IPicture / IID_IPictureDisp).
using System.Runtime.InteropServices;

namespace stdole
{
    [ComImport, Guid("7BF80980-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPicture
    {
    }

    [ComImport, Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }
}
