/*
 * Thin static helpers on Module1 that work on native blocks by address. They copy-construct into
 * storage the caller already holds, free blocks through delete, and read, compare or zero the
 * 8-byte pointer at the start of a block. Most helpers reinterpret their argument as another
 * layout, forward to a routine of matching name, and return the same pointer so calls can be
 * chained. Lookups into contiguous arrays use fixed strides of 456 and 480 bytes. The settings
 * queries call LoadUncPathSettings before reading DcsValue or UncPathResolutionMode, and the
 * exception helpers set a status message through SetZebiStatusMessage.
 */
using System.Runtime.InteropServices;
using NativeLayouts;
using DraleLin;

internal unsafe partial class Module1 {
    /// <summary>
    /// Views s as a SnapshotBufferWf for ReleaseWf and returns the same address, so the caller
    /// keeps its NativeBlock8_08 view after the release.
    /// </summary>
    internal static NativeBlock8_08* ReleaseVvAndReturn(NativeBlock8_08* s) {
        ReleaseWf((SnapshotBufferWf*)s);
        return s;
    }

    /// <summary>
    /// Copy-constructs one element into storage the caller supplies. A null destination skips the
    /// copy and counts as success. If CopyConstructWb throws, constructed is still false, so the
    /// finally block passes the destination to the two-argument delete before the exception reaches
    /// the caller. On a normal exit nothing is freed.
    /// </summary>
    internal static void ConstructWbAt(AllocatorWi* _Alval, ElementWb* _Pdest, ElementWb* _Src) {
        ElementWb* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyConstructWb(_Pdest, _Src);
            }
            // This is set only after the copy returns, and it is the only thing the finally block
            // checks to tell a throw from a normal exit.
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Uses the same guarded pattern as ConstructWbAt, with CopyDismountTask filling _Pdest.
    /// </summary>
    internal static void ConstructDismountTaskAt(AllocatorWc* _Alval, CDismountSnapshotTask* _Pdest, CDismountSnapshotTask* _Src) {
        CDismountSnapshotTask* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyDismountTask(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Views the buffer as a NativeBlock32_19 so that DestroyWm can tear it down.
    /// </summary>
    internal static void DestroyWl(BufferWl* s) {
        DestroyWm((NativeBlock32_19*)s);
    }

    internal static void DestroyTa(NativeBlock18* s) {
        DestroyTaStorage(s);
    }

    /// <summary>
    /// Reads the array base pointer from the first 8 bytes of s and steps _Pos elements of 456
    /// bytes each; for _Pos 2 the result is base + 912. Nothing here checks _Pos against a count,
    /// so the caller must keep it below the number of stored results.
    /// </summary>
    internal static CSnapshotResult* GetSnapshotResultAt(NativeBlock18* s, ulong _Pos) {
        return (CSnapshotResult*)(*(byte**)s + _Pos * 456UL);
    }

    /// <summary>
    /// Releases the node block with the one-argument delete.
    /// </summary>
    internal static void DeallocateWrNode(ContainerWq* s, NodeListWr._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Returns the node's own address, retyped as a pointer to a node pointer, which gives access
    /// to the link held in the node's first 8 bytes.
    /// </summary>
    internal static NodeListWr._Node** NodeAddressOfWr(NodeListWr._Node* _Pnode) {
        return (NodeListWr._Node**)_Pnode;
    }

    /// <summary>
    /// Two blocks compare equal when the 64-bit values in their first 8 bytes match, that is, when
    /// they hold the same stored pointer. The bool is marshaled as a single byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool PointersEqual(NativeBlock8_21* s, NativeBlock8_21* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    /// <summary>
    /// Runs NormalizeWt on the same bytes viewed as an IteratorWt and returns s, so the call can be
    /// chained.
    /// </summary>
    internal static NativeBlock8_21* NormalizeWk(NativeBlock8_21* s) {
        NormalizeWt((IteratorWt*)s);
        return s;
    }

    /// <summary>
    /// Reads the node pointer stored in the iterator's first 8 bytes; the node itself is not
    /// touched.
    /// </summary>
    internal static NodeListWr._Node* GetWrHead(IteratorWt* s) {
        return *(NodeListWr._Node**)s;
    }

    /// <summary>
    /// Destroys the element through DestroyWu, the same call DestroyWs makes.
    /// </summary>
    internal static void FreeWn(AllocatorWn* _Alval, ElementWs* _Pdest) {
        DestroyWu((ElementWu*)_Pdest);
    }

    internal static void DestroyWs(ElementWs* s) {
        DestroyWu((ElementWu*)s);
    }

    /// <summary>
    /// Copies the 8-byte value at the start of s into target and returns target.
    /// </summary>
    internal static TargetWv* CopyLongValue(NativeBlock16* s, TargetWv* target) {
        *(long*)target = *(long*)s;
        return target;
    }

    /// <summary>
    /// A default _Nonscalar_ptr_iterator_tag holds no data; it only makes overload resolution pick
    /// the four-argument copy routine. The result is whatever that overload returns.
    /// </summary>
    internal static CQuiesceResult* CopyQuiesceResults(CQuiesceResult* _First, CQuiesceResult* _Last, CQuiesceResult* _Dest) {
        _Nonscalar_ptr_iterator_tag tag = default(_Nonscalar_ptr_iterator_tag);
        return CopyQuiesceResults(_First, _Last, _Dest, tag);
    }

    /// <summary>
    /// Guarded copy construction as in ConstructWbAt, copying one CQuiesceResult with
    /// CopyConstructQuiesceResult.
    /// </summary>
    internal static void ConstructQuiesceResultAt(AllocatorTt* _Alval, CQuiesceResult* _Pdest, CQuiesceResult* _Src) {
        CQuiesceResult* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyConstructQuiesceResult(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    internal static void DestroyWx(NativeBlock12* s) {
        DestroyWxStorage(s);
    }

    /// <summary>
    /// Frees the block with the one-argument delete.
    /// </summary>
    internal static void DeallocateHypervVm(AllocatorWz* s, CHypervVm* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Reinterprets the value's address as a StringCa; no data is converted or copied.
    /// </summary>
    internal static StringCa* CastRjToCa(ValueRj* _Val) {
        return (StringCa*)_Val;
    }

    /// <summary>
    /// Runs NormalizeRk on the same bytes seen as a BufferRk and returns s unchanged.
    /// </summary>
    internal static NativeBlock8_19* NormalizeQf(NativeBlock8_19* s) {
        NormalizeRk((BufferRk*)s);
        return s;
    }

    /// <summary>
    /// Forwards the allocator and both pointers to ConstructRj.
    /// </summary>
    internal static void ConstructRjFromRa(AllocatorRa* _Alval, ValueRj* _Pdest, ValueRj* _Src) {
        ConstructRj(_Alval, _Pdest, _Src);
    }

    /// <summary>
    /// Guarded copy construction of a CHypervVm through CopyHypervVm. If that copy throws, the
    /// destination goes to delete before the exception leaves.
    /// </summary>
    internal static void ConstructHypervVmAt(AllocatorWz* _Alval, CHypervVm* _Pdest, CHypervVm* _Src) {
        CHypervVm* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyHypervVm(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// LoadUncPathSettings runs on every call before DcsValue is read, so the value returned
    /// reflects the loaded settings rather than whatever the field held beforehand.
    /// </summary>
    internal static uint GetDcsValue() {
        LoadUncPathSettings();
        return DcsValue;
    }

    /// <summary>
    /// True only when the loaded UNC path resolution mode is Fails; like GetDcsValue, it loads the
    /// settings first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsResolutionTwo() {
        LoadUncPathSettings();
        return UncPathResolutionMode == EUncPathResolution.Fails;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsResolutionOne() {
        LoadUncPathSettings();
        return UncPathResolutionMode == EUncPathResolution.SafeUnlessInShareList;
    }

    /// <summary>
    /// Views the buffer as a NativeBlock32_11 so that DestroyQo can tear it down.
    /// </summary>
    internal static void DestroyQi(BufferQi* s) {
        DestroyQo((NativeBlock32_11*)s);
    }

    internal static void DestroyQh(BufferQh* s) {
        DestroyQm((NativeBlock32_25*)s);
    }

    /// <summary>
    /// Calls the four-argument FormatIntoXh with its flag set to false, ignores that call's return
    /// value, and returns target.
    /// </summary>
    internal static TargetXh* FormatIntoXh(NativeBlock32_33* s, TargetXh* target, StringCa* _Val) {
        FormatIntoXh(s, target, _Val, false);
        return target;
    }

    /// <summary>
    /// Views the buffer as a BufferXi for DestroyXi.
    /// </summary>
    internal static void DestroyQs(BufferQs* s) {
        DestroyXi((BufferXi*)s);
    }

    /// <summary>
    /// Reads the node pointer kept in the iterator's first 8 bytes.
    /// </summary>
    internal static NodeListQw._Node* GetQwHead(IteratorRi* s) {
        return *(NodeListQw._Node**)s;
    }

    internal static NodeListQx._Node* GetQxHead(IteratorRh* s) {
        return *(NodeListQx._Node**)s;
    }

    /// <summary>
    /// Frees the node with the one-argument delete, like the other node deallocators here.
    /// </summary>
    internal static void DeallocateQwNode(AllocatorXm* s, NodeListQw._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static void DeallocateQxNode(AllocatorXn* s, NodeListQx._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Returns the node address typed as the address of its leading node-pointer field.
    /// </summary>
    internal static NodeListXo._Node** NodeAddressOfXo(NodeListXo._Node* _Pnode) {
        return (NodeListXo._Node**)_Pnode;
    }

    internal static void DeallocateXoNode(AllocatorXp* s, NodeListXo._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Passes the destination to DestroyXi, the same routine DestroyQs calls.
    /// </summary>
    internal static void ConstructXjFromQs(AllocatorXj* _Alval, BufferQs* _Pdest) {
        DestroyXi((BufferXi*)_Pdest);
    }

    /// <summary>
    /// Reinterprets the buffer's address as a StringCa with no conversion.
    /// </summary>
    internal static StringCa* CastQsToCa(BufferQs* _Val) {
        return (StringCa*)_Val;
    }

    internal static StringCa* CastQqToCa(ElementQq* _Val) {
        return (StringCa*)_Val;
    }

    /// <summary>
    /// Runs NormalizeRi on the same bytes and returns s for chaining.
    /// </summary>
    internal static NativeBlock8_27* NormalizeQt(NativeBlock8_27* s) {
        NormalizeRi((IteratorRi*)s);
        return s;
    }

    internal static NativeBlock8_13* NormalizeQr(NativeBlock8_13* s) {
        NormalizeRh((IteratorRh*)s);
        return s;
    }

    /// <summary>
    /// Guarded copy construction of an ElementQq through CopyQq. A null destination is skipped, and
    /// a throwing copy sends the destination to delete.
    /// </summary>
    internal static void ConstructXkFromQq(AllocatorXk* _Alval, ElementQq* _Pdest, ElementQq* _Src) {
        ElementQq* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyQq(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Same guarded pattern as ConstructXkFromQq, but MoveQq fills the destination instead of
    /// CopyQq.
    /// </summary>
    internal static void ConstructQqFromLmq(AllocatorXk* _Alval, ElementQq* _Pdest, ElementQq* _Src) {
        ElementQq* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                MoveQq(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Returns the integer that ReadVssMetadataCode reads from the metadata object.
    /// </summary>
    internal static int GetVssMetadataCode(CStorageWalkerVssMetadata* s) {
        return ReadVssMetadataCode(s);
    }

    /// <summary>
    /// Writes a UTF-16 string value with RegSetValueExW, using the key handle held in the first 8
    /// bytes of the CRegKey. A null value returns 13 without calling the registry. The byte count
    /// includes the terminator: for "abc", lstrlenW gives 3, so (3 + 1) * 2 = 8 bytes. The reserved
    /// argument is 0, dwType is passed through unchanged, and the API's status is returned as is.
    /// </summary>
    internal static int SetRegistryString(ATL.CRegKey* s, ushort* pszValueName, ushort* pszValue, uint dwType) {
        if (pszValue == null) {
            return 13;
        }
        return RegSetValueExW(*(long*)s, pszValueName, 0u, dwType, (byte*)pszValue, (uint)((lstrlenW(pszValue) + 1) * 2L));
    }

    internal static NodeListYb._Node** NodeAddressOfYb(NodeListYb._Node* _Pnode) {
        return (NodeListYb._Node**)_Pnode;
    }

    /// <summary>
    /// Hands the block to DestroyYfStorage.
    /// </summary>
    internal static void DestroyYf(NativeBlock23* s) {
        DestroyYfStorage(s);
    }

    /// <summary>
    /// True when the two iterators hold different pointer values in their first 8 bytes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualYe(IteratorYe* s, IteratorYe* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    /// <summary>
    /// Frees the flush-state block with the one-argument delete.
    /// </summary>
    internal static void DeallocateVolumeFlushState(AllocatorYi* s, CVolumeFlushState* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static void DeallocateYj(AllocatorYj* s, void** _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Guarded copy construction of a CVolumeFlushState through CopyVolumeFlushState.
    /// </summary>
    internal static void ConstructVolumeFlushState(AllocatorYi* _Alval, CVolumeFlushState* _Pdest, CVolumeFlushState* _Src) {
        CVolumeFlushState* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyVolumeFlushState(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Frees the COM task memory whose address sits in the holder's first 8 bytes, then zeroes that
    /// slot so a later call cannot pass the same address to CoTaskMemFree again.
    /// </summary>
    internal static void FreeTaskMemory(ATL.ComMemoryHolderYp* s) {
        CoTaskMemFree(*(long*)s);
        *(long*)s = 0L;
    }

    /// <summary>
    /// Copies the leading 8 bytes of s into target and returns target.
    /// </summary>
    internal static TargetYv* CopyYr(NativeBlock17* s, TargetYv* target) {
        *(long*)target = *(long*)s;
        return target;
    }

    /// <summary>
    /// Zeroes the first 8 bytes, so a later GetSnapshotResultPointer on this target returns null.
    /// </summary>
    internal static TargetYv* ClearYv(TargetYv* s) {
        *(long*)s = 0L;
        return s;
    }

    /// <summary>
    /// Reads the first 8 bytes of s as the address of a CSnapshotResult pointer slot.
    /// </summary>
    internal static CSnapshotResult** GetSnapshotResultPointer(TargetYv* s) {
        return *(CSnapshotResult***)s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualYw(IteratorYw* s, IteratorYw* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    /// <summary>
    /// Frees the array of result pointers with delete; the results they point to are not touched
    /// here.
    /// </summary>
    internal static void DeallocateSnapshotResultPointer(AllocatorYx* s, CSnapshotResult** _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Same body as ConstructQuiesceResultAt: a guarded CopyConstructQuiesceResult into _Pdest.
    /// </summary>
    internal static void ConstructQuiesceResultCopy(AllocatorTt* _Alval, CQuiesceResult* _Pdest, CQuiesceResult* _Src) {
        CQuiesceResult* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyConstructQuiesceResult(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Views the container as a NativeBlock32_03 so that DestroyZb can tear it down.
    /// </summary>
    internal static void DestroyZa(ContainerZa* s) {
        DestroyZb((NativeBlock32_03*)s);
    }

    internal static void DeallocateZh(AllocatorZh* s, NodeListZi._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NodeListZi._Node** NodeAddressOfZi(NodeListZi._Node* _Pnode) {
        return (NodeListZi._Node**)_Pnode;
    }

    /// <summary>
    /// True when both blocks hold the same value in their first 8 bytes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualYy(NativeBlock8_05* s, NativeBlock8_05* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    /// <summary>
    /// Runs NormalizeZk on the iterator view and returns s.
    /// </summary>
    internal static NativeBlock8_05* NormalizeYy(NativeBlock8_05* s) {
        NormalizeZk((IteratorZk*)s);
        return s;
    }

    internal static NodeListZi._Node* GetZiHead(IteratorZk* s) {
        return *(NodeListZi._Node**)s;
    }

    /// <summary>
    /// Resets the block through ResetZqStorage.
    /// </summary>
    internal static void ResetZq(NativeBlock10* s) {
        ResetZqStorage(s);
    }

    internal static void DeallocateFindStorageResult(AllocatorZs* s, CFindStorageResult* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// True when the leading 8-byte values differ; it is the exact negation of EqualKc.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualKc(NativeBlock8_25* s, NativeBlock8_25* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    /// <summary>
    /// Reads the pointer p in the buffer's first 8 bytes and returns p + 24 typed as an ElementFb.
    /// Only address arithmetic happens; nothing at that address is read.
    /// </summary>
    internal static ElementFb* GetLcPlus24(BufferLc* s) {
        return (ElementFb*)(*(byte**)s + 24);
    }

    /// <summary>
    /// Runs NormalizeLc on the BufferLc view and returns s.
    /// </summary>
    internal static NativeBlock8_25* NormalizeKc(NativeBlock8_25* s) {
        NormalizeLc((BufferLc*)s);
        return s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualKc(NativeBlock8_25* s, NativeBlock8_25* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListKz._Node** NodeAddressOfKz(NodeListKz._Node* _Pnode) {
        return (NodeListKz._Node**)_Pnode;
    }

    /// <summary>
    /// Hands the block to ReleaseZuStorage.
    /// </summary>
    internal static void ReleaseZu(NativeBlock21* s) {
        ReleaseZuStorage(s);
    }

    internal static void DeallocateSystemProperty(AllocatorZv* s, CSystemProperty* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Guarded copy of a CSystemProperty through CopySystemProperty.
    /// </summary>
    internal static void ConstructSystemPropertyCopy(AllocatorZv* _Alval, CSystemProperty* _Pdest, CSystemProperty* _Src) {
        CSystemProperty* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopySystemProperty(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Same body as ConstructSystemPropertyCopy: a null destination is skipped, and a throwing copy
    /// sends the destination to delete.
    /// </summary>
    internal static void ConstructSystemProperty(AllocatorZv* _Alval, CSystemProperty* _Pdest, CSystemProperty* _Src) {
        CSystemProperty* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopySystemProperty(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Forwards to ConstructCaFromChars, which builds the string from the character pointer at
    /// _Src.
    /// </summary>
    internal static void ConstructCaFromUshort(BufferCr* _Alval, StringCa* _Pdest, ushort** _Src) {
        ConstructCaFromChars(_Alval, _Pdest, _Src);
    }

    internal static void DestroyZy(ContainerZy* s) {
        DestroyZz((NativeBlock32_28*)s);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualZx(NativeBlock8_30* s, NativeBlock8_30* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    /// <summary>
    /// Zeroes the first 8 bytes, so GetVolumeAttributes on this buffer afterwards returns null.
    /// </summary>
    internal static BufferRc* ClearRc(BufferRc* s) {
        *(long*)s = 0L;
        return s;
    }

    /// <summary>
    /// Reads the CVolumeAttributes pointer stored at the start of the buffer.
    /// </summary>
    internal static CVolumeAttributes* GetVolumeAttributes(BufferRc* s) {
        return *(CVolumeAttributes**)s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualZx(NativeBlock8_30* s, NativeBlock8_30* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListAad._Node* GetAadHead(IteratorAaf* s) {
        return *(NodeListAad._Node**)s;
    }

    internal static NodeListAad._Node** NodeAddressOfAad(NodeListAad._Node* _Pnode) {
        return (NodeListAad._Node**)_Pnode;
    }

    internal static void DeallocateAag(AllocatorAag* s, NodeListAad._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Runs NormalizeAaf on the iterator view and returns s.
    /// </summary>
    internal static NativeBlock8_30* NormalizeZx(NativeBlock8_30* s) {
        NormalizeAaf((IteratorAaf*)s);
        return s;
    }

    internal static StringCa* CastAabToCa(ElementAab* _Val) {
        return (StringCa*)_Val;
    }

    /// <summary>
    /// Like NormalizeZx, but goes through NormalizeAafAlt.
    /// </summary>
    internal static NativeBlock8_30* NormalizeZxAlt(NativeBlock8_30* s) {
        NormalizeAafAlt((IteratorAaf*)s);
        return s;
    }

    /// <summary>
    /// Guarded copy construction of an ElementAab through CopyAab.
    /// </summary>
    internal static void ConstructAabCopy(AllocatorAac* _Alval, ElementAab* _Pdest, ElementAab* _Src) {
        ElementAab* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyAab(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualVv(NativeBlock8_08* s, NativeBlock8_08* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    internal static void DestroyAaj(NativeBlock08* s) {
        DestroyAajStorage(s);
    }

    internal static void DeallocateDismountResult(AllocatorAak* s, CDismountSnapshotResult* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Guarded copy of a CDismountSnapshotResult through CopyDismountResult.
    /// </summary>
    internal static void ConstructDismountResult(AllocatorAak* _Alval, CDismountSnapshotResult* _Pdest, CDismountSnapshotResult* _Src) {
        CDismountSnapshotResult* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyDismountResult(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    internal static void DestroyVx(ContainerVx* s) {
        DestroyVz((NativeBlock32_06*)s);
    }

    /// <summary>
    /// Indexes a contiguous array of 480-byte results from the base pointer in the first 8 bytes of
    /// s; _Pos 3 gives base + 1440, and the caller must keep _Pos below the stored count.
    /// </summary>
    internal static CDismountSnapshotResult* GetDismountResultAt(NativeBlock08* s, ulong _Pos) {
        return (CDismountSnapshotResult*)(*(byte**)s + _Pos * 480UL);
    }

    /// <summary>
    /// Zeroes the leading 8-byte slot and returns the same block.
    /// </summary>
    internal static NativeBlock8_44* ClearWa(NativeBlock8_44* s) {
        *(long*)s = 0L;
        return s;
    }

    internal static void DeallocateDisconnectResultPointer(AllocatorAao* s, CDisconnectSnapshotResult** _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static void DeallocateDisconnectTaskPointer(AllocatorAap* s, CDisconnectSnapshotTask** _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static void DestroyOw(ContainerOw* s) {
        DestroyPa((NativeBlock32_27*)s);
    }

    /// <summary>
    /// Runs CreateSnapshotCore with its last flag fixed to true and returns its status unchanged.
    /// </summary>
    internal static int CreateSnapshotChecked(CSnapshotState* s, CCreateSnapshotResponse* pSnapshotResponse, CCreateSnapshotRequest* snapshotRequest) {
        return CreateSnapshotCore(s, pSnapshotResponse, snapshotRequest, true);
    }

    internal static void DestroyAav(ContainerAav* s) {
        DestroyAax((NativeBlock32_14*)s);
    }

    internal static void DestroyAaw(ContainerAaw* s) {
        DestroyAbb((NativeBlock32_13*)s);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualOv(NativeBlock8_29* s, NativeBlock8_29* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    internal static void DestroyAba(NativeBlock28* s) {
        DestroyAbaStorage(s);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualAau(NativeBlock8_15* s, NativeBlock8_15* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    internal static void DestroyPn(ElementPn* s) {
        DestroyPq((BufferPq*)s);
    }

    /// <summary>
    /// Runs NormalizePp on the BufferPp view and returns s.
    /// </summary>
    internal static NativeBlock8_29* NormalizeOv(NativeBlock8_29* s) {
        NormalizePp((BufferPp*)s);
        return s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualOv(NativeBlock8_29* s, NativeBlock8_29* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    /// <summary>
    /// Reads the node pointer at the start of the buffer.
    /// </summary>
    internal static NodeListPl._Node* GetPlHead(BufferPp* s) {
        return *(NodeListPl._Node**)s;
    }

    internal static void DeallocateLunAttributesPointer(AllocatorPs* s, CLunAttributes** _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NativeBlock8_16* NormalizeAat(NativeBlock8_16* s) {
        NormalizeAay((BufferAay*)s);
        return s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualAat(NativeBlock8_16* s, NativeBlock8_16* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListAbk._Node* GetAbkHead(BufferAay* s) {
        return *(NodeListAbk._Node**)s;
    }

    internal static NativeBlock8_15* NormalizeAau(NativeBlock8_15* s) {
        NormalizeAbd((BufferAbd*)s);
        return s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualAau(NativeBlock8_15* s, NativeBlock8_15* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListAbn._Node* GetAbnHead(BufferAbd* s) {
        return *(NodeListAbn._Node**)s;
    }

    internal static NodeListPl._Node** NodeAddressOfPl(NodeListPl._Node* _Pnode) {
        return (NodeListPl._Node**)_Pnode;
    }

    internal static void DeallocatePl(AllocatorPk* s, NodeListPl._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NodeListAbk._Node** NodeAddressOfAbk(NodeListAbk._Node* _Pnode) {
        return (NodeListAbk._Node**)_Pnode;
    }

    internal static void DeallocateAbk(AllocatorAbq* s, NodeListAbk._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NodeListAbn._Node** NodeAddressOfAbn(NodeListAbn._Node* _Pnode) {
        return (NodeListAbn._Node**)_Pnode;
    }

    internal static void DeallocateAbn(AllocatorAbr* s, NodeListAbn._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static StringCa* CastPnToCa(ElementPn* _Val) {
        return (StringCa*)_Val;
    }

    internal static StringCa* CastAazToCa(ElementAaz* _Val) {
        return (StringCa*)_Val;
    }

    internal static StringCa* CastAbeToCa(ElementAbe* _Val) {
        return (StringCa*)_Val;
    }

    /// <summary>
    /// Passes the destination to DestroyPq, the same call DestroyPn makes.
    /// </summary>
    internal static void ConstructPnFromPe(AllocatorPe* _Alval, ElementPn* _Pdest) {
        DestroyPq((BufferPq*)_Pdest);
    }

    /// <summary>
    /// Variant of NormalizeOv that goes through NormalizePpCopy.
    /// </summary>
    internal static NativeBlock8_29* NormalizeOvCopy(NativeBlock8_29* s) {
        NormalizePpCopy((BufferPp*)s);
        return s;
    }

    internal static NativeBlock8_16* NormalizeAatCopy(NativeBlock8_16* s) {
        NormalizeAayCopy((BufferAay*)s);
        return s;
    }

    internal static NativeBlock8_15* NormalizeAauCopy(NativeBlock8_15* s) {
        NormalizeAbdCopy((BufferAbd*)s);
        return s;
    }

    /// <summary>
    /// The same guarded pattern for a pointer slot: only the CSnapshotResult pointer value is
    /// copied, so both slots then refer to one result object.
    /// </summary>
    internal static void ConstructSnapshotResultPointer(AllocatorYx* _Alval, CSnapshotResult** _Pdest, CSnapshotResult** _Src) {
        CSnapshotResult** location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                *_Pdest = *_Src;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Sets the message through the CZebiException view of the object, with hr 0 and status
    /// ZebiSuccess.
    /// </summary>
    internal static void ThrowTdpaException(CTdpaException* s, StringCa* messageIn) {
        SetZebiStatusMessage((CZebiException*)s, messageIn, 0, ZebiCmdStatus.ZebiSuccess);
    }

    /// <summary>
    /// Same as ThrowTdpaException, but records the caller's hr together with status ZebiFail.
    /// </summary>
    internal static void ThrowTdpaExceptionWithHr(CTdpaException* s, StringCa* messageIn, int hrIn) {
        SetZebiStatusMessage((CZebiException*)s, messageIn, hrIn, ZebiCmdStatus.ZebiFail);
    }

    /// <summary>
    /// Lets the caller choose both the hr and the status code that SetZebiStatusMessage records.
    /// </summary>
    internal static void ThrowTdpaExceptionWithCode(CTdpaException* s, StringCa* messageIn, int hrIn, ZebiCmdStatus baseCode) {
        SetZebiStatusMessage((CZebiException*)s, messageIn, hrIn, baseCode);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualAbz(NativeBlock8_23* s, NativeBlock8_23* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListAce._Node* GetAcgHead(IteratorAcg* s) {
        return *(NodeListAce._Node**)s;
    }

    internal static NodeListAce._Node** NodeAddressOfAce(NodeListAce._Node* _Pnode) {
        return (NodeListAce._Node**)_Pnode;
    }

    internal static void DeallocateAch(AllocatorAch* s, NodeListAce._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static StringCa* CastAccToCa(ElementAcc* _Val) {
        return (StringCa*)_Val;
    }

    /// <summary>
    /// Runs NormalizeAcg on the iterator view and returns s; NormalizeAbzAlt does the same through
    /// NormalizeAcgAlt.
    /// </summary>
    internal static NativeBlock8_23* NormalizeAbz(NativeBlock8_23* s) {
        NormalizeAcg((IteratorAcg*)s);
        return s;
    }

    internal static NativeBlock8_23* NormalizeAbzAlt(NativeBlock8_23* s) {
        NormalizeAcgAlt((IteratorAcg*)s);
        return s;
    }

    /// <summary>
    /// Forwards the allocator and both pointers to ConstructAcc.
    /// </summary>
    internal static void ConstructAccCopy(AllocatorAci* _Alval, ElementAcc* _Pdest, ElementAcc* _Src) {
        ConstructAcc(_Alval, _Pdest, _Src);
    }

    internal static void DestroyAcr(ContainerAcr* s) {
        DestroyAcu((NativeBlock32_02*)s);
    }

    internal static void DestroyAcq(ContainerAcq* s) {
        DestroyAcs((BufferAcs*)s);
    }

    internal static int CreateSnapshotMerge(CCreateSnapshotResponse* s, CCreateSnapshotRequest* pSnapshotRequest, [MarshalAs(UnmanagedType.U1)] bool merge) {
        return 0;
    }

    internal static void ReportCreateSnapshotFailure(CCreateSnapshotResponse* s, int hr, CCreateSnapshotRequest* pSnapshotRequest) {
    }

    internal static void DestroyMr(NativeBlock05* s) {
        DestroyMrStorage(s);
    }

    /// <summary>
    /// Reads the CSnapshotResult pointer held in the source's first 8 bytes.
    /// </summary>
    internal static CSnapshotResult* GetSnapshotResultFromTb(SourceTb* s) {
        return *(CSnapshotResult**)s;
    }

    internal static BufferSg* ClearSg(BufferSg* s) {
        *(long*)s = 0L;
        return s;
    }

    internal static NativeBlock8_02* ClearAcn(NativeBlock8_02* s) {
        *(long*)s = 0L;
        return s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualAcn(NativeBlock8_02* s, NativeBlock8_02* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NotEqualAcn(NativeBlock8_02* s, NativeBlock8_02* _Right) {
        return *(long*)s != *(long*)_Right;
    }

    /// <summary>
    /// Uses the same +24 offset as GetLcPlus24: the result is the stored pointer plus 24 bytes,
    /// typed as a StorageIdAcw.
    /// </summary>
    internal static StorageIdAcw* GetAcwPlus24(IteratorAcv* s) {
        return (StorageIdAcw*)(*(byte**)s + 24);
    }

    /// <summary>
    /// Destroys the StorageIdAcw through DestroyStorageId on its CStorageId view;
    /// DestroyStorageIdAcy, DestroyAcz and DestroyAdc all reach that same routine.
    /// </summary>
    internal static void DestroyStorageIdAcw(StorageIdAcw* s) {
        DestroyStorageId((CStorageId*)s);
    }

    internal static void DestroyStorageIdAcy(StorageIdAcy* s) {
        DestroyStorageId((CStorageId*)s);
    }

    /// <summary>
    /// Runs NormalizeAcv on the iterator view and returns s.
    /// </summary>
    internal static NativeBlock8_02* NormalizeAcn(NativeBlock8_02* s) {
        NormalizeAcv((IteratorAcv*)s);
        return s;
    }

    internal static NodeListAda._Node* GetAdaHead(IteratorAcv* s) {
        return *(NodeListAda._Node**)s;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EqualAco(NativeBlock8_04* s, NativeBlock8_04* _Right) {
        return *(long*)s == *(long*)_Right;
    }

    internal static NodeListAdg._Node* GetAdgHead(BufferAdh* s) {
        return *(NodeListAdg._Node**)s;
    }

    /// <summary>
    /// Frees the dataset id block with the one-argument delete.
    /// </summary>
    internal static void DeallocateDatasetId(AllocatorAcx* s, CDatasetId* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NodeListAda._Node** NodeAddressOfAda(NodeListAda._Node* _Pnode) {
        return (NodeListAda._Node**)_Pnode;
    }

    internal static void DeallocateAdi(AllocatorAdi* s, NodeListAda._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static void DeallocateAdj(AllocatorAdj* s, NodeListAdg._Node* _Ptr, ulong count) {
        delete((void*)_Ptr);
    }

    internal static NodeListAdg._Node** NodeAddressOfAdg(NodeListAdg._Node* _Pnode) {
        return (NodeListAdg._Node**)_Pnode;
    }

    internal static NativeBlock8_04* NormalizeAco(NativeBlock8_04* s) {
        NormalizeAdh((BufferAdh*)s);
        return s;
    }

    internal static StringCa* CastWsToCa(ElementWs* _Val) {
        return (StringCa*)_Val;
    }

    internal static void DestroyAcz(AllocatorAcz* _Alval, StorageIdAcw* _Pdest) {
        DestroyStorageId((CStorageId*)_Pdest);
    }

    internal static void DestroyAdc(AllocatorAdc* _Alval, StorageIdAcy* _Pdest) {
        DestroyStorageId((CStorageId*)_Pdest);
    }

    /// <summary>
    /// Variant of NormalizeAcn that goes through NormalizeAcvVia.
    /// </summary>
    internal static NativeBlock8_02* NormalizeAcnVia(NativeBlock8_02* s) {
        NormalizeAcvVia((IteratorAcv*)s);
        return s;
    }

    internal static NativeBlock8_21* NormalizeWkVia(NativeBlock8_21* s) {
        NormalizeWtVia((IteratorWt*)s);
        return s;
    }

    internal static NativeBlock8_04* NormalizeAcoVia(NativeBlock8_04* s) {
        NormalizeAdhVia((BufferAdh*)s);
        return s;
    }

    /// <summary>
    /// Guarded copy construction of an ElementWs through CopyWs.
    /// </summary>
    internal static void ConstructWsCopy(AllocatorWn* _Alval, ElementWs* _Pdest, ElementWs* _Src) {
        ElementWs* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyWs(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// Guarded copy of a CDatasetId through CopyDatasetId. A null destination is skipped, and a
    /// throwing copy sends the destination to delete.
    /// </summary>
    internal static void ConstructDatasetIdCopy(AllocatorAcx* _Alval, CDatasetId* _Pdest, CDatasetId* _Src) {
        CDatasetId* location = _Pdest;
        bool constructed = false;
        try {
            if (_Pdest != null) {
                CopyDatasetId(_Pdest, _Src);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)location, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// True only when every bit of toFind is set in mask. With mask 0b0110, toFind 0b0010 gives
    /// true and toFind 0b0011 gives false; a toFind of 0 always gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasWriterFlag(EnumWriterValidation mask, EnumWriterValidation toFind) {
        return (mask & toFind) == toFind;
    }

    /// <summary>
    /// Delegates to the overload that takes only the state and the writer id.
    /// </summary>
    internal static void ForwardCreateSnapshotWriter(CSnapshotState* s, ushort* writerId, CCreateSnapshotRequest* snapshotRequest) {
        ForwardCreateSnapshotWriter(s, writerId);
    }
}
