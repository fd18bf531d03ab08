/*
 * Connects managed code to a native runtime. It declares native imports and supplies pointer-level
 * helpers that build, walk and destroy native container elements using fixed byte strides. It also
 * has managed utilities for pinging hosts, matching storage-system settings, normalising names and
 * mapping textual result codes to ints. Startup runs in order: InitializeLanguageSupport raises a
 * shared reference count and records stage messages in a GC handle, and a failure unwinds through
 * CleanupAfterFailure and a module-load exception. OnDomainUnload later runs teardown once. The
 * exit-callback lists are allocated by _initatexit_m or _initatexit_app_domain, each of which
 * first takes a lock reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for its whole lifetime, so native
	/// code can hold a pointer to it, and the same attribute sits on every field below.
	/// ResetInitializedVtables writes this progress state back to Uninitialzed.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initializedVtables;

	/// <summary>
	/// ResetIsDefaultDomain sets this flag to false. It is a different field from hasDefaultDomain,
	/// which HasDefaultDomain reads.
	/// </summary>
	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	/// <summary>
	/// ResetInitializedNative writes this progress state back to Uninitialzed.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initializedNative;

	/// <summary>
	/// ResetInitializedPerProcess writes this progress state back to Uninitialzed.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initializedPerProcess;

	/// <summary>
	/// The first OnDomainUnload call sets this to 1 through Interlocked.Exchange, so later unload
	/// callbacks skip teardown. ResetUninitialized puts it back to 0, which lets teardown run
	/// again.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// OnDomainUnload does nothing while this is 0, so teardown only follows initialization.
	/// ResetInitialized sets it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	/// <summary>
	/// ResetInitializedPerAppDomain writes this progress state back to Uninitialzed.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initializedPerAppDomain;

	/// <summary>
	/// Number of slots in the per-domain exit list. _initatexit_app_domain sets it to 32 to match
	/// its 256-byte block of 8-byte entries.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain exit list, stored as the value returned by EncodePointer, so it has
	/// to pass through DecodePointer before it is dereferenced.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Set equal to the begin pointer, so the list starts empty. Because it is copied from the
	/// encoded begin value, it is in encoded form as well.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Number of outstanding lock references. AddLockReference raises it and ReleaseLockReference
	/// lowers it, both without Interlocked, and the lock is released only when the count lands
	/// exactly on zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockReferenceCount;

	/// <summary>
	/// Raw GCHandle value for the lock. GetLockHandle rebuilds a GCHandle from it with
	/// GCHandle.FromIntPtr, and SetLockObject sets it to null before chl stores a new object.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;

	/// <summary>
	/// Reverses EncodePointer, so any pointer stored in encoded form, such as the exit-list begin
	/// pointers, must be decoded here before use. No calling convention is given, so the platform
	/// default applies.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// Imported from the C runtime with the cdecl convention, unlike the two KERNEL32 imports
	/// beside it, which use the platform default.
	/// </summary>
	[DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// Produces the encoded values that _initatexit_m and _initatexit_app_domain store as their
	/// exit-list pointers.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// This import and the ones like it bind to NativeLibrary with cdecl and SetLastError, so the
	/// runtime saves the thread's last Win32 error after each call, where Marshal.GetLastWin32Error
	/// can read it.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyMivenorException(DraleLin.CMivenorException* exception);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CMivenorException* CopyMivenorException(DraleLin.CMivenorException* self, DraleLin.CMivenorException* other);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CMivenorException* AssignMivenorException(DraleLin.CMivenorException* self, DraleLin.CMivenorException* other);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void OrphanAll(std._Container_base0* container);

	/// <summary>
	/// The count is a 64-bit value, matching the native size type, and characters are passed as
	/// 16-bit units.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wcsnicmp(ushort* first, ushort* second, ulong count);

	/// <summary>
	/// Takes one 16-bit character unit and returns an int, which is non-zero for a digit and zero
	/// otherwise, following the C convention.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int iswdigit(ushort character);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* GetMivenorExceptionMessage(DraleLin.CMivenorException* exception, std.bd* result);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wcsicmp(ushort* first, ushort* second);

	/// <summary>
	/// ThrowLengthError and ThrowOutOfRange both take an 8-bit character message pointer and return
	/// nothing.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ThrowLengthError(sbyte* message);

	/// <summary>
	/// wmemmove and CopyCharacters call this with a byte count, which they get by doubling their
	/// character count.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* destination, void* source, ulong count);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ThrowOutOfRange(sbyte* message);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong size);

	/// <summary>
	/// Two imports share this name: this one builds from a pointer to a message pointer, and the
	/// overload below copies another exception object.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ConstructException(std.exception* self, sbyte** message);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyException(std.exception* self);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ConstructException(std.exception* self, std.exception* other);

	/// <summary>
	/// Exception objects and exception-pointer records cross this boundary as void*, so the types
	/// are not checked here.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int rethrow);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buffer);

	/// <summary>
	/// The thrown object and its throw information are passed as raw pointers.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* pointer);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DraleLin.CMivenorException* ConstructMivenorException(DraleLin.CMivenorException* self);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FreeNative(void* pointer);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SwapAll(std._Container_base0* self, std._Container_base0* other);

	/// <summary>
	/// Both sleep imports take milliseconds as an unsigned 32-bit value, and SleepEx adds an int
	/// flag for an alertable wait.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint SleepEx(uint milliseconds, int alertable);

	/// <summary>
	/// CopyLocale calls this after copying a facet pointer, so each locale that shares the facet
	/// holds its own reference.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void IncrementFacetReference(std.locale.facet* facet);

	/// <summary>
	/// CopyExceptionPtr passes both addresses through unchanged as void*.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* destination, void* source);

	/// <summary>
	/// The final bool is marshalled as one byte (U1), the same one-byte form used by the
	/// bool-returning helpers in this class.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bd* JoinStrings(std.bd* result, std.bj* values, ushort* separator, [MarshalAs(UnmanagedType.U1)] bool flag);

	/// <summary>
	/// The argument list is passed as a raw byte pointer, so the caller must lay it out in the
	/// native form that the format string expects.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _vsnwprintf(ushort* buffer, ulong count, ushort* format, sbyte* arguments);

	/// <summary>
	/// ValidateHostName calls this with DnsNameHostnameFull and maps the int it returns through
	/// HRESULT_FROM_WIN32.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int DnsValidateName_W(ushort* name, _DNS_NAME_FORMAT format);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int errorNumber);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	/// <summary>
	/// OnNativeExit calls _cexit only while nativeExitPending is set.
	/// </summary>
	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport(NativeLibrary, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Reinterprets the pointer as the type bgn takes and passes the same address on. Nothing else
	/// happens.
	/// </summary>
	internal static unsafe void DestroyList(std.be* self)
	{
		bgn((std.bf*)self);
	}

	/// <summary>
	/// Copies nothing: other is not read, and self is returned unchanged.
	/// </summary>
	internal static unsafe DraleLin.CNetworkPing* AssignNetworkPing(DraleLin.CNetworkPing* self, DraleLin.CNetworkPing* other)
	{
		return self;
	}

	/// <summary>
	/// Same shape as AssignNetworkPing: other is ignored and self is returned.
	/// </summary>
	internal static unsafe DraleLin.CBaseId* AssignBaseId(DraleLin.CBaseId* self, DraleLin.CBaseId* other)
	{
		return self;
	}

	/// <summary>
	/// Reinterprets both objects as the type bgp takes and lets bgp perform the copy, then returns
	/// self so calls can chain.
	/// </summary>
	[SpecialName]
	internal static unsafe DraleLin.CDisconnectSnapshotResponse* CopyDisconnectSnapshotResponse(DraleLin.CDisconnectSnapshotResponse* self, DraleLin.CDisconnectSnapshotResponse* other)
	{
		bgp((std.bh*)self, (std.bh*)other);
		return self;
	}

	/// <summary>
	/// Assignment counterpart of CopyDisconnectSnapshotResponse. It goes through bgr instead of
	/// bgp.
	/// </summary>
	internal static unsafe DraleLin.CDisconnectSnapshotResponse* AssignDisconnectSnapshotResponse(DraleLin.CDisconnectSnapshotResponse* self, DraleLin.CDisconnectSnapshotResponse* other)
	{
		bgr((std.bh*)self, (std.bh*)other);
		return self;
	}

	/// <summary>
	/// Request copy with the same shape as the response copy, routed through bgs.
	/// </summary>
	[SpecialName]
	internal static unsafe DraleLin.CDisconnectSnapshotRequest* CopyDisconnectSnapshotRequest(DraleLin.CDisconnectSnapshotRequest* self, DraleLin.CDisconnectSnapshotRequest* other)
	{
		bgs((std.bi*)self, (std.bi*)other);
		return self;
	}

	/// <summary>
	/// Request assignment, routed through bgu.
	/// </summary>
	internal static unsafe DraleLin.CDisconnectSnapshotRequest* AssignDisconnectSnapshotRequest(DraleLin.CDisconnectSnapshotRequest* self, DraleLin.CDisconnectSnapshotRequest* other)
	{
		bgu((std.bi*)self, (std.bi*)other);
		return self;
	}

	/// <summary>
	/// Failures are returned, not thrown; null means the address answered within 800 ms. A null
	/// reply is treated as success. DNS errors, timeouts and invalid addresses all arrive here as
	/// exceptions.
	/// </summary>
	internal static Exception PingNetworkAddress(string networkAddress)
	{
		// Stays null unless the catch block runs, so a send that gets a Success reply returns
		// null.
		Exception result = null;
		try
		{
			// A new Ping is created on every call, so calls share no Ping state.
			Ping ping = new Ping();
			// Timeout in milliseconds. Send waits at most this long for a reply.
			int timeout = 800;
			// Send blocks the calling thread. A timeout normally comes back as a reply with
			// TimedOut status rather than as an exception, and the status check below turns that
			// reply into an exception.
			PingReply pingReply = ping.Send(networkAddress, timeout);
			// A non-Success status is turned into an exception so that callers get a single
			// failure shape containing the status.
			if (pingReply != null && pingReply.Status != IPStatus.Success)
			{
				throw new Exception(string.Format("Failed to ping address status: {0}", pingReply.Status));
			}
		}
		catch (Exception ex)
		{
			// The text from ToString is discarded. The caller receives the exception object
			// itself.
			ex.ToString();
			result = ex;
		}
		return result;
	}

	internal static unsafe std.bd* AssignString(std.bd* self, std.bd* _Right)
	{
		// Calls the two-argument form of bow. AssignWholeString and CopyWholeString instead pass
		// offset 0 and count ulong.MaxValue to a four-argument form.
		return bow(self, _Right);
	}

	[SpecialName]
	internal static unsafe std.be* CopyList(std.be* self, std.be* _Right)
	{
		// bgy copies using the reinterpreted pointers, and self is returned so calls can chain.
		bgy((std.bf*)self, (std.bf*)_Right);
		return self;
	}

	/// <summary>
	/// No bytes are copied and self is returned as is. The other CopyAllocator overloads in this
	/// class do the same.
	/// </summary>
	[SpecialName]
	internal static unsafe std.bk* CopyAllocator(std.bk* self, std.bk* other)
	{
		return self;
	}

	/// <summary>
	/// The begin position is the pointer held in the first 8 bytes of self, copied into result.
	/// </summary>
	internal static unsafe std.ax* VectorBegin(std.bh* self, std.ax* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Empty body, so the range is left untouched whatever its length. The elements are
	/// pointer-sized values.
	/// </summary>
	internal static unsafe void DestroyRange(std.bh* self, DraleLin.CDisconnectSnapshotResult** _First, DraleLin.CDisconnectSnapshotResult** _Last)
	{
	}

	internal static unsafe void DestroyContainerValue(std.ca* self)
	{
	}

	internal static unsafe std.bm* InitAllocator(std.bm* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.bm* CopyAllocator(std.bm* self, std.bm* other)
	{
		return self;
	}

	/// <summary>
	/// The count is not used, and the whole block starting at _Ptr goes to delete in one call.
	/// </summary>
	internal static unsafe void Deallocate(std.bm* self, DraleLin.CDisconnectSnapshotResult** _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Same begin read as the other VectorBegin overloads: the first 8 bytes of self go into
	/// result.
	/// </summary>
	internal static unsafe std.ay* VectorBegin(std.bi* self, std.ay* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe void DestroyRange(std.bi* self, DraleLin.CDisconnectSnapshotTask** _First, DraleLin.CDisconnectSnapshotTask** _Last)
	{
	}

	internal static unsafe void DestroyContainerValue(std.cb* self)
	{
	}

	internal static unsafe std.bo* InitAllocator(std.bo* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.bo* CopyAllocator(std.bo* self, std.bo* other)
	{
		return self;
	}

	internal static unsafe void Deallocate(std.bo* self, DraleLin.CDisconnectSnapshotTask** _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The begin position is again the first 8 bytes of self. It is stepped in 40-byte units by
	/// Increment(std.az*).
	/// </summary>
	internal static unsafe std.az* VectorBegin(std.bj* self, std.az* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe void DestroyContainerValue(std.cc* self)
	{
	}

	internal static unsafe std.bq* InitAllocator(std.bq* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.bq* CopyAllocator(std.bq* self, std.bq* other)
	{
		return self;
	}

	/// <summary>
	/// Frees the block at _Ptr through delete. The count is not used.
	/// </summary>
	internal static unsafe void Deallocate(std.bq* self, std.bd* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Returns result untouched. Nothing is read from self.
	/// </summary>
	internal static unsafe std.bc* GetAllocator(std.bf* self, std.bc* result)
	{
		return result;
	}

	/// <summary>
	/// Returns the node's own address, typed as the place where the next-node pointer is kept, so
	/// that link must sit at offset 0 of the node.
	/// </summary>
	internal static unsafe std.bv._Node** NextNodeReference(std.bv._Node* _Pnode)
	{
		return (std.bv._Node**)_Pnode;
	}

	[SpecialName]
	internal static unsafe std.bs* CopyAllocator(std.bs* self, std.bs* other)
	{
		return self;
	}

	internal static unsafe void Deallocate(std.cf* self, std.bv._Node* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// A third VectorBegin for the same container type. It writes into a different result type
	/// using the same 8-byte copy.
	/// </summary>
	internal static unsafe std.cg* VectorBegin(std.bh* self, std.cg* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// 2305843009213693951 is ulong.MaxValue / 8, so the element count times the 8-byte pointer
	/// size cannot overflow.
	/// </summary>
	internal static unsafe ulong MaxSize(std.bh* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe std.ch* VectorBegin(std.bi* self, std.ch* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Same limit as MaxSize(std.bh*), ulong.MaxValue / 8, because the elements are 8-byte pointers
	/// here too.
	/// </summary>
	internal static unsafe ulong MaxSize(std.bi* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe std.ci* VectorBegin(std.bj* self, std.ci* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// 461168601842738790 is ulong.MaxValue / 40, which matches the 40-byte string stride used by
	/// Increment and ElementAt.
	/// </summary>
	internal static unsafe ulong MaxSize(std.bj* self)
	{
		return 461168601842738790ul;
	}

	/// <summary>
	/// Stores the element address in the first 8 bytes of self. The container argument is not
	/// recorded.
	/// </summary>
	internal static unsafe std.ax* InitIterator(std.ax* self, DraleLin.CDisconnectSnapshotResult** _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.ay* InitIterator(std.ay* self, DraleLin.CDisconnectSnapshotTask** _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.az* InitIterator(std.az* self, std.bd* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.bv* ConstructList(std.bv* self, std.bc* _Parg, std.bs* _Al)
	{
		std.bc value = *_Parg;
		return self;
	}

	/// <summary>
	/// Pointer-sized elements again, so the limit is ulong.MaxValue / 8.
	/// </summary>
	internal static unsafe ulong MaxSize(std.bm* self)
	{
		return 2305843009213693951ul;
	}

	internal static unsafe ulong MaxSize(std.bo* self)
	{
		return 2305843009213693951ul;
	}

	/// <summary>
	/// Same limit as MaxSize(std.bj*), ulong.MaxValue / 40, for the same 40-byte elements.
	/// </summary>
	internal static unsafe ulong MaxSize(std.bq* self)
	{
		return 461168601842738790ul;
	}

	/// <summary>
	/// Two positions are unequal exactly when their stored 8-byte addresses differ. Every AreEqual
	/// and NotEqual overload in this class compares the same way.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ax* self, std.ax* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ay* self, std.ay* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.az* self, std.az* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// Stores the node address in the first 8 bytes. The list argument is not recorded.
	/// </summary>
	internal static unsafe std.cd* InitIterator(std.cd* self, std.bv._Node* _Pnode, std.bw* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ba* self, std.ba* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ba* self, std.ba* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	internal static unsafe std.cg* InitIterator(std.cg* self, DraleLin.CDisconnectSnapshotResult** _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.ch* InitIterator(std.ch* self, DraleLin.CDisconnectSnapshotTask** _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.ci* InitIterator(std.ci* self, std.bd* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Returns self unchanged. _Parg is taken by value and not read.
	/// </summary>
	internal static unsafe std.cj* RebindAllocator(std.cj* self, std.bc _Parg)
	{
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ax* self, std.ax* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ay* self, std.ay* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.az* self, std.az* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe std.ba* InitIterator(std.ba* self, std.bv._Node* _Pnode, std.bw* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// Advancing is delegated to bla on the same memory, reinterpreted, and self is returned so
	/// calls can chain.
	/// </summary>
	internal static unsafe std.ba* Increment(std.ba* self)
	{
		bla((std.ck*)self);
		return self;
	}

	/// <summary>
	/// Reads the stored node address from the first 8 bytes with no null check.
	/// </summary>
	internal static unsafe std.bv._Node* GetNode(std.ck* self)
	{
		return (std.bv._Node*)(*(long*)self);
	}

	/// <summary>
	/// Empty body, so positions from different containers are accepted without any check. The other
	/// CheckCompatible overloads are empty too.
	/// </summary>
	internal static unsafe void CheckCompatible(std.ax* self, std.ax* other)
	{
	}

	internal static unsafe void CheckCompatible(std.ay* self, std.ay* other)
	{
	}

	internal static unsafe void CheckCompatible(std.az* self, std.az* other)
	{
	}

	internal static unsafe std.ck* InitIterator(std.ck* self, std.bv._Node* _Pnode, std.bw* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// Returns its argument unchanged. The same holds for every Forward, Move, AddressOf,
	/// Unchecked, ForwardValue, MoveValue, ForwardReference and MoveReference helper in this class.
	/// </summary>
	internal static unsafe std.ce* Forward(std.ce* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Destroys the object through bmx. The allocator argument is not used and no memory is freed.
	/// </summary>
	internal static unsafe void DestroyWithAllocator(std.bs* _Alval, std.ce* _Pdest)
	{
		bmx((std.cl*)_Pdest);
	}

	/// <summary>
	/// Empty body: destroying this range of pointers does nothing.
	/// </summary>
	internal static unsafe void DestroyRange(DraleLin.CDisconnectSnapshotResult** _First, DraleLin.CDisconnectSnapshotResult** _Last, std.bm* _Al)
	{
	}

	internal static unsafe void DestroyRange(DraleLin.CDisconnectSnapshotTask** _First, DraleLin.CDisconnectSnapshotTask** _Last, std.bo* _Al)
	{
	}

	/// <summary>
	/// Exchanges two single bytes through a temporary. If both pointers are the same address, the
	/// byte ends up unchanged.
	/// </summary>
	internal static unsafe void Swap(sbyte* _Left, sbyte* _Right)
	{
		sbyte b = *_Left;
		*_Left = *_Right;
		*_Right = b;
	}

	/// <summary>
	/// Returns self. other is not read.
	/// </summary>
	internal static unsafe std.cf* ConvertAllocator(std.cf* self, std.bs* other)
	{
		return self;
	}

	/// <summary>
	/// Inserts the whole of _Right; ulong.MaxValue means "to the end".
	/// </summary>
	internal static unsafe std.bd* InsertString(std.bd* self, ulong _Off, std.bd* _Right)
	{
		// The zero is the starting offset within _Right, so copying begins at its first character.
		return bmc(self, _Off, _Right, 0ul, ulong.MaxValue);
	}

	/// <summary>
	/// Destroys the object at _Ptr through bmx without freeing its memory.
	/// </summary>
	internal static unsafe void Destroy(std.bs* self, std.ce* _Ptr)
	{
		bmx((std.cl*)_Ptr);
	}

	internal static unsafe std.bd* Forward(std.bd* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Creates a default _Nonscalar_ptr_iterator_tag and passes it to bmz with the same arguments.
	/// The tag holds no data and only its type matters.
	/// </summary>
	internal static unsafe DraleLin.CDisconnectSnapshotResult** UninitializedCopy(std.ax _First, std.ax _Last, DraleLin.CDisconnectSnapshotResult** _Dest, std.bm* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return bmz(_First, _Last, _Dest, _Al, category);
	}

	/// <summary>
	/// Returns a scalar tag for this pointer-to-pointer element type, while PointerCategory for the
	/// 40-byte elements returns a non-scalar tag.
	/// </summary>
	internal static unsafe std._Scalar_ptr_iterator_tag PointerCategory(DraleLin.CDisconnectSnapshotResult** first, DraleLin.CDisconnectSnapshotResult** second)
	{
		std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Same as the result overload, but routed through bnc.
	/// </summary>
	internal static unsafe DraleLin.CDisconnectSnapshotTask** UninitializedCopy(std.ay _First, std.ay _Last, DraleLin.CDisconnectSnapshotTask** _Dest, std.bo* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return bnc(_First, _Last, _Dest, _Al, category);
	}

	internal static unsafe std._Scalar_ptr_iterator_tag PointerCategory(DraleLin.CDisconnectSnapshotTask** first, DraleLin.CDisconnectSnapshotTask** second)
	{
		std._Scalar_ptr_iterator_tag result = default(std._Scalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Copy from a range given as positions, routed through bnf with a non-scalar tag.
	/// </summary>
	internal static unsafe std.bd* UninitializedCopy(std.az _First, std.az _Last, std.bd* _Dest, std.bq* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return bnf(_First, _Last, _Dest, _Al, category);
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.bd* first, std.bd* second)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Copy from a range given as raw element pointers, routed through bng with a non-scalar tag.
	/// </summary>
	internal static unsafe std.bd* UninitializedCopy(std.bd* _First, std.bd* _Last, std.bd* _Dest, std.bq* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return bng(_First, _Last, _Dest, _Al, category);
	}

	/// <summary>
	/// Empty body for the scalar-tag path: nothing is destroyed.
	/// </summary>
	internal static unsafe void DestroyRange(DraleLin.CDisconnectSnapshotResult** _First, DraleLin.CDisconnectSnapshotResult** _Last, std.bm* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	internal static unsafe void DestroyRange(DraleLin.CDisconnectSnapshotTask** _First, DraleLin.CDisconnectSnapshotTask** _Last, std.bo* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	internal static unsafe sbyte* Forward(sbyte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ce* Move(std.ce* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Runs bmx on the object. The memory stays allocated.
	/// </summary>
	internal static unsafe void DestroyValue(std.ce* _Ptr)
	{
		bmx((std.cl*)_Ptr);
	}

	/// <summary>
	/// The object is always destroyed; bit 0 of the flags additionally frees its memory. The
	/// pointer is returned either way.
	/// </summary>
	internal static unsafe void* DeletingDestruct(std.ce* self, uint flags)
	{
		bmx((std.cl*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// Destroys without freeing. Unlike DeletingDestruct, it never calls delete whatever the caller
	/// passes.
	/// </summary>
	internal static unsafe void Destruct(std.ce* self)
	{
		bmx((std.cl*)self);
	}

	/// <summary>
	/// Returns a default non-scalar tag. Neither argument is read.
	/// </summary>
	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.ax* iterator, DraleLin.CDisconnectSnapshotResult*** pointer)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.ay* iterator, DraleLin.CDisconnectSnapshotTask*** pointer)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(std.az* iterator, std.bd** pointer)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Reads the stored address with no bounds or null check.
	/// </summary>
	internal static unsafe DraleLin.CDisconnectSnapshotResult** Dereference(std.ax* self)
	{
		return (DraleLin.CDisconnectSnapshotResult**)(*(long*)self);
	}

	/// <summary>
	/// Advances by one 8-byte pointer.
	/// </summary>
	internal static unsafe std.ax* Increment(std.ax* self)
	{
		*(long*)self = *(long*)self + 8L;
		return self;
	}

	internal static unsafe DraleLin.CDisconnectSnapshotTask** Dereference(std.ay* self)
	{
		return (DraleLin.CDisconnectSnapshotTask**)(*(long*)self);
	}

	/// <summary>
	/// Advances by 8 bytes, one pointer, like Increment(std.ax*).
	/// </summary>
	internal static unsafe std.ay* Increment(std.ay* self)
	{
		*(long*)self = *(long*)self + 8L;
		return self;
	}

	internal static unsafe std.bd* Dereference(std.az* self)
	{
		return (std.bd*)(*(long*)self);
	}

	/// <summary>
	/// Advances by one 40-byte string element.
	/// </summary>
	internal static unsafe std.az* Increment(std.az* self)
	{
		*(long*)self = *(long*)self + 40L;
		return self;
	}

	/// <summary>
	/// A null destination is a no-op. The cleanup in the finally block runs only if the copy
	/// throws, and the placement delete it calls does nothing.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.bm* _Alval, DraleLin.CDisconnectSnapshotResult** _Pdest, DraleLin.CDisconnectSnapshotResult** _Src)
	{
		// target and place both hold _Pdest so the finally block can pass them on if the copy does
		// not finish. The copy is a single 8-byte read from _Src and write to _Pdest.
		DraleLin.CDisconnectSnapshotResult** target = _Pdest;
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Pdest = *(long*)_Src;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	/// <summary>
	/// Empty body: destroying a stored pointer does nothing.
	/// </summary>
	internal static unsafe void DestroyWithAllocator(std.bm* _Alval, DraleLin.CDisconnectSnapshotResult** _Pdest)
	{
	}

	/// <summary>
	/// Same pointer-copy construction as the result overload, but for task pointers.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.bo* _Alval, DraleLin.CDisconnectSnapshotTask** _Pdest, DraleLin.CDisconnectSnapshotTask** _Src)
	{
		DraleLin.CDisconnectSnapshotTask** target = _Pdest;
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Pdest = *(long*)_Src;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void DestroyWithAllocator(std.bo* _Alval, DraleLin.CDisconnectSnapshotTask** _Pdest)
	{
	}

	/// <summary>
	/// Same steps as ConstructWithAllocator: a null _Ptr returns at once, otherwise the 8 bytes at
	/// _Val are written to _Ptr. The finally cleanup runs only if that write throws.
	/// </summary>
	internal static unsafe void Construct(std.bm* self, DraleLin.CDisconnectSnapshotResult** _Ptr, DraleLin.CDisconnectSnapshotResult** _Val)
	{
		DraleLin.CDisconnectSnapshotResult** target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Ptr = *(long*)_Val;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	/// <summary>
	/// Empty body: nothing is torn down for a pointer slot.
	/// </summary>
	internal static unsafe void Destroy(std.bm* self, DraleLin.CDisconnectSnapshotResult** _Ptr)
	{
	}

	/// <summary>
	/// Task-pointer version of Construct, with the same null check and 8-byte copy.
	/// </summary>
	internal static unsafe void Construct(std.bo* self, DraleLin.CDisconnectSnapshotTask** _Ptr, DraleLin.CDisconnectSnapshotTask** _Val)
	{
		DraleLin.CDisconnectSnapshotTask** target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Ptr = *(long*)_Val;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void Destroy(std.bo* self, DraleLin.CDisconnectSnapshotTask** _Ptr)
	{
	}

	internal static unsafe DraleLin.CDisconnectSnapshotResult** Forward(DraleLin.CDisconnectSnapshotResult** _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CDisconnectSnapshotTask** Forward(DraleLin.CDisconnectSnapshotTask** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.bd* Move(std.bd* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.bd* AddressOf(std.bd* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same construction pattern, without an allocator argument.
	/// </summary>
	internal static unsafe void ConstructValue(DraleLin.CDisconnectSnapshotResult** _Ptr, DraleLin.CDisconnectSnapshotResult** _Val)
	{
		DraleLin.CDisconnectSnapshotResult** target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Ptr = *(long*)_Val;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void DestroyValue(DraleLin.CDisconnectSnapshotResult** _Ptr)
	{
	}

	/// <summary>
	/// Task-pointer version of ConstructValue, with the same null check and 8-byte copy.
	/// </summary>
	internal static unsafe void ConstructValue(DraleLin.CDisconnectSnapshotTask** _Ptr, DraleLin.CDisconnectSnapshotTask** _Val)
	{
		DraleLin.CDisconnectSnapshotTask** target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			*(long*)_Ptr = *(long*)_Val;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void DestroyValue(DraleLin.CDisconnectSnapshotTask** _Ptr)
	{
	}

	/// <summary>
	/// Returns the given address and allocates nothing.
	/// </summary>
	internal static unsafe void* @new(ulong size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Copies the whole of _Right through bmb, using offset 0 and the to-the-end count
	/// ulong.MaxValue.
	/// </summary>
	internal static unsafe std.bd* CopyAssignString(std.bd* self, std.bd* _Right)
	{
		return bmb(self, _Right, 0ul, ulong.MaxValue);
	}

	/// <summary>
	/// Identical call to CopyAssignString: both go through bmb with the whole-string range.
	/// </summary>
	internal static unsafe std.bd* CopyConstructString(std.bd* self, std.bd* _Right)
	{
		return bmb(self, _Right, 0ul, ulong.MaxValue);
	}

	internal static unsafe std.cu* Forward(std.cu* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Empty body: this iterator base records no parent, unlike the _Iterator_base12 overload,
	/// which copies one.
	/// </summary>
	internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent)
	{
	}

	internal static unsafe std.bd* Unchecked(std.bd* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// All instances of this allocator are interchangeable, so they always compare equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsEqual(std.cu* self, std.cu* other)
	{
		return true;
	}

	/// <summary>
	/// Always false, the negation of AllocatorsEqual for the same type.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsDiffer(std.cu* _Left, std.cu* _Right)
	{
		return false;
	}

	/// <summary>
	/// Returns result untouched.
	/// </summary>
	internal static unsafe std.cu* GetAllocator(std.bd* self, std.cu* result)
	{
		return result;
	}

	/// <summary>
	/// Uses the four-argument bow with the whole-string range, unlike AssignString, which calls the
	/// two-argument form.
	/// </summary>
	internal static unsafe std.bd* AssignWholeString(std.bd* self, std.bd* _Right)
	{
		return bow(self, _Right, 0ul, ulong.MaxValue);
	}

	/// <summary>
	/// Same call as AssignWholeString.
	/// </summary>
	internal static unsafe std.bd* CopyWholeString(std.bd* self, std.bd* _Right)
	{
		return bow(self, _Right, 0ul, ulong.MaxValue);
	}

	/// <summary>
	/// Values that are zero or negative as an int are returned unchanged, so 0 stays 0 and an
	/// existing HRESULT passes through. Positive values keep their low 16 bits and get 0x80070000
	/// added. For example, 5 becomes 0x80070005.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint hr;
		// The cast to int makes 0x80000000 and above negative, so such values pass through. For
		// example, 0x80004005 is returned unchanged.
		if ((int)x <= 0)
		{
			hr = x;
		}
		else
		{
			// The high 16 bits of x are dropped. For example, 0x12345 keeps 0x2345 and becomes
			// 0x80072345.
			hr = ((x & 0xFFFFu) | 0x80070000u);
		}
		return (int)hr;
	}

	/// <summary>
	/// The count is in 16-bit units and is doubled into bytes for memmove, which also handles
	/// overlapping ranges. For example, 10 characters move 20 bytes.
	/// </summary>
	internal static unsafe ushort* wmemmove(ushort* _S1, ushort* _S2, ulong _N)
	{
		return (ushort*)memmove(_S1, _S2, _N * 2);
	}

	/// <summary>
	/// Same as wmemmove: the character count is doubled into a byte count before memmove runs.
	/// </summary>
	internal static unsafe ushort* CopyCharacters(ushort* _First1, ushort* _First2, ulong _Count)
	{
		return (ushort*)memmove(_First1, _First2, _Count * 2);
	}

	/// <summary>
	/// The limits here are long.MaxValue and, for the string below, one less than that.
	/// </summary>
	internal static unsafe ulong MaxSize(std.cu* self)
	{
		return 9223372036854775807ul;
	}

	internal static unsafe ulong MaxSize(std.bd* self)
	{
		return 9223372036854775806ul;
	}

	[SpecialName]
	internal static unsafe std.cu* CopyAllocator(std.cu* self, std.cu* other)
	{
		return self;
	}

	/// <summary>
	/// Returns self unchanged. Neither argument is written.
	/// </summary>
	internal static unsafe std.dd* InitStringValue(std.dd* self, std.cu* _Al)
	{
		return self;
	}

	internal static unsafe std.cu* InitAllocator(std.cu* self)
	{
		return self;
	}

	/// <summary>
	/// Empty body: no teardown runs.
	/// </summary>
	internal static unsafe void DestroyStringValue(std.dd* self)
	{
	}

	/// <summary>
	/// The count is not used, and the block at _Ptr is freed through delete.
	/// </summary>
	internal static unsafe void Deallocate(std.cu* self, ushort* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Copies one 16-bit character unit from _Right to _Left.
	/// </summary>
	internal static unsafe void AssignCharacter(ushort* _Left, ushort* _Right)
	{
		*(short*)_Left = *(short*)_Right;
	}

	/// <summary>
	/// Returns self without reading other, so no field changes.
	/// </summary>
	internal static unsafe DraleLin.CHostConfiguration* AssignHostConfiguration(DraleLin.CHostConfiguration* self, DraleLin.CHostConfiguration* other)
	{
		return self;
	}

	/// <summary>
	/// Empty body for this element range: no element is destroyed.
	/// </summary>
	internal static unsafe void DestroyRange(std.bj* self, std.bd* first, std.bd* last)
	{
	}

	internal static unsafe std.bq* GetAllocator(std.bj* self, std.bq* result)
	{
		return result;
	}

	/// <summary>
	/// Reads the stored address with no bounds check.
	/// </summary>
	internal static unsafe std.bd* Dereference(std.ci* self)
	{
		return (std.bd*)(*(long*)self);
	}

	/// <summary>
	/// Advances by 40 bytes, the same stride as Increment(std.az*) and ElementAt(std.bj*).
	/// </summary>
	internal static unsafe std.ci* Increment(std.ci* self)
	{
		*(long*)self = *(long*)self + 40L;
		return self;
	}

	internal static unsafe std.bj* Forward(std.bj* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.bd* ForwardValue(std.bd* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Always false. AllocatorsEqual for this type always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsDiffer(std.bq* _Left, std.bq* _Right)
	{
		return false;
	}

	internal static unsafe std.bd* MoveValue(std.bd* _Val)
	{
		return _Val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsEqual(std.bq* self, std.bq* other)
	{
		return true;
	}

	/// <summary>
	/// Passes the range, destination and allocator to brj together with a zero and a default
	/// non-scalar tag, and returns brj's result.
	/// </summary>
	internal static unsafe std.bd* UninitializedMove(std.bd* _First, std.bd* _Last, std.bd* _Dest, std.bq* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return brj(_First, _Last, _Dest, _Al, 0L, category);
	}

	/// <summary>
	/// Returns null whatever self holds.
	/// </summary>
	internal static unsafe std.bd* NullString(std.bd* self)
	{
		return null;
	}

	/// <summary>
	/// The pattern is applied unanchored and case-insensitively. For example, "array1" also matches
	/// "array10". An invalid pattern or a null argument yields false instead of throwing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPatternMatch(string toMatchPattern, string configKey)
	{
		try
		{
			// configKey is the input and toMatchPattern is the pattern, so the arguments must not
			// be swapped. For example, the pattern ^arr matches the key Array1 because case is
			// ignored.
			if (Regex.IsMatch(configKey, toMatchPattern, RegexOptions.IgnoreCase))
			{
				return true;
			}
		}
		catch (Exception)
		{
		}
		return false;
	}

	/// <summary>
	/// An exact, case-sensitive comparison is tried first. The criterion is then treated as a
	/// regular expression, so characters such as '.' in an address act as wildcards.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCriteriaMatch(string criteriaToMatch, string settingValue)
	{
		try
		{
			// The two-argument string.Compare is case-sensitive and culture-aware, and two nulls
			// compare as 0, so two nulls match here before any regex runs.
			if (string.Compare(criteriaToMatch, settingValue) == 0)
			{
				return true;
			}
		}
		catch (Exception)
		{
		}
		// Reached when the exact comparison fails or throws. The same criterion is then used as a
		// regex pattern against settingValue.
		return IsPatternMatch(criteriaToMatch, settingValue);
	}

	/// <summary>
	/// Delegates to IsCriteriaMatch against the setting's StorageSystemName, so the address may
	/// also act as a pattern.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MatchesStorageSystemAddress(string storageSystemAddressToMatch, DraleLin.StorageSystemSetting setting)
	{
		return IsCriteriaMatch(storageSystemAddressToMatch, setting.StorageSystemName);
	}

	/// <summary>
	/// The default storage-system setting never matches a GUID, even an identical one. The
	/// comparison ignores case.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MatchesArrayGuid(string arrayGuidToMatch, DraleLin.StorageSystemSetting setting)
	{
		if (setting.IsDefaultStorageSystem())
		{
			return false;
		}
		// Two nulls compare as 0 here, so a null GUID matches a null ArrayGuid on a non-default
		// setting.
		return string.Compare(arrayGuidToMatch, setting.ArrayGuid, true) == 0;
	}

	/// <summary>
	/// Returns true on the first address that matches by name or pattern. An empty array gives
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MatchesAnyStorageSystemAddress(string[] systemAddressesToMatch, DraleLin.StorageSystemSetting setting)
	{
		// Reading Length throws if the array is null. Otherwise each address is checked in order
		// against the same setting name.
		for (int i = 0; i < systemAddressesToMatch.Length; i++)
		{
			string searchCriteriaIn = systemAddressesToMatch[i];
			if (IsCriteriaMatch(searchCriteriaIn, setting.StorageSystemName))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each setting carries only the name. One setting is created per input entry, duplicates
	/// included.
	/// </summary>
	internal static List<DraleLin.StorageSystemSetting> CreateSettings(string[] systemAddressesToProcess)
	{
		// Nothing here catches exceptions, so a null array throws at Length.
		List<DraleLin.StorageSystemSetting> list = new List<DraleLin.StorageSystemSetting>();
		for (int i = 0; i < systemAddressesToProcess.Length; i++)
		{
			string name = systemAddressesToProcess[i];
			// Each setting is a new object, so a later change to one does not affect the others.
			DraleLin.StorageSystemSetting item = new DraleLin.StorageSystemSetting();
			item.StorageSystemName = name;
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// The first occurrence of each criterion is kept. Each later repeat records an error setting
	/// under that text, replacing any earlier entry for the same key.
	/// </summary>
	internal static string[] RemoveDuplicateSearchCriteria(string[] searchCriteriaIn, Dictionary<string, DraleLin.StorageSystemSetting> settingsFound)
	{
		string[] result = searchCriteriaIn;
		try
		{
			// HashSet uses default string equality, so duplicates are found case-sensitively. For
			// example, A1 and a1 both survive.
			HashSet<string> hashSet = new HashSet<string>();
			for (int i = 0; i < searchCriteriaIn.Length; i++)
			{
				string criterion = searchCriteriaIn[i];
				// For input {x, y, x, x}, the second and third x each write settingsFound at key
				// x, leaving one error entry, and the result holds x and y.
				if (hashSet.Contains(criterion))
				{
					DraleLin.StorageSystemSetting setting = new DraleLin.StorageSystemSetting();
					setting.StorageSystemName = criterion;
					setting.m_exception = new Exception("Unexpected duplicate search item detected, only honoring initial search request:" + criterion);
					settingsFound[criterion] = setting;
				}
				else
				{
					hashSet.Add(criterion);
				}
			}
			// The order of the result follows the set's enumeration and is not guaranteed to
			// follow the input order.
			result = new string[hashSet.Count];
			hashSet.CopyTo(result);
		}
		catch (Exception ex)
		{
			// If anything fails, the original array is returned with duplicates intact.
			ex.ToString();
		}
		return result;
	}

	/// <summary>
	/// Only the space character is removed; tabs and other whitespace stay. For example, "my array"
	/// becomes "myarray".
	/// </summary>
	internal static string RemoveSpaces(string valueIn)
	{
		// An empty input gives an empty string. A null input throws NullReferenceException at
		// Length, because nothing catches it here.
		string result = "";
		for (int i = 0; i < valueIn.Length; i++)
		{
			char c = valueIn[i];
			if (' ' != c)
			{
				result += c;
			}
		}
		return result;
	}

	/// <summary>
	/// Each backslash is doubled, so "a\b" becomes "a\\b". Other characters are copied unchanged.
	/// </summary>
	internal static string EscapeBackslashes(string valueIn)
	{
		string result = "";
		for (int i = 0; i < valueIn.Length; i++)
		{
			char c = valueIn[i];
			// The extra backslash is appended before the one being copied, so two backslashes in a
			// row come out as four.
			if ('\\' == c)
			{
				result += "\\";
			}
			result += c;
		}
		return result;
	}

	/// <summary>
	/// Every backslash becomes '/', so "a\b\c" becomes "a/b/c".
	/// </summary>
	internal static string ToForwardSlashes(string valueIn)
	{
		string result = "";
		for (int i = 0; i < valueIn.Length; i++)
		{
			char c = valueIn[i];
			// Picks '/' for a backslash and the character itself for anything else. Forward
			// slashes that are already there are kept.
			result += ('\\' != c) ? c : '/';
		}
		return result;
	}

	/// <summary>
	/// An empty or null value on either side gives false. Otherwise an exact match ignoring case is
	/// tried, then an unanchored, case-insensitive pattern match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MatchesServerName(string serverNamePattern, DraleLin.ApplicationLogin login)
	{
		// login is dereferenced without a null check, so a null login throws.
		if (!string.IsNullOrEmpty(serverNamePattern) && !string.IsNullOrEmpty(login.ServerName))
		{
			if (string.Compare(serverNamePattern, login.ServerName, true) == 0)
			{
				return true;
			}
			// Here serverNamePattern is the regex and login.ServerName is the input.
			return IsPatternMatch(serverNamePattern, login.ServerName);
		}
		return false;
	}

	/// <summary>
	/// For example, " a \b" becomes "a/b".
	/// </summary>
	internal static string NormalizeName(string name)
	{
		// Spaces are removed first and backslashes converted second. The order does not change the
		// result, because the two steps affect different characters.
		return ToForwardSlashes(RemoveSpaces(name));
	}

	/// <summary>
	/// The values come out in the dictionary's enumeration order. An empty map gives an empty list.
	/// </summary>
	internal static List<TValueType> GetValues<TKeyType, TValueType>(Dictionary<TKeyType, TValueType> map)
	{
		List<TValueType> list = new List<TValueType>();
		// The do-while after the first MoveNext works like a foreach over map.Values. A null map
		// throws at map.Values.
		Dictionary<TKeyType, TValueType>.ValueCollection.Enumerator enumerator = map.Values.GetEnumerator();
		if (enumerator.MoveNext())
		{
			TValueType current;
			do
			{
				current = enumerator.Current;
				list.Add(current);
			}
			while (enumerator.MoveNext());
		}
		return list;
	}

	/// <summary>
	/// A null exception gives false. Only this exact type or a subtype counts; wrapped inner
	/// exceptions are not inspected.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsHttpConnectionException(Exception exception)
	{
		if (null == exception)
		{
			return false;
		}
		try
		{
			return exception is DraleLin.TdpsHttpConnectionException;
		}
		catch (Exception)
		{
		}
		return false;
	}

	/// <summary>
	/// Gives the version metadata of the file at imagePath, or null after any failure.
	/// </summary>
	internal static FileVersionInfo GetFileVersionInfo(string imagePath)
	{
		FileVersionInfo result = null;
		try
		{
			// Surrounding double quotes are trimmed before whitespace, so "\"C:\x.dll\"" becomes
			// C:\x.dll.
			imagePath = imagePath.Trim(new char[1]
			{
				'"'
			});
			imagePath = imagePath.Trim();
			// GetVersionInfo throws FileNotFoundException for a missing file, and the catch below
			// turns that into null.
			result = FileVersionInfo.GetVersionInfo(imagePath);
		}
		catch (Exception ex)
		{
			// Any failure, including a missing file or a null path, gives null.
			ex.ToString();
		}
		return result;
	}

	/// <summary>
	/// Gives the version metadata of the assembly that holds this code, found through its Location
	/// path.
	/// </summary>
	internal static FileVersionInfo GetFileVersionInfo()
	{
		FileVersionInfo result = null;
		try
		{
			// Location is an empty string for an assembly loaded from bytes. In that case the path
			// overload fails and this returns null.
			result = GetFileVersionInfo(Assembly.GetExecutingAssembly().Location);
		}
		catch (Exception ex)
		{
			ex.ToString();
		}
		return result;
	}

	/// <summary>
	/// Gives null when the version info is missing or its FileVersion text cannot be parsed into a
	/// Version.
	/// </summary>
	internal static Version GetFileVersion()
	{
		Version result = null;
		try
		{
			result = new Version(GetFileVersionInfo().FileVersion.ToString());
		}
		catch (Exception ex)
		{
			ex.ToString();
		}
		return result;
	}

	/// <summary>
	/// Null, empty and all-whitespace strings all give true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNullOrWhiteSpace(string value)
	{
		if (null != value)
		{
			// Returns false at the first non-whitespace character. For example, a space and a tab
			// give true, while a space followed by a gives false.
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsWhiteSpace(value[i]))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Hands both addresses to __ExceptionPtrCopy and returns self so calls can chain.
	/// </summary>
	[SpecialName]
	internal static unsafe std._Exception_ptr* CopyExceptionPtr(std._Exception_ptr* self, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)self, (void*)_Rhs);
		return self;
	}

	/// <summary>
	/// A null parent leaves the iterator unchanged.
	/// </summary>
	internal static unsafe void AdoptIterator(std._Iterator_base12* self, std._Container_base12* _Parent)
	{
		// Copies the first 8 bytes of the parent into the first 8 bytes of the iterator.
		if (_Parent != null)
		{
			*(long*)self = *(long*)_Parent;
		}
	}

	/// <summary>
	/// Returns self. Nothing is copied.
	/// </summary>
	[SpecialName]
	internal static unsafe std.ek* CopyEmptyObject(std.ek* self, std.ek* other)
	{
		return self;
	}

	/// <summary>
	/// Passes the same address to DestroyException, so the exception destructor receives the start
	/// of the object.
	/// </summary>
	internal static unsafe void Destruct(std.runtime_error* self)
	{
		DestroyException((std.exception*)self);
	}

	/// <summary>
	/// The copy shares the facet, so its reference count is raised to match the destructor's
	/// release.
	/// </summary>
	[SpecialName]
	internal static unsafe std.locale* CopyLocale(std.locale* self, std.locale* _Right)
	{
		// The facet pointer is the first 8 bytes of the locale, and after the copy both locales
		// point at the same facet.
		long facet = *(long*)_Right;
		*(long*)self = facet;
		IncrementFacetReference((std.locale.facet*)facet);
		return self;
	}

	/// <summary>
	/// Same delegation to DestroyException as the other exception destructors.
	/// </summary>
	internal static unsafe void Destruct(std.system_error* self)
	{
		DestroyException((std.exception*)self);
	}

	internal static unsafe void Destruct(std.ios_base.failure* self)
	{
		DestroyException((std.exception*)self);
	}

	[SpecialName]
	internal static unsafe std.fl* CopyEmptyObject(std.fl* self, std.fl* other)
	{
		return self;
	}

	/// <summary>
	/// Runs bta on the object, then frees it only when bit 0 of flags is set. The pointer is
	/// returned in both cases, even after it has been freed.
	/// </summary>
	internal static unsafe void* DeletingDestruct(DraleLin.CStorageSystem* self, uint flags)
	{
		bta(self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// bqr performs the assignment, and self is returned so calls can chain.
	/// </summary>
	internal static unsafe std.bj* AssignStringVector(std.bj* self, std.bj* _Right)
	{
		bqr(self, _Right);
		return self;
	}

	/// <summary>
	/// The address is the base pointer plus the position times 40. For example, position 3 is at
	/// base + 120. No bounds check is made.
	/// </summary>
	internal static unsafe std.bd* ElementAt(std.bj* self, ulong _Pos)
	{
		return (std.bd*)((long)(_Pos * 40ul) + *(long*)self);
	}

	/// <summary>
	/// Sets the stored address to zero, the null position.
	/// </summary>
	internal static unsafe std.az* InitIterator(std.az* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Reads the stored address as an element pointer with no null check.
	/// </summary>
	internal static unsafe std.bd* MemberAccess(std.az* self)
	{
		return (std.bd*)(*(long*)self);
	}

	/// <summary>
	/// Teardown is delegated to buw on the same address.
	/// </summary>
	internal static unsafe void DestroyVector(std.ih* self)
	{
		buw(self);
	}

	/// <summary>
	/// Teardown is delegated to bvb on the same address.
	/// </summary>
	internal static unsafe void DestroyVector(std.ii* self)
	{
		bvb(self);
	}

	/// <summary>
	/// Teardown is delegated to bvg on the same address.
	/// </summary>
	internal static unsafe void DestroyVector(std.ij* self)
	{
		bvg(self);
	}

	/// <summary>
	/// Reinterprets self as the type bum takes and lets bum destroy it.
	/// </summary>
	internal static unsafe void Destruct(std.im* self)
	{
		bum((std.iv*)self);
	}

	/// <summary>
	/// bvo looks up _Keyval, and the pointer it returns is stored in the first 8 bytes of result,
	/// which is then returned.
	/// </summary>
	internal static unsafe std.iw* Find(std.ik* self, std.iw* result, std.bd* _Keyval)
	{
		*(long*)result = (long)bvo(self, _Keyval);
		return result;
	}

	internal static unsafe void DestroyContainerValue(std.iz* self)
	{
	}

	internal static unsafe std.io* InitAllocator(std.io* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.io* CopyAllocator(std.io* self, std.io* other)
	{
		return self;
	}

	internal static unsafe void DestroyContainerValue(std.ja* self)
	{
	}

	internal static unsafe std.iq* InitAllocator(std.iq* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.iq* CopyAllocator(std.iq* self, std.iq* other)
	{
		return self;
	}

	internal static unsafe void DestroyContainerValue(std.jb* self)
	{
	}

	internal static unsafe std.it* InitAllocator(std.it* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.it* CopyAllocator(std.it* self, std.it* other)
	{
		return self;
	}

	/// <summary>
	/// The stored value starts 24 bytes into the node, after its link fields.
	/// </summary>
	internal static unsafe std.im* MemberAccess(std.iw* self)
	{
		return (std.im*)(*(long*)self + 24L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.hz* self, std.hz* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	/// <summary>
	/// Reads the stored node address from the first 8 bytes.
	/// </summary>
	internal static unsafe std.ix._Node* GetNode(std.jc* self)
	{
		return (std.ix._Node*)(*(long*)self);
	}

	/// <summary>
	/// Returns the node's own address as its link slot, so the next-node pointer is at offset 0.
	/// </summary>
	internal static unsafe std.ix._Node** NextNodeReference(std.ix._Node* _Pnode)
	{
		return (std.ix._Node**)_Pnode;
	}

	internal static unsafe void Deallocate(std.jd* self, std.ix._Node* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The begin position is the pointer held in the first 8 bytes of self.
	/// </summary>
	internal static unsafe std.je* VectorBegin(std.ih* self, std.je* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe std.io* GetAllocator(std.ih* self, std.io* result)
	{
		return result;
	}

	/// <summary>
	/// The count is not used, and delete frees the block at _Ptr.
	/// </summary>
	internal static unsafe void Deallocate(std.io* self, DraleLin.CZebiLunStatus* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe std.jf* VectorBegin(std.ii* self, std.jf* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe std.iq* GetAllocator(std.ii* self, std.iq* result)
	{
		return result;
	}

	internal static unsafe void Deallocate(std.iq* self, DraleLin.CZebiDatasetStatus* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe std.jg* VectorBegin(std.ij* self, std.jg* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe std.it* GetAllocator(std.ij* self, std.it* result)
	{
		return result;
	}

	internal static unsafe void Deallocate(std.it* self, DraleLin.CSyncReplicationPools* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe std.iw* InitIterator(std.iw* self, std.ix._Node* _Pnode, std.iy* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// Uses the same 24-byte offset as MemberAccess(std.iw*). For example, a node at 0x1000 gives a
	/// value at 0x1018.
	/// </summary>
	internal static unsafe std.im* Dereference(std.hz* self)
	{
		return (std.im*)(*(long*)self + 24L);
	}

	/// <summary>
	/// Reads the stored address with no bounds check.
	/// </summary>
	internal static unsafe DraleLin.CZebiLunStatus* Dereference(std.je* self)
	{
		return (DraleLin.CZebiLunStatus*)(*(long*)self);
	}

	/// <summary>
	/// Advances by one 600-byte element. It must stay in step with ElementAt and MaxSize for this
	/// type.
	/// </summary>
	internal static unsafe std.je* Increment(std.je* self)
	{
		*(long*)self = *(long*)self + 600L;
		return self;
	}

	/// <summary>
	/// Compares the stored 8-byte addresses: different addresses mean different positions.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ia* self, std.ia* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* Dereference(std.jf* self)
	{
		return (DraleLin.CZebiDatasetStatus*)(*(long*)self);
	}

	/// <summary>
	/// Advances by one 568-byte element.
	/// </summary>
	internal static unsafe std.jf* Increment(std.jf* self)
	{
		*(long*)self = *(long*)self + 568L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ib* self, std.ib* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* Dereference(std.jg* self)
	{
		return (DraleLin.CSyncReplicationPools*)(*(long*)self);
	}

	/// <summary>
	/// Advances by one 144-byte element.
	/// </summary>
	internal static unsafe std.jg* Increment(std.jg* self)
	{
		*(long*)self = *(long*)self + 144L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.ic* self, std.ic* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// Empty body, so this call destroys no element of the range.
	/// </summary>
	internal static unsafe void DestroyRange(std.ih* self, DraleLin.CZebiLunStatus* first, DraleLin.CZebiLunStatus* last)
	{
	}

	internal static unsafe void DestroyRange(std.ii* self, DraleLin.CZebiDatasetStatus* first, DraleLin.CZebiDatasetStatus* last)
	{
	}

	internal static unsafe void DestroyRange(std.ij* self, DraleLin.CSyncReplicationPools* first, DraleLin.CSyncReplicationPools* last)
	{
	}

	/// <summary>
	/// Stores the node address. The list argument is not recorded.
	/// </summary>
	internal static unsafe std.hz* InitIterator(std.hz* self, std.ix._Node* _Pnode, std.iy* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe std.je* InitIterator(std.je* self, DraleLin.CZebiLunStatus* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe DraleLin.CZebiLunStatus* Dereference(std.ia* self)
	{
		return (DraleLin.CZebiLunStatus*)(*(long*)self);
	}

	/// <summary>
	/// Steps 600 bytes, matching Increment(std.je*) and ElementAt(std.ih*).
	/// </summary>
	internal static unsafe std.ia* Increment(std.ia* self)
	{
		*(long*)self = *(long*)self + 600L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ia* self, std.ia* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe std.jf* InitIterator(std.jf* self, DraleLin.CZebiDatasetStatus* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* Dereference(std.ib* self)
	{
		return (DraleLin.CZebiDatasetStatus*)(*(long*)self);
	}

	/// <summary>
	/// Steps 568 bytes, matching Increment(std.jf*) and ElementAt(std.ii*).
	/// </summary>
	internal static unsafe std.ib* Increment(std.ib* self)
	{
		*(long*)self = *(long*)self + 568L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ib* self, std.ib* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe std.jg* InitIterator(std.jg* self, DraleLin.CSyncReplicationPools* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* Dereference(std.ic* self)
	{
		return (DraleLin.CSyncReplicationPools*)(*(long*)self);
	}

	/// <summary>
	/// Steps 144 bytes, matching Increment(std.jg*).
	/// </summary>
	internal static unsafe std.ic* Increment(std.ic* self)
	{
		*(long*)self = *(long*)self + 144L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.ic* self, std.ic* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	/// <summary>
	/// 30744573456182586 is ulong.MaxValue / 600, which matches the 600-byte element stride.
	/// </summary>
	internal static unsafe ulong MaxSize(std.ih* self)
	{
		return 30744573456182586ul;
	}

	/// <summary>
	/// 32476662101601323 is ulong.MaxValue / 568, which matches the 568-byte element stride.
	/// </summary>
	internal static unsafe ulong MaxSize(std.ii* self)
	{
		return 32476662101601323ul;
	}

	/// <summary>
	/// 128102389400760775 is ulong.MaxValue / 144, which matches the 144-byte element stride.
	/// </summary>
	internal static unsafe ulong MaxSize(std.ij* self)
	{
		return 128102389400760775ul;
	}

	internal static unsafe std.jc* InitIterator(std.jc* self, std.ix._Node* _Pnode, std.iy* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe std.ia* InitIterator(std.ia* self, DraleLin.CZebiLunStatus* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	/// <summary>
	/// Empty body: no compatibility check is made.
	/// </summary>
	internal static unsafe void CheckCompatible(std.ia* self, std.ia* other)
	{
	}

	internal static unsafe std.ib* InitIterator(std.ib* self, DraleLin.CZebiDatasetStatus* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe void CheckCompatible(std.ib* self, std.ib* other)
	{
	}

	internal static unsafe std.ic* InitIterator(std.ic* self, DraleLin.CSyncReplicationPools* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe void CheckCompatible(std.ic* self, std.ic* other)
	{
	}

	/// <summary>
	/// Same limit as MaxSize(std.ih*), ulong.MaxValue / 600.
	/// </summary>
	internal static unsafe ulong MaxSize(std.io* self)
	{
		return 30744573456182586ul;
	}

	/// <summary>
	/// Same limit as MaxSize(std.ii*), ulong.MaxValue / 568.
	/// </summary>
	internal static unsafe ulong MaxSize(std.iq* self)
	{
		return 32476662101601323ul;
	}

	/// <summary>
	/// Same limit as MaxSize(std.ij*), ulong.MaxValue / 144.
	/// </summary>
	internal static unsafe ulong MaxSize(std.it* self)
	{
		return 128102389400760775ul;
	}

	/// <summary>
	/// cbo runs first, as an argument, on self reinterpreted and on _Val. Its result goes to car
	/// with _Where, and car fills in result.
	/// </summary>
	internal static unsafe std.iw* InsertAt(std.ik* self, std.iw* result, std.hz _Where, std.im* _Val)
	{
		car(self, result, _Where, cbo((std.iy*)self, _Val));
		return result;
	}

	internal static unsafe std.ih* Forward(std.ih* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ii* Forward(std.ii* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ij* Forward(std.ij* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.im* Forward(std.im* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Destroys the value through bum. The allocator is not used and no memory is freed.
	/// </summary>
	internal static unsafe void DestroyWithAllocator(std.ji* _Alval, std.im* _Pdest)
	{
		bum((std.iv*)_Pdest);
	}

	/// <summary>
	/// The key is read at offset 0 of the value, so the value's own address doubles as the key's
	/// address.
	/// </summary>
	internal static unsafe std.bd* GetKey(std.im* _Val)
	{
		return (std.bd*)_Val;
	}

	/// <summary>
	/// Always false, matching AllocatorsEqual for this type, which always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsDiffer(std.io* _Left, std.io* _Right)
	{
		return false;
	}

	internal static unsafe DraleLin.CZebiLunStatus* Forward(DraleLin.CZebiLunStatus* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsDiffer(std.iq* _Left, std.iq* _Right)
	{
		return false;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* Forward(DraleLin.CZebiDatasetStatus* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsDiffer(std.it* _Left, std.it* _Right)
	{
		return false;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* Forward(DraleLin.CSyncReplicationPools* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CZebiException* Forward(DraleLin.CZebiException* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CZebiLunStatus* Move(DraleLin.CZebiLunStatus* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copy-constructs at _Pdest from _Src through ben unless _Pdest is null. The finally block
	/// passes both pointers to the two-argument delete only if ben throws.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.io* _Alval, DraleLin.CZebiLunStatus* _Pdest, DraleLin.CZebiLunStatus* _Src)
	{
		DraleLin.CZebiLunStatus* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			ben(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* Move(DraleLin.CZebiDatasetStatus* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Same pattern for this element type, through bej.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.iq* _Alval, DraleLin.CZebiDatasetStatus* _Pdest, DraleLin.CZebiDatasetStatus* _Src)
	{
		DraleLin.CZebiDatasetStatus* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bej(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	internal static unsafe DraleLin.CSyncReplicationPools* Move(DraleLin.CSyncReplicationPools* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Same pattern for this element type, through bge.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.it* _Alval, DraleLin.CSyncReplicationPools* _Pdest, DraleLin.CSyncReplicationPools* _Src)
	{
		DraleLin.CSyncReplicationPools* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bge(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// Passes the range and a default non-scalar tag to cah and returns what cah returns.
	/// </summary>
	internal static unsafe DraleLin.CZebiLunStatus* CopyRange(DraleLin.CZebiLunStatus* _First, DraleLin.CZebiLunStatus* _Last, DraleLin.CZebiLunStatus* _Dest)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return cah(_First, _Last, _Dest, category);
	}

	/// <summary>
	/// Same as the CopyRange above, routed through cai.
	/// </summary>
	internal static unsafe DraleLin.CZebiDatasetStatus* CopyRange(DraleLin.CZebiDatasetStatus* _First, DraleLin.CZebiDatasetStatus* _Last, DraleLin.CZebiDatasetStatus* _Dest)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return cai(_First, _Last, _Dest, category);
	}

	/// <summary>
	/// Same as the CopyRange above, routed through caj.
	/// </summary>
	internal static unsafe DraleLin.CSyncReplicationPools* CopyRange(DraleLin.CSyncReplicationPools* _First, DraleLin.CSyncReplicationPools* _Last, DraleLin.CSyncReplicationPools* _Dest)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return caj(_First, _Last, _Dest, category);
	}

	/// <summary>
	/// Destroys the value through bum. Memory is not freed.
	/// </summary>
	internal static unsafe void Destroy(std.ji* self, std.im* _Ptr)
	{
		bum((std.iv*)_Ptr);
	}

	/// <summary>
	/// Construction through ben, with the same steps as ConstructWithAllocator for this type.
	/// </summary>
	internal static unsafe void Construct(std.io* self, DraleLin.CZebiLunStatus* _Ptr, DraleLin.CZebiLunStatus* _Val)
	{
		DraleLin.CZebiLunStatus* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			ben(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same construction through bej.
	/// </summary>
	internal static unsafe void Construct(std.iq* self, DraleLin.CZebiDatasetStatus* _Ptr, DraleLin.CZebiDatasetStatus* _Val)
	{
		DraleLin.CZebiDatasetStatus* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bej(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same construction through bge.
	/// </summary>
	internal static unsafe void Construct(std.it* self, DraleLin.CSyncReplicationPools* _Ptr, DraleLin.CSyncReplicationPools* _Val)
	{
		DraleLin.CSyncReplicationPools* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bge(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Sets the stored node address to zero.
	/// </summary>
	internal static unsafe std.hz* InitIterator(std.hz* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Advancing is delegated to cbg on the same memory, while Decrement uses cbh.
	/// </summary>
	internal static unsafe std.hz* Increment(std.hz* self)
	{
		cbg((std.jc*)self);
		return self;
	}

	internal static unsafe std.hz* Decrement(std.hz* self)
	{
		cbh((std.jc*)self);
		return self;
	}

	/// <summary>
	/// 88686269585142075 is ulong.MaxValue / 208, so the node count times 208 bytes cannot
	/// overflow.
	/// </summary>
	internal static unsafe ulong MaxSize(std.ik* self)
	{
		return 88686269585142075ul;
	}

	/// <summary>
	/// Steps back through cbh, the same routine Decrement(std.hz*) uses.
	/// </summary>
	internal static unsafe std.iw* Decrement(std.iw* self)
	{
		cbh((std.jc*)self);
		return self;
	}

	internal static unsafe std.jc* InitIterator(std.jc* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Same 208-byte limit as MaxSize(std.ik*).
	/// </summary>
	internal static unsafe ulong MaxSize(std.ji* self)
	{
		return 88686269585142075ul;
	}

	internal static unsafe std.im* Move(std.im* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Always true: any two instances of this allocator compare equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsEqual(std.io* self, std.io* other)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsEqual(std.iq* self, std.iq* other)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocatorsEqual(std.it* self, std.it* other)
	{
		return true;
	}

	/// <summary>
	/// Returns a default non-scalar tag, as do the other two element-type overloads after it.
	/// </summary>
	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(DraleLin.CZebiLunStatus* first, DraleLin.CZebiLunStatus* second)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(DraleLin.CZebiDatasetStatus* first, DraleLin.CZebiDatasetStatus* second)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag PointerCategory(DraleLin.CSyncReplicationPools* first, DraleLin.CSyncReplicationPools* second)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Passes the range to ccn with a zero and a default non-scalar tag. The two overloads below do
	/// the same through ccp and ccr.
	/// </summary>
	internal static unsafe DraleLin.CZebiLunStatus* UninitializedMove(DraleLin.CZebiLunStatus* _First, DraleLin.CZebiLunStatus* _Last, DraleLin.CZebiLunStatus* _Dest, std.io* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return ccn(_First, _Last, _Dest, _Al, 0L, category);
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* UninitializedMove(DraleLin.CZebiDatasetStatus* _First, DraleLin.CZebiDatasetStatus* _Last, DraleLin.CZebiDatasetStatus* _Dest, std.iq* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return ccp(_First, _Last, _Dest, _Al, 0L, category);
	}

	internal static unsafe DraleLin.CSyncReplicationPools* UninitializedMove(DraleLin.CSyncReplicationPools* _First, DraleLin.CSyncReplicationPools* _Last, DraleLin.CSyncReplicationPools* _Dest, std.it* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return ccr(_First, _Last, _Dest, _Al, 0L, category);
	}

	/// <summary>
	/// Destroys the value through bum without freeing it.
	/// </summary>
	internal static unsafe void DestroyValue(std.im* _Ptr)
	{
		bum((std.iv*)_Ptr);
	}

	internal static unsafe std.iw* Forward(std.iw* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bool* Forward(bool* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Runs bum, then frees only when bit 0 of flags is set. For example, flags 1 destroys and
	/// frees, while flags 0 only destroys.
	/// </summary>
	internal static unsafe void* DeletingDestruct(std.im* self, uint flags)
	{
		bum((std.iv*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// Constructs at _Pdest through cda unless _Pdest is null. The cleanup in finally runs only if
	/// cda throws.
	/// </summary>
	internal static unsafe void ConstructWithAllocator(std.ji* _Alval, std.im* _Pdest, std.im* _Src)
	{
		std.im* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			cda(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// Destroys through beo without freeing. bek and bgf play the same role for the other two
	/// element types.
	/// </summary>
	internal static unsafe void DestroyWithAllocator(std.io* _Alval, DraleLin.CZebiLunStatus* _Pdest)
	{
		beo(_Pdest);
	}

	internal static unsafe void DestroyWithAllocator(std.iq* _Alval, DraleLin.CZebiDatasetStatus* _Pdest)
	{
		bek(_Pdest);
	}

	internal static unsafe void DestroyWithAllocator(std.it* _Alval, DraleLin.CSyncReplicationPools* _Pdest)
	{
		bgf(_Pdest);
	}

	internal static unsafe DraleLin.CZebiLunStatus* AddressOf(DraleLin.CZebiLunStatus* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* AddressOf(DraleLin.CZebiDatasetStatus* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* AddressOf(DraleLin.CSyncReplicationPools* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns null whatever self holds.
	/// </summary>
	internal static unsafe DraleLin.CZebiLunStatus* NullLunStatus(DraleLin.CZebiLunStatus* self)
	{
		return null;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* NullDatasetStatus(DraleLin.CZebiDatasetStatus* self)
	{
		return null;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* NullSyncReplicationPools(DraleLin.CSyncReplicationPools* self)
	{
		return null;
	}

	internal static unsafe std.iw* Move(std.iw* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bool* Move(bool* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same construction as ConstructWithAllocator(std.ji*), through cda.
	/// </summary>
	internal static unsafe void Construct(std.ji* self, std.im* _Ptr, std.im* _Val)
	{
		std.im* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			cda(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Destroys through beo. Memory is not freed.
	/// </summary>
	internal static unsafe void Destroy(std.io* self, DraleLin.CZebiLunStatus* _Ptr)
	{
		beo(_Ptr);
	}

	internal static unsafe void Destroy(std.iq* self, DraleLin.CZebiDatasetStatus* _Ptr)
	{
		bek(_Ptr);
	}

	internal static unsafe void Destroy(std.it* self, DraleLin.CSyncReplicationPools* _Ptr)
	{
		bgf(_Ptr);
	}

	internal static unsafe void DestroyValue(DraleLin.CZebiLunStatus* _Ptr)
	{
		beo(_Ptr);
	}

	internal static unsafe void DestroyValue(DraleLin.CZebiDatasetStatus* _Ptr)
	{
		bek(_Ptr);
	}

	internal static unsafe void DestroyValue(DraleLin.CSyncReplicationPools* _Ptr)
	{
		bgf(_Ptr);
	}

	/// <summary>
	/// Runs beo, then frees only when bit 0 of flags is set. The dataset and pool overloads below
	/// follow the same rule with bek and bgf.
	/// </summary>
	internal static unsafe void* DeletingDestruct(DraleLin.CZebiLunStatus* self, uint flags)
	{
		beo(self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	internal static unsafe void* DeletingDestruct(DraleLin.CZebiDatasetStatus* self, uint flags)
	{
		bek(self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	internal static unsafe void* DeletingDestruct(DraleLin.CSyncReplicationPools* self, uint flags)
	{
		bgf(self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	internal static unsafe std.bd* ForwardReference(std.bd* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CZebiException* Move(DraleLin.CZebiException* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.bd* MoveReference(std.bd* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Maps a textual result code to an int. It tries six names ignoring case, then a hexadecimal
	/// parse, then a fixed fallback value.
	/// </summary>
	internal static int ConvertResultCode(string code)
	{
		// Any text that is not one of the known names and does not parse as hex falls back to this
		// value. The two-argument overload checks for this exact value to decide whether to use
		// its own fallback.
		int resultCode = -2147011080;
		// A null or empty code counts as success (0). The overload below returns its caller's
		// default instead.
		if (string.IsNullOrEmpty(code))
		{
			return 0;
		}
		// Names are matched case-insensitively, so "command_succeed" and "COMMAND_SUCCEED" both
		// give 0.
		if (string.Compare("COMMAND_SUCCEED", code, true) == 0)
		{
			resultCode = 0;
		}
		else if (string.Compare("COMMAND_NOT_ATTEMPTED", code, true) == 0)
		{
			resultCode = -2147216604;
		}
		else if (string.Compare("COMMAND_FAILED", code, true) == 0)
		{
			resultCode = -2147286787;
		}
		else if (string.Compare("COMMAND_NOT_SUPPORTED", code, true) == 0)
		{
			resultCode = -2147024846;
		}
		else if (string.Compare("EZEBI_SYNCREP_IN_TRANSITION", code, true) == 0)
		{
			resultCode = -1073477119;
		}
		else if (string.Compare("EZEBI_SYNCREP_TARGET", code, true) == 0)
		{
			resultCode = -1073477118;
		}
		else
		{
			// Anything else is read as a hexadecimal number and its bits are reinterpreted as a
			// signed int. For example, "80004005" becomes 0x80004005, a negative int.
			// Convert.ToUInt32 with base 16 also accepts a leading "0x".
			try
			{
				resultCode = (int)Convert.ToUInt32(code, 16);
			}
			catch (Exception)
			{
				// A parse failure or a value above 0xFFFFFFFF lands here and produces the same
				// fallback as unknown text.
				resultCode = -2147011080;
			}
		}
		return resultCode;
	}

	/// <summary>
	/// This is the same mapping, except that empty or unrecognised codes resolve to the caller's
	/// default or to the HRESULT of the given exception.
	/// </summary>
	internal static int ConvertResultCode(string code, Exception exIn, int hrDefaultIn)
	{
		// An empty code returns the default here rather than 0, which differs from the
		// single-argument overload.
		if (string.IsNullOrEmpty(code))
		{
			return hrDefaultIn;
		}
		// The one-argument overload runs next. Its empty-code branch cannot fire here, because
		// that case has already returned.
		int resultCode = ConvertResultCode(code);
		// Only the unrecognised or unparsable fallback triggers the exception lookup. A recognised
		// code, including success, is returned unchanged.
		if (-2147011080 == resultCode)
		{
			if (null != exIn)
			{
				// GetHRForException returns the exception's HResult. For example, an exception
				// with HResult 0x80070005 gives that value.
				resultCode = Marshal.GetHRForException(exIn);
				// When the exception maps to this value, the caller's default is used instead. The
				// lookup only replaces the fallback when the exception has a more specific
				// HRESULT.
				if (-2146233088 == resultCode)
				{
					resultCode = hrDefaultIn;
				}
			}
			else
			{
				// With no exception to consult, the fallback becomes the caller's default.
				resultCode = hrDefaultIn;
			}
		}
		return resultCode;
	}

	/// <summary>
	/// The quotes are part of the returned text, for example "true" including the quote marks.
	/// </summary>
	internal static string ToQuotedBoolean([MarshalAs(UnmanagedType.U1)] bool flag)
	{
		if (flag)
		{
			return "\"true\"";
		}
		return "\"false\"";
	}

	/// <summary>
	/// Reads the first 8 bytes of self as the pointer to the first element.
	/// </summary>
	internal static unsafe std.bd* VectorData(std.bj* self)
	{
		return (std.bd*)(*(long*)self);
	}

	/// <summary>
	/// The comparison is unsigned so that addresses above the signed range still order correctly.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessThan(std.az* self, std.az* _Right)
	{
		return (ulong)(*(long*)self) < (ulong)(*(long*)_Right);
	}

	/// <summary>
	/// Position 2 is at base + 1200. No bounds check is made.
	/// </summary>
	internal static unsafe DraleLin.CZebiLunStatus* ElementAt(std.ih* self, ulong _Pos)
	{
		return (DraleLin.CZebiLunStatus*)((long)(_Pos * 600ul) + *(long*)self);
	}

	/// <summary>
	/// Position 2 is at base + 1136. No bounds check is made.
	/// </summary>
	internal static unsafe DraleLin.CZebiDatasetStatus* ElementAt(std.ii* self, ulong _Pos)
	{
		return (DraleLin.CZebiDatasetStatus*)((long)(_Pos * 568ul) + *(long*)self);
	}

	/// <summary>
	/// Reads the first 8 bytes of self as the pointer to the first element.
	/// </summary>
	internal static unsafe DraleLin.CZebiDatasetStatus* VectorData(std.ii* self)
	{
		return (DraleLin.CZebiDatasetStatus*)(*(long*)self);
	}

	internal static unsafe std.ib* InitIterator(std.ib* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Reads the stored address with no null check.
	/// </summary>
	internal static unsafe DraleLin.CZebiDatasetStatus* MemberAccess(std.ib* self)
	{
		return (DraleLin.CZebiDatasetStatus*)(*(long*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessThan(std.ib* self, std.ib* _Right)
	{
		return (ulong)(*(long*)self) < (ulong)(*(long*)_Right);
	}

	internal static unsafe std.ci* InitIterator(std.ci* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe std.ia* InitIterator(std.ia* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe DraleLin.CZebiLunStatus* MemberAccess(std.ia* self)
	{
		return (DraleLin.CZebiLunStatus*)(*(long*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessThan(std.ia* self, std.ia* _Right)
	{
		return (ulong)(*(long*)self) < (ulong)(*(long*)_Right);
	}

	internal static unsafe std.ay* InitIterator(std.ay* self)
	{
		*(long*)self = 0L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LessThan(std.ay* self, std.ay* _Right)
	{
		return (ulong)(*(long*)self) < (ulong)(*(long*)_Right);
	}

	/// <summary>
	/// Zeroing gives the null position, like the other parameterless InitIterator overloads.
	/// </summary>
	internal static unsafe std.cg* InitIterator(std.cg* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe DraleLin.CDisconnectSnapshotResult** Dereference(std.cg* self)
	{
		return (DraleLin.CDisconnectSnapshotResult**)(*(long*)self);
	}

	/// <summary>
	/// Steps 8 bytes, one pointer.
	/// </summary>
	internal static unsafe std.cg* Increment(std.cg* self)
	{
		*(long*)self = *(long*)self + 8L;
		return self;
	}

	internal static unsafe std.ax* InitIterator(std.ax* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// This follows the same rule: null gives false, and inner exceptions are not examined.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsZebiSystemException(Exception exception)
	{
		if (null == exception)
		{
			return false;
		}
		try
		{
			return exception is DraleLin.ZebiSystemException;
		}
		catch (Exception)
		{
		}
		return false;
	}

	internal static unsafe DraleLin.CZebiLunStatus* ForwardValue(DraleLin.CZebiLunStatus* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copy construction through ben, with the same null check and cleanup rule as
	/// ConstructWithAllocator for this type.
	/// </summary>
	internal static unsafe void ConstructCopyWithAllocator(std.io* _Alval, DraleLin.CZebiLunStatus* _Pdest, DraleLin.CZebiLunStatus* _Src)
	{
		DraleLin.CZebiLunStatus* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			ben(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// The move variant calls the same ben routine as the copy variant, so moving and copying run
	/// the same code here.
	/// </summary>
	internal static unsafe void ConstructMoveWithAllocator(std.io* _Alval, DraleLin.CZebiLunStatus* _Pdest, DraleLin.CZebiLunStatus* _Src)
	{
		DraleLin.CZebiLunStatus* target = _Pdest;
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			ben(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* ForwardValue(DraleLin.CZebiDatasetStatus* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copy construction through bej, with the same null check and cleanup.
	/// </summary>
	internal static unsafe void ConstructCopyWithAllocator(std.iq* _Alval, DraleLin.CZebiDatasetStatus* _Pdest, DraleLin.CZebiDatasetStatus* _Src)
	{
		DraleLin.CZebiDatasetStatus* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bej(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// The move variant also calls bej, exactly like the copy variant.
	/// </summary>
	internal static unsafe void ConstructMoveWithAllocator(std.iq* _Alval, DraleLin.CZebiDatasetStatus* _Pdest, DraleLin.CZebiDatasetStatus* _Src)
	{
		DraleLin.CZebiDatasetStatus* target = _Pdest;
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bej(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe DraleLin.CSyncReplicationPools* ForwardValue(DraleLin.CSyncReplicationPools* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copy construction through bge, with the same null check and cleanup.
	/// </summary>
	internal static unsafe void ConstructCopyWithAllocator(std.it* _Alval, DraleLin.CSyncReplicationPools* _Pdest, DraleLin.CSyncReplicationPools* _Src)
	{
		DraleLin.CSyncReplicationPools* target = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bge(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// The move variant also calls bge, exactly like the copy variant.
	/// </summary>
	internal static unsafe void ConstructMoveWithAllocator(std.it* _Alval, DraleLin.CSyncReplicationPools* _Pdest, DraleLin.CSyncReplicationPools* _Src)
	{
		DraleLin.CSyncReplicationPools* target = _Pdest;
		void* place = _Pdest;
		bool constructed = false;
		try
		{
			if (_Pdest == null)
			{
				constructed = true;
				return;
			}
			bge(_Pdest, _Src);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	/// <summary>
	/// ConstructMove uses ben, just as ConstructCopy for this type does.
	/// </summary>
	internal static unsafe void ConstructMove(std.io* self, DraleLin.CZebiLunStatus* _Ptr, DraleLin.CZebiLunStatus* _Val)
	{
		DraleLin.CZebiLunStatus* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			ben(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void ConstructMove(std.iq* self, DraleLin.CZebiDatasetStatus* _Ptr, DraleLin.CZebiDatasetStatus* _Val)
	{
		DraleLin.CZebiDatasetStatus* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bej(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void ConstructMove(std.it* self, DraleLin.CSyncReplicationPools* _Ptr, DraleLin.CSyncReplicationPools* _Val)
	{
		DraleLin.CSyncReplicationPools* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bge(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe DraleLin.CZebiLunStatus* Unchecked(DraleLin.CZebiLunStatus* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copy construction through ben, with a null check and cleanup only on failure.
	/// </summary>
	internal static unsafe void ConstructCopy(std.io* self, DraleLin.CZebiLunStatus* _Ptr, DraleLin.CZebiLunStatus* _Val)
	{
		DraleLin.CZebiLunStatus* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			ben(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	internal static unsafe DraleLin.CZebiLunStatus* MoveValue(DraleLin.CZebiLunStatus* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* Unchecked(DraleLin.CZebiDatasetStatus* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructCopy(std.iq* self, DraleLin.CZebiDatasetStatus* _Ptr, DraleLin.CZebiDatasetStatus* _Val)
	{
		DraleLin.CZebiDatasetStatus* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bej(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	internal static unsafe DraleLin.CZebiDatasetStatus* MoveValue(DraleLin.CZebiDatasetStatus* _Arg)
	{
		return _Arg;
	}

	internal static unsafe DraleLin.CSyncReplicationPools* Unchecked(DraleLin.CSyncReplicationPools* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructCopy(std.it* self, DraleLin.CSyncReplicationPools* _Ptr, DraleLin.CSyncReplicationPools* _Val)
	{
		DraleLin.CSyncReplicationPools* target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bge(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, (void*)_Ptr);
			}
		}
	}

	internal static unsafe DraleLin.CSyncReplicationPools* MoveValue(DraleLin.CSyncReplicationPools* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs through ben with no allocator argument.
	/// </summary>
	internal static unsafe void ConstructValue(DraleLin.CZebiLunStatus* _Ptr, DraleLin.CZebiLunStatus* _Val)
	{
		DraleLin.CZebiLunStatus* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			ben(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void ConstructValue(DraleLin.CZebiDatasetStatus* _Ptr, DraleLin.CZebiDatasetStatus* _Val)
	{
		DraleLin.CZebiDatasetStatus* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bej(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	internal static unsafe void ConstructValue(DraleLin.CSyncReplicationPools* _Ptr, DraleLin.CSyncReplicationPools* _Val)
	{
		DraleLin.CSyncReplicationPools* target = _Ptr;
		void* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr == null)
			{
				constructed = true;
				return;
			}
			bge(_Ptr, _Val);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)target, place);
			}
		}
	}

	/// <summary>
	/// Rejects a zero-length destination and any count above cchMax. A count equal to cchMax is
	/// accepted. The buffer pointer itself is not examined.
	/// </summary>
	internal static unsafe int ValidateDestinationSize(ushort* pszDest, ulong cchDest, ulong cchMax)
	{
		int result = 0;
		// For example, a cchDest of 0 fails, 10 with a cchMax of 10 passes, and 11 with a cchMax
		// of 10 fails.
		if (cchDest == 0 || cchDest > cchMax)
		{
			result = -2147024809;
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when the DNS validation result is zero or is the one code tested below. Any other
	/// positive result is wrapped by HRESULT_FROM_WIN32.
	/// </summary>
	internal static unsafe int ValidateHostName(ushort* nameToCheck)
	{
		int result = 0;
		// The name is read as a null-terminated 16-bit string and checked as a full host name.
		int dnsStatus = DnsValidateName_W(nameToCheck, _DNS_NAME_FORMAT.DnsNameHostnameFull);
		// This specific validation result is treated as acceptable, so the method returns 0 for
		// it.
		if (9556 != dnsStatus)
		{
			// For example, a result of 123 becomes 0x8007007B. Negative results are passed
			// through as they are.
			result = HRESULT_FROM_WIN32((uint)dnsStatus);
		}
		return result;
	}

	/// <summary>
	/// Only TimeoutException and its subtypes count; null gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsTimeoutException(Exception exception)
	{
		if (null == exception)
		{
			return false;
		}
		try
		{
			return exception is TimeoutException;
		}
		catch (Exception)
		{
		}
		return false;
	}

	/// <summary>
	/// Reports whether a DllMain call is in progress, based on __native_dllmain_reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInDllMain()
	{
		// uint.MaxValue marks "not inside DllMain"; any other value is the current reason.
		return __native_dllmain_reason != uint.MaxValue;
	}

	/// <summary>
	/// True only when the recorded reason is 1, the value IsSafeForManagedCode treats as process
	/// attach.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessAttach()
	{
		return __native_dllmain_reason == 1u;
	}

	/// <summary>
	/// True only when the recorded reason is 0, the value IsSafeForManagedCode treats as process
	/// detach.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInProcessDetach()
	{
		return __native_dllmain_reason == 0u;
	}

	/// <summary>
	/// Any value other than uint.MaxValue in __native_vcclrit_reason counts as being in that phase.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInVcclrit()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Managed code is considered usable outside DllMain, or during the vcclrit phase. Inside
	/// DllMain it is usable only when the reason is neither process attach (1) nor process detach
	/// (0).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		// For example, a reason of uint.MaxValue gives true at once, a reason of 1 with the
		// vcclrit reason unset gives false, and a reason of 2 gives true.
		if (__native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Always throws. Both exceptions are passed to the b.ModuleLoadExceptionHandlerException
	/// constructor together with a fixed message.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// Always throws b.ModuleLoadException with the given message and no inner exception.
	/// </summary>
	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new b.ModuleLoadException(errorMessage);
	}

	/// <summary>
	/// Always throws. innerException becomes the wrapped cause.
	/// </summary>
	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new b.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler through b.ModuleUninitializer._ModuleUninitializer.AddHandler.
	/// RegisterForUnload passes OnDomainUnload here.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		// Always returns 0. The argument is not read.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Short-circuits: if cgd() is true and baf is false, the result is true at once and cge() is
	/// never called.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldInitializeNative()
	{
		// Native initialisation is needed when one condition holds and its flag is unset, or when
		// the other holds, its flag is unset and native startup is still uninitialized.
		return (cgd() && !baf) || (cge() && !bai && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	/// <summary>
	/// Returns hasDefaultDomain, a separate field from isDefaultDomain, which ResetIsDefaultDomain
	/// clears.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasDefaultDomain()
	{
		return hasDefaultDomain;
	}

	/// <summary>
	/// Clearing this makes OnDomainUnload skip teardown until initialized is set again.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	/// <summary>
	/// Clearing this lets the next OnDomainUnload win the Interlocked.Exchange and run teardown.
	/// </summary>
	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	/// <summary>
	/// This method and the three Reset methods after it each write one progress state back to
	/// Uninitialzed and touch nothing else.
	/// </summary>
	internal static void ResetInitializedVtables()
	{
		initializedVtables = b.Progress.State.Uninitialzed;
	}

	internal static void ResetInitializedPerProcess()
	{
		initializedPerProcess = b.Progress.State.Uninitialzed;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		initializedPerAppDomain = b.Progress.State.Uninitialzed;
	}

	internal static void ResetInitializedNative()
	{
		initializedNative = b.Progress.State.Uninitialzed;
	}

	/// <summary>
	/// SetGcHandleTarget reads the handle from the first 8 bytes of self, so the handle must sit at
	/// the start of the object.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultDomain(b.LanguageSupport* self)
	{
		// Stores the stage message before the call below, so a failure in that call is reported
		// with this text.
		SetGcHandleTarget((jv*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		cgh();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void RegisterForUnload(b.LanguageSupport* self)
	{
		// The uninitializer handler is what later drives OnDomainUnload.
		SetGcHandleTarget((jv*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(OnDomainUnload));
	}

	/// <summary>
	/// Calls _app_exit_callback directly. OnDomainUnload and CleanupAfterFailure both reach it
	/// through this method.
	/// </summary>
	[SecurityCritical]
	internal static void InvokeAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks first and then clears the state flags. Native runtime exit and the
	/// startup-state reset happen only when the guarding flag is set, and that flag is cleared
	/// afterwards so this block cannot repeat.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int OnNativeExit(void* cookie)
	{
		_exit_callback();
		// baf is cleared after the callbacks, so the first condition in ShouldInitializeNative can
		// be true again.
		baf = false;
		if (nativeExitPending)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeExitPending = false;
		}
		// Clearing bai reopens the second condition in ShouldInitializeNative, which also needs
		// the uninitialized startup state that the block above sets.
		bai = false;
		return 0;
	}

	/// <summary>
	/// RegisterForUnload wires this up. PrePrepareMethod and the reliability contract ask the
	/// runtime to prepare the method in advance, so it can run during unload.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[PrePrepareMethod]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		// Interlocked.Exchange lets only the first unload callback run teardown, even if several
		// fire. Nothing runs unless initialization completed.
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			// The shared count is decremented before the exit callbacks run. Only the caller that
			// brings it to zero performs the final process-wide cleanup.
			bool lastReference = Interlocked.Decrement(ref moduleReferenceCount) == 0;
			InvokeAppExitCallback();
			if (lastReference)
			{
				cgy();
			}
		}
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void CleanupAfterFailure(b.LanguageSupport* self, Exception innerException)
	{
		// Runs the same teardown as a domain unload. If teardown itself throws, both the original
		// and the nested exception are reported together.
		try
		{
			bool lastReference = Interlocked.Decrement(ref moduleReferenceCount) == 0;
			InvokeAppExitCallback();
			if (lastReference)
			{
				cgy();
			}
		}
		catch (Exception nestedException)
		{
			// ThrowNestedModuleLoadException always throws, so this method never returns normally
			// after teardown fails.
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			// The untyped catch covers throws that the typed clause above does not catch. No
			// exception object is available there, so null is passed.
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC handle at the start of self. DestructLanguageSupport must run later to free
	/// it.
	/// </summary>
	[SecurityCritical]
	internal static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* self)
	{
		InitGcHandle((jv*)self);
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes its slot, so the handle must not be used after this.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void DestructLanguageSupport(b.LanguageSupport* self)
	{
		FreeGcHandle((jv*)self);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void InitializeLanguageSupport(b.LanguageSupport* self)
	{
		// The flag records whether the shared count was incremented, so a failure path undoes only
		// an increment that really happened.
		bool countIncremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The GC handle holds the message for the current stage. A failure then reports the
			// stage that was running when it occurred.
			SetGcHandleTarget((jv*)self, "The C++ module failed to load.\n");
			// The increment sits in the finally block of a constrained region so it cannot be
			// interrupted between the count change and setting the flag.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref moduleReferenceCount);
				countIncremented = true;
			}
			// cgv performs the initialization itself. Any exception it throws reaches the catch
			// blocks below with countIncremented already true.
			cgv(self);
		}
		catch (Exception innerException)
		{
			// Cleanup decrements the count and runs exit callbacks. It must come before the
			// module-load exception is thrown, because that throw does not return.
			if (countIncremented)
			{
				CleanupAfterFailure(self, innerException);
			}
			// The message read back is the last stage text stored in the handle. Any exception is
			// wrapped, never rethrown as it was.
			ThrowModuleLoadException(GetGcHandleTarget((jv*)self), innerException);
		}
		catch
		{
			if (countIncremented)
			{
				CleanupAfterFailure(self, null);
			}
			ThrowModuleLoadException(GetGcHandleTarget((jv*)self), (Exception)null);
		}
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe jv* InitGcHandle(jv* self)
	{
		// Allocates a handle with no target. SetGcHandleTarget fills it later, and FreeGcHandle
		// must be called exactly once to release it.
		IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
		*(long*)self = (long)handlePointer.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeGcHandle(jv* self)
	{
		// Reads the stored handle value. The explicit GCHandle conversion from IntPtr throws if
		// that value is zero.
		IntPtr handlePointer = new IntPtr(*(long*)self);
		GCHandle gcHandle = (GCHandle)handlePointer;
		// Free releases the handle, and zeroing the slot afterwards marks it empty.
		gcHandle.Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Replaces the handle's target with value. The load path calls this before each stage, so
	/// GetGcHandleTarget returns the text for the last stage reached.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe jv* SetGcHandleTarget(jv* self, string value)
	{
		IntPtr handlePointer = new IntPtr(*(long*)self);
		GCHandle gcHandle = (GCHandle)handlePointer;
		gcHandle.Target = value;
		return self;
	}

	/// <summary>
	/// Reads back the stored message through the same handle.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe string GetGcHandleTarget(jv* self)
	{
		IntPtr handlePointer = new IntPtr(*(long*)self);
		GCHandle gcHandle = (GCHandle)handlePointer;
		// Returns null if no message has been stored yet.
		return (string)gcHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ValueType GetLockHandle()
	{
		// Returns null when no handle has been set, rather than a default GCHandle.
		if (lockHandle != null)
		{
			IntPtr handlePointer = new IntPtr(lockHandle);
			// FromIntPtr rebuilds the handle, which is then boxed as a ValueType so that null can
			// mean no handle.
			return (ValueType)GCHandle.FromIntPtr(handlePointer);
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SetLockObject(object value)
	{
		// The handle is cleared before the new object is stored, so the old handle value is not
		// left behind while it is replaced.
		lockHandle = null;
		chl(value);
	}

	/// <summary>
	/// The lock counts as initialized whenever chm returns a non-null object.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		return chm() != null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockReference()
	{
		// The first reference creates the lock object and resets the count. A count left over from
		// a released lock therefore never carries forward.
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockReferenceCount = 0;
		}
		// The count is changed without Interlocked, so callers must serialise AddLockReference and
		// ReleaseLockReference.
		lockReferenceCount++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockReference()
	{
		// The lock is released when the count reaches exactly zero. An unmatched release drives
		// the count negative and never releases it.
		lockReferenceCount--;
		if (lockReferenceCount == 0)
		{
			chn();
		}
	}

	/// <summary>
	/// Blocks until the monitor on the object from chm is acquired. Monitor.Enter throws
	/// ArgumentNullException if chm returns null.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(chm());
	}

	/// <summary>
	/// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
	/// monitor.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(chm());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		// Returns false without blocking when no lock exists. The result is true only if the
		// monitor was entered, and the caller must exit only in that case.
		bool result = false;
		if (IsLockInitialized())
		{
			// EnterLock blocks, so this waits until the monitor is free instead of failing when it
			// is taken.
			EnterLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		// Returns false if no lock exists, so a caller can pair this with TryEnterLock without
		// knowing whether the lock was created.
		bool result = false;
		if (IsLockInitialized())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		// Each successful call adds a reference that ReleaseLock must undo.
		AddLockReference();
		// Returns the state after the reference is added, so true means a lock object is
		// available.
		return IsLockInitialized();
	}

	/// <summary>
	/// Drops one reference. The lock goes away only when the count returns to zero.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		ReleaseLockReference();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_m()
	{
		// 256 bytes hold 32 eight-byte function pointers, which is why the size is set to 32.
		// Begin and end start equal, so the list starts empty. The stored pointer is encoded and
		// has to be decoded before use.
		int result = 0;
		if (InitializeLock())
		{
			// AllocHGlobal throws OutOfMemoryException when it cannot allocate, and the list
			// fields below are then left as they were.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			onExitBegin = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			onExitEnd = onExitBegin;
			onExitSize = 32ul;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			// This uses the same 256-byte, 32-slot layout as the per-process list. Unlike
			// _initatexit_m, it returns 1 even when the lock could not be initialised.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32ul;
		}
		return 1;
	}

	/// <summary>
	/// Returns the handle of the module that defines b.ThisModule. ResolveMethodPointer resolves
	/// tokens against it.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		// The token is carried in the pointer's bits and resolved against this module, so it is
		// only valid for methods defined here.
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(long)(void*)methodToken);
		// The cast to int keeps only the low 32 bits of the pointer value, which is where the
		// token is held.
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
