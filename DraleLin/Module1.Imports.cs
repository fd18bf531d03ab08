/*
 * Declares process-wide static state and native entry points for the Module1 partial class, plus
 * one managed helper that renders bytes as hexadecimal text. Every import binds by name to the
 * single file named in NativeLibrary and carries the same attribute set. Parameters are mostly
 * blittable pointers, integers or structs, passed to the export unchanged. The exceptions are
 * bool, string and object, which the marshaller converts. The runtime loads the file and resolves
 * each export on the first call to that import.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using NativeLayouts;

// Native functions and data of the original mixed-mode DLL that Module1 uses. They are declared the
// way Module1 declares its other native functions; no job on this host reaches them.
internal partial class Module1
{
	/// <summary>
	/// Every import names this constant, so changing it retargets all of them at once. A missing
	/// file raises DllNotFoundException on the first call to any import. A missing export raises
	/// EntryPointNotFoundException on the first call to that import only.
	/// </summary>
	internal const string NativeLibrary = "DraleLin.Native.dll";

	/// <summary>
	/// Static fields start as zero, false or null when the type loads and are shared by every
	/// thread in the process.
	/// </summary>
	internal static uint DcsValue;

	/// <summary>
	/// Until it is assigned, this holds the enum's zero value.
	/// </summary>
	internal static NativeLayouts.EUncPathResolution UncPathResolutionMode;

	internal static uint __native_dllmain_reason;

	internal static __enative_startup_state __native_startup_state;

	internal static uint __native_vcclrit_reason;

	internal static bool baf;

	internal static bool hasDefaultDomain;

	internal static bool bai;

	/// <summary>
	/// This is a plain int, so updates made from several threads need Interlocked to keep the count
	/// exact.
	/// </summary>
	internal static int moduleReferenceCount;

	internal static bool nativeExitPending;

	internal static ulong onExitSize;

	/// <summary>
	/// Points to a slot holding a managed function pointer that takes and returns nothing. Reading,
	/// dereferencing or calling through it needs an unsafe context, and the field is null until
	/// assigned.
	/// </summary>
	internal static unsafe delegate*<void>* onExitBegin;

	internal static unsafe delegate*<void>* onExitEnd;

	internal static ushort traceLanguageId;

	internal static bool traceLanguageIdInitialized;

	/// <summary>
	/// With SetLastError, the runtime saves the thread's last error right after the call, and
	/// Marshal.GetLastWin32Error reads it back. Read it before any other such call replaces it.
	/// Cdecl makes the caller pop the arguments, so the export must use that convention. With no
	/// EntryPoint, the export is looked up by this method's own name. On the .NET Framework,
	/// SuppressUnmanagedCodeSecurity skips the permission stack walk each call would otherwise
	/// make; runtimes without code access security ignore it.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void AssignClusterAttr(DraleLin.CClusterResourceAttr* arg0, DraleLin.CClusterResourceAttr* arg1);

	/// <summary>
	/// Both AssignString overloads give no EntryPoint, so both bind to the same export name. Each
	/// caller's argument list must match what that export reads.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.StringCa* AssignString(NativeLayouts.StringCa* arg0, NativeLayouts.StringCa* arg1);

	/// <summary>
	/// The two ulong arguments are always 64 bits wide and are passed as given. The returned
	/// pointer comes back untouched: the runtime neither tracks nor frees it.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.StringCa* AssignString(NativeLayouts.StringCa* arg0, NativeLayouts.StringCa* arg1, ulong arg2, ulong arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.StringCa* AssignStringChecked(NativeLayouts.StringCa* arg0, NativeLayouts.StringCa* arg1, ulong arg2, ulong arg3);

	/// <summary>
	/// The int result comes back exactly as the export returns it. Any error detail beyond that is
	/// in the saved last error.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int BuildOsVersionDescription(DraleLin.COsVersion* arg0, NativeLayouts.StringCa* arg1);

	/// <summary>
	/// Pointer arguments are passed as raw addresses. The caller must keep the pointed-to memory
	/// fixed (fixed, stackalloc or native memory) for the length of the call.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ClearIteratorStorage(NativeLayouts.EntryListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ClearIteratorStorageAlt(NativeLayouts.EntryListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ClearNodeStorage(NativeLayouts.ElementStorage* arg0);

	/// <summary>
	/// Though named like a Win32 function, this resolves only against NativeLibrary's exports,
	/// because a DllImport searches just the file it names.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CloseHandle(void* arg0);

	/// <summary>
	/// Like CloseHandle above, this resolves in NativeLibrary, not in a system DLL.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CloseServiceHandle(NativeLayouts.SC_HANDLE__* arg0);

	/// <summary>
	/// The address is taken as a 64-bit integer, so a caller holding a pointer must cast it to
	/// long.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void CoTaskMemFree(long arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructAcc(NativeLayouts.AllocatorAci* arg0, NativeLayouts.ElementAcc* arg1, NativeLayouts.ElementAcc* arg2);

	/// <summary>
	/// The third argument is the address of a pointer to 16-bit units. The variable holding that
	/// pointer must stay in place for the call.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructCaFromChars(NativeLayouts.BufferCr* arg0, NativeLayouts.StringCa* arg1, ushort** arg2);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructComputerNameFormat(NativeLayouts.ComputerNameFormatAllocator* arg0, NativeLayouts.ComputerNameFormatElement* arg1, NativeLayouts.ComputerNameFormatElement* arg2);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructEntry(NativeLayouts.EntryElement* arg0, NativeLayouts.EntryElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructEntryAlt(NativeLayouts.EntryElement* arg0, NativeLayouts.EntryElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructFcpAdapterAttr(NativeLayouts.CFcpAdapterAttr* arg0, NativeLayouts.CFcpAdapterAttr* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructHc(NativeLayouts.HcElement* arg0, NativeLayouts.HcElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructHeaderElement(NativeLayouts.HeaderElement* arg0, NativeLayouts.HeaderElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructHeaderElementAlt(NativeLayouts.HeaderElement* arg0, NativeLayouts.HeaderElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructIScsiAdapterAttr(NativeLayouts.CIScsiAdapterAttr* arg0, NativeLayouts.CIScsiAdapterAttr* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructKn(NativeLayouts.KnElement* arg0, NativeLayouts.KoElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructNc(NativeLayouts.NcElement* arg0, NativeLayouts.NcElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructNetShare(DraleLin.CNetShare* arg0, DraleLin.CNetShare* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructPingState(DraleLin.CPingState* arg0, DraleLin.CPingState* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructPoolElement(NativeLayouts.PoolElement* arg0, NativeLayouts.PoolElement* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructRj(NativeLayouts.AllocatorRa* arg0, NativeLayouts.ValueRj* arg1, NativeLayouts.ValueRj* arg2);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ConstructVssDescriptor(DraleLin.CVssFileDescriptor* arg0, DraleLin.CVssFileDescriptor* arg1);

	/// <summary>
	/// With no CharSet given, the marshaller reads the returned pointer as a null-terminated ANSI
	/// string, then frees it with CoTaskMemFree. The export must therefore return memory allocated
	/// that way. Each bool is passed as a 4-byte value: true becomes 1 and false becomes 0.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe string ConvertToManagedStringCore(NativeLayouts.StringCa* arg0, bool arg1, bool arg2, bool arg3, ushort* arg4);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyAab(NativeLayouts.ElementAab* arg0, NativeLayouts.ElementAab* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyComputerNameFormatCore(NativeLayouts.ComputerNameFormatAllocator* arg0, NativeLayouts.ComputerNameFormatElement* arg1, NativeLayouts.ComputerNameFormatElement* arg2);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyConstructQuiesceResult(NativeLayouts.CQuiesceResult* arg0, NativeLayouts.CQuiesceResult* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyConstructWb(NativeLayouts.ElementWb* arg0, NativeLayouts.ElementWb* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyDatasetId(DraleLin.CDatasetId* arg0, DraleLin.CDatasetId* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyDismountResult(NativeLayouts.CDismountSnapshotResult* arg0, NativeLayouts.CDismountSnapshotResult* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyDismountTask(NativeLayouts.CDismountSnapshotTask* arg0, NativeLayouts.CDismountSnapshotTask* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyHypervVm(NativeLayouts.CHypervVm* arg0, NativeLayouts.CHypervVm* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyQq(NativeLayouts.ElementQq* arg0, NativeLayouts.ElementQq* arg1);

	/// <summary>
	/// The last argument is a struct passed by value. Its bytes are copied onto the native stack,
	/// so its managed layout must match the export's.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe NativeLayouts.CQuiesceResult* CopyQuiesceResults(NativeLayouts.CQuiesceResult* arg0, NativeLayouts.CQuiesceResult* arg1, NativeLayouts.CQuiesceResult* arg2, NativeLayouts._Nonscalar_ptr_iterator_tag arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopySystemProperty(NativeLayouts.CSystemProperty* arg0, NativeLayouts.CSystemProperty* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyVolumeFlushState(NativeLayouts.CVolumeFlushState* arg0, NativeLayouts.CVolumeFlushState* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CopyWs(NativeLayouts.ElementWs* arg0, NativeLayouts.ElementWs* arg1);

	/// <summary>
	/// The bool is widened to a 4-byte value, so true arrives as 1 and false as 0. The int result
	/// is returned unchanged.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CreateSnapshotCore(NativeLayouts.CSnapshotState* arg0, NativeLayouts.CCreateSnapshotResponse* arg1, NativeLayouts.CCreateSnapshotRequest* arg2, bool arg3);

	/// <summary>
	/// The result is read as a 4-byte value, so any nonzero return counts as true.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool DatasetIdEqualsCore(DraleLin.CDatasetId* arg0, DraleLin.CDatasetId* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAajStorage(NativeLayouts.NativeBlock08* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAax(NativeLayouts.NativeBlock32_14* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAbaStorage(NativeLayouts.NativeBlock28* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAbb(NativeLayouts.NativeBlock32_13* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAcs(NativeLayouts.BufferAcs* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyAcu(NativeLayouts.NativeBlock32_02* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyBufferStorage(NativeLayouts.NativeBlock32_04* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyHc(NativeLayouts.HcStorage* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyMrStorage(NativeLayouts.NativeBlock05* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyNc(NativeLayouts.NcStorage* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyPa(NativeLayouts.NativeBlock32_27* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyPq(NativeLayouts.BufferPq* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyQm(NativeLayouts.NativeBlock32_25* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyQo(NativeLayouts.NativeBlock32_11* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyQueueStorage(NativeLayouts.NativeBlock02* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyStorageId(NativeLayouts.CStorageId* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyTaStorage(NativeLayouts.NativeBlock18* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyVz(NativeLayouts.NativeBlock32_06* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyWm(NativeLayouts.NativeBlock32_19* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyWu(NativeLayouts.ElementWu* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyWxStorage(NativeLayouts.NativeBlock12* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyXi(NativeLayouts.BufferXi* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyYfStorage(NativeLayouts.NativeBlock23* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyZb(NativeLayouts.NativeBlock32_03* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyZz(NativeLayouts.NativeBlock32_28* arg0);

	/// <summary>
	/// The final bool is marshalled as a 4-byte value, like every bool parameter in this class.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FormatIntoXh(NativeLayouts.NativeBlock32_33* arg0, NativeLayouts.TargetXh* arg1, NativeLayouts.StringCa* arg2, bool arg3);

	/// <summary>
	/// The 16-bit-unit pointer must point to memory that stays fixed for the call. Nothing here
	/// appends a terminator.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ForwardCreateSnapshotWriter(NativeLayouts.CSnapshotState* arg0, ushort* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FreeBlock(void* arg0);

	/// <summary>
	/// This resolves in NativeLibrary, like the other system-named imports here.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ushort GetSystemDefaultLangID();

	/// <summary>
	/// Three bool arguments travel as 4-byte values. The ulong between the pointer and them is
	/// passed as given, and a nonzero result reads as true.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool IsModuleNameValidCore(ushort* arg0, ulong arg1, bool arg2, bool arg3, bool arg4);

	/// <summary>
	/// Takes and returns nothing, so its only visible outcomes are native state and the saved last
	/// error.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void LoadUncPathSettings();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MoveQq(NativeLayouts.ElementQq* arg0, NativeLayouts.ElementQq* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAaf(NativeLayouts.IteratorAaf* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAafAlt(NativeLayouts.IteratorAaf* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAay(NativeLayouts.BufferAay* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAayCopy(NativeLayouts.BufferAay* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAbd(NativeLayouts.BufferAbd* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAbdCopy(NativeLayouts.BufferAbd* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAcg(NativeLayouts.IteratorAcg* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAcgAlt(NativeLayouts.IteratorAcg* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAcv(NativeLayouts.IteratorAcv* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAcvVia(NativeLayouts.IteratorAcv* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAdh(NativeLayouts.BufferAdh* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeAdhVia(NativeLayouts.BufferAdh* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeLc(NativeLayouts.BufferLc* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizePp(NativeLayouts.BufferPp* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizePpCopy(NativeLayouts.BufferPp* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeRh(NativeLayouts.IteratorRh* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeRi(NativeLayouts.IteratorRi* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeRk(NativeLayouts.BufferRk* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeWt(NativeLayouts.IteratorWt* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeWtVia(NativeLayouts.IteratorWt* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void NormalizeZk(NativeLayouts.IteratorZk* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReadVssMetadataCode(NativeLayouts.CStorageWalkerVssMetadata* arg0);

	/// <summary>
	/// The key is passed as a 64-bit integer, and the name and data as raw pointers. The data bytes
	/// must stay fixed for the call, and the int result comes back unchanged.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RegSetValueExW(long arg0, ushort* arg1, uint arg2, uint arg3, byte* arg4, uint arg5);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseEfStorage(NativeLayouts.NativeBlock32_20* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseFcHandleStorage(NativeLayouts.NativeBlock32_30* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseFcStorage(NativeLayouts.NativeBlock32_29* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseFjStorage(NativeLayouts.FjHolder* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseIaStorage(NativeLayouts.NativeBlock32_18* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseIeStorage(NativeLayouts.NativeBlock32_32* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseKeStorage(NativeLayouts.NativeBlock32_10* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseKfStorage(NativeLayouts.NativeBlock32_09* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseLjStorage(NativeLayouts.NativeBlock26* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseMsStorage(NativeLayouts.MsStorage* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseNaStorage(NativeLayouts.NativeBlock14* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseStorageSystem(DraleLin.CStorageSystem* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseWf(NativeLayouts.SnapshotBufferWf* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseZuStorage(NativeLayouts.NativeBlock21* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetCollectionStorage(NativeLayouts.ElementListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetCollectionStorageAlt(NativeLayouts.ElementListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetHandleStorage(NativeLayouts.NodeListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetHyStorage(NativeLayouts.IoListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetHyStorageAlt(NativeLayouts.IoListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetIteratorStorage(NativeLayouts.NodeListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetKbStorage(NativeLayouts.KuListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetKbStorageAlt(NativeLayouts.KuListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetMoStorage(NativeLayouts.NiListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetMoStorageAlt(NativeLayouts.NiListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetPoolStorage(NativeLayouts.PoolListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetPoolStorageAlt(NativeLayouts.PoolListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetV2Storage(NativeLayouts.HeaderListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetVStorage(NativeLayouts.HeaderListValue* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ResetZqStorage(NativeLayouts.NativeBlock10* arg0);

	/// <summary>
	/// The enum argument is passed as its underlying integer value.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SetZebiStatusMessage(DraleLin.CZebiException* arg0, NativeLayouts.StringCa* arg1, int arg2, DraleLin.ZebiCmdStatus arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ShutdownStorage(NativeLayouts.NativeBlock32_24* arg0);

	/// <summary>
	/// This resolves in NativeLibrary, even though it shares its name with a system function.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SysFreeString(ushort* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void TidyEntries(NativeLayouts.NativeBlock15* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int TryGetOsVersionDescription(NativeLayouts.StringCa* arg0);

	/// <summary>
	/// Both numeric arguments pass unchanged, the ulong as 64 bits and the uint as 32.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void VirtualFree(void* arg0, ulong arg1, uint arg2);

	/// <summary>
	/// Takes no arguments and returns nothing, so only native-side effects show.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _app_exit_callback();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _exit_callback();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bej(DraleLin.CZebiDatasetStatus* arg0, DraleLin.CZebiDatasetStatus* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bek(DraleLin.CZebiDatasetStatus* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ben(DraleLin.CZebiLunStatus* arg0, DraleLin.CZebiLunStatus* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void beo(DraleLin.CZebiLunStatus* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bge(DraleLin.CSyncReplicationPools* arg0, DraleLin.CSyncReplicationPools* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgf(DraleLin.CSyncReplicationPools* arg0);

	/// <summary>
	/// The std types are passed by address, so their managed layouts must match what the export
	/// reads.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgn(std.bf* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgp(std.bh* arg0, std.bh* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgr(std.bh* arg0, std.bh* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgs(std.bi* arg0, std.bi* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgu(std.bi* arg0, std.bi* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bgy(std.bf* arg0, std.bf* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bla(std.ck* arg0);

	/// <summary>
	/// Returns a raw pointer that the runtime neither tracks nor frees.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bmb(std.bd* arg0, std.bd* arg1, ulong arg2, ulong arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bmc(std.bd* arg0, ulong arg1, std.bd* arg2, ulong arg3, ulong arg4);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bmx(std.cl* arg0);

	/// <summary>
	/// The two std.ax arguments are copied by value. The result is a pointer to a pointer, handed
	/// back unchanged.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CDisconnectSnapshotResult** bmz(std.ax arg0, std.ax arg1, DraleLin.CDisconnectSnapshotResult** arg2, std.bm* arg3, std._Nonscalar_ptr_iterator_tag arg4);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CDisconnectSnapshotTask** bnc(std.ay arg0, std.ay arg1, DraleLin.CDisconnectSnapshotTask** arg2, std.bo* arg3, std._Nonscalar_ptr_iterator_tag arg4);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bnf(std.az arg0, std.az arg1, std.bd* arg2, std.bq* arg3, std._Nonscalar_ptr_iterator_tag arg4);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bng(std.bd* arg0, std.bd* arg1, std.bd* arg2, std.bq* arg3, std._Nonscalar_ptr_iterator_tag arg4);

	/// <summary>
	/// Both bow overloads bind to the one export named bow.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bow(std.bd* arg0, std.bd* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* bow(std.bd* arg0, std.bd* arg1, ulong arg2, ulong arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bqr(std.bj* arg0, std.bj* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* brj(std.bd* arg0, std.bd* arg1, std.bd* arg2, std.bq* arg3, long arg4, std._Nonscalar_ptr_iterator_tag arg5);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bta(DraleLin.CStorageSystem* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bum(std.iv* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void buw(std.ih* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bvb(std.ii* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bvg(std.ij* arg0);

	/// <summary>
	/// The long result is returned exactly as the export produces it.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe long bvo(std.ik* arg0, std.bd* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CZebiLunStatus* cah(DraleLin.CZebiLunStatus* arg0, DraleLin.CZebiLunStatus* arg1, DraleLin.CZebiLunStatus* arg2, std._Nonscalar_ptr_iterator_tag arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CZebiDatasetStatus* cai(DraleLin.CZebiDatasetStatus* arg0, DraleLin.CZebiDatasetStatus* arg1, DraleLin.CZebiDatasetStatus* arg2, std._Nonscalar_ptr_iterator_tag arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CSyncReplicationPools* caj(DraleLin.CSyncReplicationPools* arg0, DraleLin.CSyncReplicationPools* arg1, DraleLin.CSyncReplicationPools* arg2, std._Nonscalar_ptr_iterator_tag arg3);

	/// <summary>
	/// The std.hz argument is copied by value. The void* is an untyped address passed as given.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void car(std.ik* arg0, std.iw* arg1, std.hz arg2, void* arg3);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cbg(std.jc* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cbh(std.jc* arg0);

	/// <summary>
	/// The result is an untyped address, so the caller casts it before use.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* cbo(std.iy* arg0, std.im* arg1);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CZebiLunStatus* ccn(DraleLin.CZebiLunStatus* arg0, DraleLin.CZebiLunStatus* arg1, DraleLin.CZebiLunStatus* arg2, std.io* arg3, long arg4, std._Nonscalar_ptr_iterator_tag arg5);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CZebiDatasetStatus* ccp(DraleLin.CZebiDatasetStatus* arg0, DraleLin.CZebiDatasetStatus* arg1, DraleLin.CZebiDatasetStatus* arg2, std.iq* arg3, long arg4, std._Nonscalar_ptr_iterator_tag arg5);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CSyncReplicationPools* ccr(DraleLin.CSyncReplicationPools* arg0, DraleLin.CSyncReplicationPools* arg1, DraleLin.CSyncReplicationPools* arg2, std.it* arg3, long arg4, std._Nonscalar_ptr_iterator_tag arg5);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cda(std.im* arg0, std.im* arg1);

	/// <summary>
	/// The bool result is read as a 4-byte value, so any nonzero return is true.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern bool cgd();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern bool cge();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void cgh();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cgv(b.LanguageSupport* arg0);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void cgy();

	/// <summary>
	/// By default an object parameter is marshalled as a COM VARIANT built from the managed value.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void chl(object arg0);

	/// <summary>
	/// The returned VARIANT is converted back into a managed object by the marshaller.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern object chm();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void chn();

	/// <summary>
	/// The int result is returned as the export produces it, and the 16-bit-unit pointer must stay
	/// fixed for the call.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int lstrlenW(ushort* arg0);

	/// <summary>
	/// Lower-case hexadecimal digits, two per byte.
	/// </summary>
	internal static string BytesToHexString(byte[] data)
	{
		// Two characters per byte makes the capacity exact. An empty array yields an empty string,
		// and a null array throws on data.Length.
		System.Text.StringBuilder text = new System.Text.StringBuilder(data.Length * 2);
		foreach (byte value in data)
		{
			// "x2" pads every byte to two lower-case digits. For example, { 0x0A, 0xFF } becomes
			// "0aff".
			text.Append(value.ToString("x2"));
		}
		return text.ToString();
	}
}
