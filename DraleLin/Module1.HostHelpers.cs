/*
 * Small helpers over raw native layouts. Most methods cast a pointer to a fixed layout and then do
 * one of these: read or write its first 4- or 8-byte field, pass it to a storage routine, release
 * a block with delete, or copy-construct an element into storage the caller supplies. The equality
 * and ordering helpers compare only that first field, so two iterator or handle wrappers are equal
 * exactly when they hold the same pointer value. The handle and memory holders keep one
 * pointer-sized value in their first field. Their release methods close or free that value unless
 * it is the empty marker, then write the marker back, so a second release does nothing more. The
 * Copy* methods share one shape: a null destination returns at once, and otherwise a flag records
 * whether the construct call finished, for the finally block to check.
 */
using NativeLayouts;

internal partial class Module1
{
    /// <summary>
    /// Casts the owner to the NativeBlock32_04 layout that the storage destructor takes; nothing is
    /// read here.
    /// </summary>
    internal static unsafe void DestroyBuffer(BufferOwner* self)
    {
        DestroyBufferStorage((NativeBlock32_04*)self);
    }

    /// <summary>
    /// The queue block already has the type the storage routine expects, so it is passed on
    /// unchanged.
    /// </summary>
    internal static unsafe void DestroyQueue(NativeBlock02* self)
    {
        DestroyQueueStorage(self);
    }

    /// <summary>
    /// A strict less-than on the first 4 bytes, read as a signed int; self is not read. With values
    /// 1 and 3, (1,3) gives true, while (3,1) and (3,3) give false.
    /// </summary>
    internal static unsafe bool ComputerNameLess(ComputerNameFormatComparer* self, _COMPUTER_NAME_FORMAT* left, _COMPUTER_NAME_FORMAT* right)
    {
        return *(int*)left < *(int*)right;
    }

    /// <summary>
    /// Only the first 8 bytes are compared, so this is pointer identity, not a comparison of what
    /// the pointers refer to.
    /// </summary>
    internal static unsafe bool HandleEquals(NativeBlock8_06* self, NativeBlock8_06* right)
    {
        return *(long*)self == *(long*)right;
    }

    /// <summary>
    /// The list value keeps its head node pointer in its first field, and this reads it back
    /// without any check.
    /// </summary>
    internal static unsafe NodeList._Node* GetNodeHead(NodeListValue* self)
    {
        return *(NodeList._Node**)self;
    }

    /// <summary>
    /// count is not read; the block is released with one delete on ptr alone, whatever the element
    /// count.
    /// </summary>
    internal static unsafe void FreeNode(NodeListAllocator* self, NodeList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The same single-delete release as FreeNode; the element type and count play no part.
    /// </summary>
    internal static unsafe void FreeBytes(ByteAllocator* self, byte* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeClusterAttr(ClusterAttrAllocator* self, DraleLin.CClusterResourceAttr* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe bool HandleNotEquals(HandleIterator* self, HandleIterator* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe void FreeEntries(BufferCr* self, StringCa* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The address does not change; the node is just retyped as a pointer to its first
    /// pointer-sized field.
    /// </summary>
    internal static unsafe NodeList._Node** NodeAddressOf(NodeList._Node* node)
    {
        return (NodeList._Node**)node;
    }

    /// <summary>
    /// Resets the stored value through the node-list storage routine, then returns the same pointer
    /// so the call can be chained.
    /// </summary>
    internal static unsafe NativeBlock8_06* ResetHandle(NativeBlock8_06* self)
    {
        ResetHandleStorage((NodeListValue*)self);
        return self;
    }

    internal static unsafe _COMPUTER_NAME_FORMAT* CastComputerNameFormat(ComputerNameFormatElement* val)
    {
        return (_COMPUTER_NAME_FORMAT*)val;
    }

    internal static unsafe NativeBlock8_06* ResetIterator(NativeBlock8_06* self)
    {
        ResetIteratorStorage((NodeListValue*)self);
        return self;
    }

    /// <summary>
    /// Passes all three arguments unchanged to ConstructComputerNameFormat.
    /// </summary>
    internal static unsafe void ConstructCopyElement(ComputerNameFormatAllocator* alval, ComputerNameFormatElement* pdest, ComputerNameFormatElement* src)
    {
        ConstructComputerNameFormat(alval, pdest, src);
    }

    /// <summary>
    /// Copy-constructs src into pdest. A null pdest counts as done and returns with no work. If
    /// AssignClusterAttr throws, constructed stays false, and the finally block calls the
    /// two-argument delete with the destination before the exception goes on.
    /// </summary>
    internal static unsafe void CopyClusterAttr(ClusterAttrAllocator* alval, DraleLin.CClusterResourceAttr* pdest, DraleLin.CClusterResourceAttr* src)
    {
        // The destination is saved before any call so that the finally block hands over the
        // address the caller gave.
        DraleLin.CClusterResourceAttr* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                // The flag is set before the early return; otherwise the finally block would run
                // the failure cleanup on a null destination.
                constructed = true;
                return;
            }
            AssignClusterAttr(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// The body is empty, so the cleanup calls in the Copy* methods release no memory; the storage
    /// at place stays with whoever supplied it.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* place)
    {
    }

    internal static unsafe StringCa* CopyRange(StringCa* self, StringCa* right)
    {
        return AssignString(self, right);
    }

    /// <summary>
    /// Passes start 0 and the largest possible count, so this call sets no limit; how the count is
    /// capped is left to AssignString.
    /// </summary>
    internal static unsafe StringCa* CopyAll(StringCa* self, StringCa* right)
    {
        return AssignString(self, right, 0ul, ulong.MaxValue);
    }

    /// <summary>
    /// count is in 16-bit characters, so it is doubled to get bytes; a count of 5 moves 10 bytes.
    /// memmove handles overlapping ranges and returns first1.
    /// </summary>
    internal static unsafe ushort* MoveChars(ushort* first1, ushort* first2, ulong count)
    {
        return (ushort*)memmove((void*)first1, (void*)first2, count * 2ul);
    }

    internal static unsafe void FreeChars(CharAllocator* self, ushort* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The vector's first field holds the address of element 0, and elements are 40 bytes apart, so
    /// pos 3 yields base + 120. pos is not checked against any size.
    /// </summary>
    internal static unsafe StringCa* ElementAt(StringVector* self, ulong pos)
    {
        return (StringCa*)((long)(pos * 40ul) + *(long*)self);
    }

    internal static unsafe void ResetEntries(NativeBlock15* self)
    {
        TidyEntries(self);
    }

    /// <summary>
    /// Compares the stored pointer values only; IteratorEquals below is its exact negation.
    /// </summary>
    internal static unsafe bool IteratorNotEquals(NativeBlock8_22* self, NativeBlock8_22* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe bool ProxyNotEquals(ProxyIterator* self, ProxyIterator* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe bool IteratorEquals(NativeBlock8_22* self, NativeBlock8_22* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe EntryList._Node* GetNodeHeadEo(EntryListValue* self)
    {
        return *(EntryList._Node**)self;
    }

    internal static unsafe void FreePingStates(PingStateAllocator* self, DraleLin.CPingState* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe EntryList._Node** NodeAddressOfEn(EntryList._Node* node)
    {
        return (EntryList._Node**)node;
    }

    internal static unsafe StringCa* CastToEntry(EntryElement* val)
    {
        return (StringCa*)val;
    }

    /// <summary>
    /// Resets through the entry-list storage and returns self for chaining; ClearIteratorAlt
    /// differs only in which storage routine it calls.
    /// </summary>
    internal static unsafe NativeBlock8_22* ClearIterator(NativeBlock8_22* self)
    {
        ClearIteratorStorage((EntryListValue*)self);
        return self;
    }

    internal static unsafe NativeBlock8_22* ClearIteratorAlt(NativeBlock8_22* self)
    {
        ClearIteratorStorageAlt((EntryListValue*)self);
        return self;
    }

    internal static unsafe void FreeNodeBlock(EntryNodeAllocator* self, EntryList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The same guarded construct as CopyClusterAttr, with ConstructEntry doing the copy.
    /// </summary>
    internal static unsafe void CopyEntry(EntryAllocator* alval, EntryElement* pdest, EntryElement* src)
    {
        EntryElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructEntry(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// The same guarded construct, using ConstructPingState.
    /// </summary>
    internal static unsafe void CopyPingState(PingStateAllocator* alval, DraleLin.CPingState* pdest, DraleLin.CPingState* src)
    {
        DraleLin.CPingState* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructPingState(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// Like CopyAll, but through AssignStringChecked, with start 0 and no count limit from this
    /// call.
    /// </summary>
    internal static unsafe StringCa* CopyRangeChecked(StringCa* self, StringCa* right)
    {
        return AssignStringChecked(self, right, 0ul, ulong.MaxValue);
    }

    internal static unsafe bool ValueEquals(NativeBlock8_26* self, NativeBlock8_26* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe ElementList._Node* GetNodeHeadFc(ElementListValue* self)
    {
        return *(ElementList._Node**)self;
    }

    /// <summary>
    /// Resets the element-list value and returns the same pointer; ResetCollectionAlt uses the
    /// other storage routine.
    /// </summary>
    internal static unsafe NativeBlock8_26* ResetCollection(NativeBlock8_26* self)
    {
        ResetCollectionStorage((ElementListValue*)self);
        return self;
    }

    internal static unsafe void ShutdownHandle(ShutdownHolder* self)
    {
        ShutdownStorage((NativeBlock32_24*)self);
    }

    /// <summary>
    /// Casts to the ElementStorage layout and clears it.
    /// </summary>
    internal static unsafe void ClearNodes(ElementFb* self)
    {
        ClearNodeStorage((ElementStorage*)self);
    }

    /// <summary>
    /// alval is not read; only the destination is cleared, exactly as ClearNodes does.
    /// </summary>
    internal static unsafe void ClearNodesAssign(ElementAllocator* alval, ElementFb* pdest)
    {
        ClearNodeStorage((ElementStorage*)pdest);
    }

    internal static unsafe void FreeNodeBlockEv(ElementNodeAllocator* self, ElementList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe ElementList._Node** NodeAddressOfEy(ElementList._Node* node)
    {
        return (ElementList._Node**)node;
    }

    /// <summary>
    /// A fixed answer for this initiator class; the object is not read.
    /// </summary>
    internal static unsafe EInitiatorType GetFcInitiatorType(CFcInitiator* self)
    {
        return EInitiatorType.Fc;
    }

    internal static unsafe void ReleaseFcHolder(FcHolder* self)
    {
        ReleaseFcStorage((NativeBlock32_29*)self);
    }

    internal static unsafe void ReleaseFcHandle(FcHandleHolder* self)
    {
        ReleaseFcHandleStorage((NativeBlock32_30*)self);
    }

    /// <summary>
    /// Accepts every volume; neither argument is read.
    /// </summary>
    internal static unsafe bool CanOwnHypervVolume(DraleLin.CHyperv* self, DraleLin.CClusterSharedVolume* csv)
    {
        return true;
    }

    /// <summary>
    /// Pool counterpart of ResetCollection, returning self for chaining.
    /// </summary>
    internal static unsafe NativeBlock8_07* ResetPool(NativeBlock8_07* self)
    {
        ResetPoolStorage((PoolListValue*)self);
        return self;
    }

    internal static unsafe bool PoolEquals(NativeBlock8_07* self, NativeBlock8_07* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe PoolList._Node* GetNodeHeadGo(PoolListValue* self)
    {
        return *(PoolList._Node**)self;
    }

    internal static unsafe void FreeGxNodes(GxNodeAllocator* self, GxList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeHaNodes(HaNodeAllocator* self, HaList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe PoolList._Node** NodeAddressOfGt(PoolList._Node* node)
    {
        return (PoolList._Node**)node;
    }

    internal static unsafe void FreeGtNodes(PoolNodeAllocator* self, PoolList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe GxList._Node** NodeAddressOfGx(GxList._Node* node)
    {
        return (GxList._Node**)node;
    }

    internal static unsafe HaList._Node** NodeAddressOfHa(HaList._Node* node)
    {
        return (HaList._Node**)node;
    }

    /// <summary>
    /// These Cast* helpers only retype the pointer as a StringCa at the same address.
    /// </summary>
    internal static unsafe StringCa* CastFbToEntry(ElementFb* val)
    {
        return (StringCa*)val;
    }

    internal static unsafe StringCa* CastGpToEntry(PoolElement* val)
    {
        return (StringCa*)val;
    }

    internal static unsafe void ReleaseHc(HcAllocator* alval, HcElement* pdest)
    {
        DestroyHc((HcStorage*)pdest);
    }

    internal static unsafe NativeBlock8_26* ResetCollectionAlt(NativeBlock8_26* self)
    {
        ResetCollectionStorageAlt((ElementListValue*)self);
        return self;
    }

    internal static unsafe NativeBlock8_07* ResetPoolAlt(NativeBlock8_07* self)
    {
        ResetPoolStorageAlt((PoolListValue*)self);
        return self;
    }

    /// <summary>
    /// The same guarded construct, using ConstructPoolElement.
    /// </summary>
    internal static unsafe void CopyGp(PoolElementAllocator* alval, PoolElement* pdest, PoolElement* src)
    {
        PoolElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructPoolElement(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// Frees the BSTR pointer held in the first field with SysFreeString.
    /// </summary>
    internal static unsafe void FreeBstr(ATL.CComBSTR* self)
    {
        SysFreeString(*(ushort**)self);
    }

    internal static unsafe void ReleaseIe(IeHolder* self)
    {
        ReleaseIeStorage((NativeBlock32_32*)self);
    }

    internal static unsafe bool CanOwnTdpaVolume(DraleLin.CHypervTdpa* self, DraleLin.CClusterSharedVolume* csv)
    {
        return true;
    }

    /// <summary>
    /// Writes zero into the first 8 bytes and returns self, leaving the value equal under VEquals
    /// to any other zeroed value.
    /// </summary>
    internal static unsafe NativeBlock8_20* ZeroPointer(NativeBlock8_20* self)
    {
        *(long*)self = 0L;
        return self;
    }

    /// <summary>
    /// Adds 24 bytes to the address held in the first field; a stored 0x1000 gives 0x1018.
    /// </summary>
    internal static unsafe HeaderElement* GetHeaderAt(HeaderListValue* self)
    {
        return (HeaderElement*)(*(long*)self + 24L);
    }

    internal static unsafe void FreeIoNodes(IoNodeAllocator* self, IoList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe bool HyEquals(NativeBlock8_34* self, NativeBlock8_34* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe IoList._Node** NodeAddressOfIo(IoList._Node* node)
    {
        return (IoList._Node**)node;
    }

    /// <summary>
    /// Resets the Io-list value and returns the same pointer; ResetHyAlt uses the other storage
    /// routine.
    /// </summary>
    internal static unsafe NativeBlock8_34* ResetHy(NativeBlock8_34* self)
    {
        ResetHyStorage((IoListValue*)self);
        return self;
    }

    internal static unsafe IoList._Node* GetIoNodeHead(IoListValue* self)
    {
        return *(IoList._Node**)self;
    }

    internal static unsafe StringCa* CastIhToEntry(HeaderElement* val)
    {
        return (StringCa*)val;
    }

    internal static unsafe void ReleaseIa(IaHolder* self)
    {
        ReleaseIaStorage((NativeBlock32_18*)self);
    }

    /// <summary>
    /// VEquals and VNotEquals are exact negations of each other over the first 8 bytes.
    /// </summary>
    internal static unsafe bool VEquals(NativeBlock8_20* self, NativeBlock8_20* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe bool VNotEquals(NativeBlock8_20* self, NativeBlock8_20* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe HeaderList._Node* GetIjNodeHead(HeaderListValue* self)
    {
        return *(HeaderList._Node**)self;
    }

    internal static unsafe void FreeIjNodes(HeaderNodeAllocator* self, HeaderList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe NativeBlock8_20* ResetV(NativeBlock8_20* self)
    {
        ResetVStorage((HeaderListValue*)self);
        return self;
    }

    internal static unsafe HeaderList._Node** NodeAddressOfIj(HeaderList._Node* node)
    {
        return (HeaderList._Node**)node;
    }

    /// <summary>
    /// A fixed answer for this initiator class; the object is not read.
    /// </summary>
    internal static unsafe EInitiatorType GetIScsiInitiatorType(CIScsiInitiator* self)
    {
        return EInitiatorType.IScsi;
    }

    internal static unsafe void ReleaseFj(FjHolder* self)
    {
        ReleaseFjStorage(self);
    }

    internal static unsafe void FreeIScsiAdapterAttr(IScsiAdapterAttrAllocator* self, CIScsiAdapterAttr* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeProtocol(ProtocolAllocator* self, EProtocol* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeProtocolPointers(ProtocolPointerAllocator* self, CProtocol** ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeInitiatorPointers(InitiatorPointerAllocator* self, CInitiator** ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// Passes three false flags and the caller name to ConvertToManagedStringCore, where those
    /// flags take effect.
    /// </summary>
    internal static unsafe string ConvertToManagedString(StringCa* stringToConvert, ushort* callerName)
    {
        return ConvertToManagedStringCore(stringToConvert, false, false, false, callerName);
    }

    /// <summary>
    /// Protocol class and protocol values are constants, independent of the object.
    /// </summary>
    internal static unsafe EProtocolClass GetMsFcProtocolClass(CMsFcProtocol* self)
    {
        return EProtocolClass.Fc;
    }

    internal static unsafe void FreeFcpPortAttr(FcpPortAttrAllocator* self, CFcpPortAttr* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeFcpAdapterAttr(FcpAdapterAttrAllocator* self, CFcpAdapterAttr* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The same guarded construct, using ConstructFcpAdapterAttr.
    /// </summary>
    internal static unsafe void CopyFcpAdapterAttr(FcpAdapterAttrAllocator* alval, CFcpAdapterAttr* pdest, CFcpAdapterAttr* src)
    {
        CFcpAdapterAttr* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructFcpAdapterAttr(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// Zero marks an empty holder here. Only a nonzero handle is closed, and the field is then
    /// zeroed, so a second call closes nothing.
    /// </summary>
    internal static unsafe void CloseServiceHandleOnce(ServiceHandleHolder* self)
    {
        ulong handle = (ulong)(*(long*)self);
        if (handle != 0ul)
        {
            CloseServiceHandle((SC_HANDLE__*)handle);
        }
        *(long*)self = 0L;
    }

    internal static unsafe EProtocolClass GetMsIScsiProtocolClass(CMsIScsiProtocol* self)
    {
        return EProtocolClass.IScsi;
    }

    internal static unsafe EProtocol GetMsIScsiProtocol(CMsIScsiProtocol* self)
    {
        return EProtocol.MsIScsi;
    }

    /// <summary>
    /// The same 40-byte stride as ElementAt: the element address is base + pos * 40.
    /// </summary>
    internal static unsafe StringCa* ElementAtAlt(StringVector* self, ulong pos)
    {
        return (StringCa*)((long)(pos * 40ul) + *(long*)self);
    }

    /// <summary>
    /// Stores valueIn in the first field; dtor is not read. A value already held is overwritten,
    /// not freed.
    /// </summary>
    internal static unsafe StringHolder* SetStringHolder(StringHolder* self, ushort* valueIn, StringHolderDeleter dtor)
    {
        *(ushort**)self = valueIn;
        return self;
    }

    internal static unsafe ushort* GetStringHolderValue(StringHolder* self)
    {
        return *(ushort**)self;
    }

    /// <summary>
    /// Frees a nonzero value with FreeBlock and then zeroes the field, so later calls free nothing.
    /// </summary>
    internal static unsafe void ReleaseStringHolder(StringHolder* self)
    {
        ulong value = (ulong)(*(long*)self);
        if (value != 0ul)
        {
            FreeBlock((void*)value);
        }
        *(long*)self = 0L;
    }

    /// <summary>
    /// The same guarded construct, using ConstructIScsiAdapterAttr.
    /// </summary>
    internal static unsafe void CopyIScsiAdapterAttr(IScsiAdapterAttrAllocator* alval, CIScsiAdapterAttr* pdest, CIScsiAdapterAttr* src)
    {
        CIScsiAdapterAttr* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructIScsiAdapterAttr(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe DraleLin.CMsSqlExplorerTdpa* IdentityTdpa(DraleLin.CMsSqlExplorerTdpa* self)
    {
        return self;
    }

    internal static unsafe void ReleaseKf(KfHolder* self)
    {
        ReleaseKfStorage((NativeBlock32_09*)self);
    }

    internal static unsafe void ReleaseKe(KeHolder* self)
    {
        ReleaseKeStorage((NativeBlock32_10*)self);
    }

    /// <summary>
    /// The same +24 offset as GetHeaderAt, applied to the Ic list layout.
    /// </summary>
    internal static unsafe HeaderElement* GetHeaderAtIc(HeaderListValueIc* self)
    {
        return (HeaderElement*)(*(long*)self + 24L);
    }

    internal static unsafe bool KbEquals(NativeBlock8_12* self, NativeBlock8_12* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe KuList._Node* GetKwNodeHead(KuListValue* self)
    {
        return *(KuList._Node**)self;
    }

    internal static unsafe KrList._Node** NodeAddressOfKr(KrList._Node* node)
    {
        return (KrList._Node**)node;
    }

    internal static unsafe KuList._Node** NodeAddressOfKu(KuList._Node* node)
    {
        return (KuList._Node**)node;
    }

    internal static unsafe void FreeKuNodes(KuNodeAllocator* self, KuList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// Resets the Ku-list value and returns self; ResetKbAlt uses the other storage routine.
    /// </summary>
    internal static unsafe NativeBlock8_12* ResetKb(NativeBlock8_12* self)
    {
        ResetKbStorage((KuListValue*)self);
        return self;
    }

    internal static unsafe StringCa* CastKnToEntry(KnElement* val)
    {
        return (StringCa*)val;
    }

    internal static unsafe NativeBlock8_20* ResetV2(NativeBlock8_20* self)
    {
        ResetV2Storage((HeaderListValue*)self);
        return self;
    }

    internal static unsafe NativeBlock8_12* ResetKbAlt(NativeBlock8_12* self)
    {
        ResetKbStorageAlt((KuListValue*)self);
        return self;
    }

    /// <summary>
    /// CopyIh and CopyIhAlt differ only in the construct routine they call.
    /// </summary>
    internal static unsafe void CopyIh(HeaderElementAllocator* alval, HeaderElement* pdest, HeaderElement* src)
    {
        HeaderElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructHeaderElement(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void CopyIhAlt(HeaderElementAllocator* alval, HeaderElement* pdest, HeaderElement* src)
    {
        HeaderElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructHeaderElementAlt(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// The source is a KoElement and the destination a KnElement; ConstructKn takes both, so the
    /// two element types need not match.
    /// </summary>
    internal static unsafe void CopyKn(KnAllocator* alval, KnElement* pdest, KoElement* src)
    {
        KnElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructKn(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// CopyVssDescriptor, CopyVssDescriptorAlt and CopyVssDescriptorChecked run the same code and
    /// all call ConstructVssDescriptor.
    /// </summary>
    internal static unsafe void CopyVssDescriptor(VssDescriptorAllocator* alval, DraleLin.CVssFileDescriptor* pdest, DraleLin.CVssFileDescriptor* src)
    {
        DraleLin.CVssFileDescriptor* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructVssDescriptor(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void CopyVssDescriptorAlt(VssDescriptorAllocator* alval, DraleLin.CVssFileDescriptor* pdest, DraleLin.CVssFileDescriptor* src)
    {
        DraleLin.CVssFileDescriptor* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructVssDescriptor(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void CopyVssDescriptorChecked(VssDescriptorAllocator* alval, DraleLin.CVssFileDescriptor* pdest, DraleLin.CVssFileDescriptor* src)
    {
        DraleLin.CVssFileDescriptor* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructVssDescriptor(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void FreeVssDescriptors(VssDescriptorAllocator* self, DraleLin.CVssFileDescriptor* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// The NativeBlock26 layout is already the type that ReleaseLjStorage takes.
    /// </summary>
    internal static unsafe void ReleaseLj(NativeBlock26* self)
    {
        ReleaseLjStorage(self);
    }

    /// <summary>
    /// Tries TryGetOsVersionDescription first. Only a negative result calls
    /// BuildOsVersionDescription, whose result replaces the first. A zero or positive first result
    /// is returned as is, and the builder never runs.
    /// </summary>
    internal static unsafe int GetOsVersionDescription(DraleLin.COsVersion* self, StringCa* osVersionDescriptionOut)
    {
        int retVal = TryGetOsVersionDescription(osVersionDescriptionOut);
        if (retVal < 0)
        {
            retVal = BuildOsVersionDescription(self, osVersionDescriptionOut);
        }
        return retVal;
    }

    /// <summary>
    /// Fails on a zero length or on a length above cchMax; pszDest itself is not examined. With
    /// cchMax 8, cchDest 10 fails, while 8 and 1 pass.
    /// </summary>
    internal static unsafe int ValidateWideBuffer(ushort* pszDest, ulong cchDest, ulong cchMax)
    {
        int retVal = 0;
        if (cchDest == 0 || cchDest > cchMax)
        {
            retVal = -2147024809;
        }
        return retVal;
    }

    /// <summary>
    /// This holder uses all ones (-1) as its empty marker, not zero. Any other previous value is
    /// passed to CloseHandle before valueIn is stored, and valueIn is returned.
    /// </summary>
    internal static unsafe void* ReplaceHandle(HandleHolder* self, void* valueIn)
    {
        ulong prev = (ulong)(*(long*)self);
        if (ulong.MaxValue != prev)
        {
            CloseHandle((void*)prev);
        }
        *(void**)self = valueIn;
        return valueIn;
    }

    /// <summary>
    /// Uses the same all-ones marker. Anything else is closed, and the holder is left at -1, so a
    /// repeat call closes nothing.
    /// </summary>
    internal static unsafe void CloseHandleSafe(HandleHolder* self)
    {
        ulong handle = (ulong)(*(long*)self);
        if (handle != ulong.MaxValue)
        {
            CloseHandle((void*)handle);
        }
        *(long*)self = -1L;
    }

    /// <summary>
    /// Stores valueIn without closing a previous value; dtor is not read. ReleaseHandle treats zero
    /// as empty for this holder type.
    /// </summary>
    internal static unsafe ClosingHandleHolder* SetHandleHolder(ClosingHandleHolder* self, void* valueIn, CHandleCloser dtor)
    {
        *(void**)self = valueIn;
        return self;
    }

    internal static unsafe void* GetHandle(ClosingHandleHolder* self)
    {
        return *(void**)self;
    }

    internal static unsafe void ReleaseHandle(ClosingHandleHolder* self)
    {
        // Zero marks an empty holder here, unlike HandleHolder, which uses -1.
        ulong handle = (ulong)(*(long*)self);
        if (handle != 0ul)
        {
            CloseHandle((void*)handle);
        }
        *(long*)self = 0L;
    }

    /// <summary>
    /// Stores the base address as given; dtor is not read.
    /// </summary>
    internal static unsafe VirtualMemoryHolder* SetMemoryHolder(VirtualMemoryHolder* self, void* valueIn, CVirtualMemFreeDtor dtor)
    {
        *(void**)self = valueIn;
        return self;
    }

    internal static unsafe void* GetMemoryPointer(VirtualMemoryHolder* self)
    {
        return *(void**)self;
    }

    internal static unsafe void ReleaseVirtualMemory(VirtualMemoryHolder* self)
    {
        ulong address = (ulong)(*(long*)self);
        if (address != 0ul)
        {
            // 0x8000 is MEM_RELEASE, which takes a size of 0 and releases the whole region at that
            // base address; the field is then zeroed.
            VirtualFree((void*)address, 0ul, 0x8000u);
        }
        *(long*)self = 0L;
    }

    internal static unsafe void SimulateTdpError(DraleLin.CTdpFeatures* self, ushort* simulateErrorDesc, uint errorLocation)
    {
    }

    /// <summary>
    /// A strict less-than on unsigned values; 0 sorts before 4294967295.
    /// </summary>
    internal static unsafe bool UintLess(UintComparer* self, uint* left, uint* right)
    {
        return *left < *right;
    }

    internal static unsafe uint* CastUint(UintElement* val)
    {
        return (uint*)val;
    }

    internal static unsafe NativeBlock8_34* ResetHyAlt(NativeBlock8_34* self)
    {
        ResetHyStorageAlt((IoListValue*)self);
        return self;
    }

    internal static unsafe void ReleaseMs(MsHolder* self)
    {
        ReleaseMsStorage((MsStorage*)self);
    }

    internal static unsafe void ReleaseNa(NativeBlock14* self)
    {
        ReleaseNaStorage(self);
    }

    internal static unsafe void ReleaseNc(NcElement* self)
    {
        DestroyNc((NcStorage*)self);
    }

    /// <summary>
    /// self is not read; the decision is made in DatasetIdEqualsCore.
    /// </summary>
    internal static unsafe bool DatasetIdEquals(DatasetIdComparer* self, DraleLin.CDatasetId* left, DraleLin.CDatasetId* right)
    {
        return DatasetIdEqualsCore(left, right);
    }

    internal static unsafe bool MoEquals(NativeBlock8_01* self, NativeBlock8_01* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe NiList._Node* GetNkNodeHead(NiListValue* self)
    {
        return *(NiList._Node**)self;
    }

    internal static unsafe void FreeNiNodes(NiNodeAllocator* self, NiList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe NmList._Node** NodeAddressOfNm(NmList._Node* node)
    {
        return (NmList._Node**)node;
    }

    internal static unsafe void FreeNmNodes(NmNodeAllocator* self, NmList._Node* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe void FreeNetShares(NetShareAllocator* self, DraleLin.CNetShare* ptr, ulong count)
    {
        delete((void*)ptr);
    }

    internal static unsafe NiList._Node** NodeAddressOfNi(NiList._Node* node)
    {
        return (NiList._Node**)node;
    }

    /// <summary>
    /// Resets the Ni-list value and returns self; ResetMoAlt uses the other storage routine.
    /// </summary>
    internal static unsafe NativeBlock8_01* ResetMo(NativeBlock8_01* self)
    {
        ResetMoStorage((NiListValue*)self);
        return self;
    }

    /// <summary>
    /// The same guarded construct, using ConstructNetShare; CopyNetShareAlt and CopyNetShareChecked
    /// run the same code.
    /// </summary>
    internal static unsafe void CopyNetShare(NetShareAllocator* alval, DraleLin.CNetShare* pdest, DraleLin.CNetShare* src)
    {
        DraleLin.CNetShare* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructNetShare(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void CopyNetShareAlt(NetShareAllocator* alval, DraleLin.CNetShare* pdest, DraleLin.CNetShare* src)
    {
        DraleLin.CNetShare* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructNetShare(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// alval is not read; it destroys the element just as ReleaseNc does.
    /// </summary>
    internal static unsafe void ReleaseNcAlt(NcAllocator* alval, NcElement* pdest)
    {
        DestroyNc((NcStorage*)pdest);
    }

    internal static unsafe NativeBlock8_01* ResetMoAlt(NativeBlock8_01* self)
    {
        ResetMoStorageAlt((NiListValue*)self);
        return self;
    }

    /// <summary>
    /// The same guarded construct, using ConstructNc.
    /// </summary>
    internal static unsafe void CopyNc(NcAllocator* alval, NcElement* pdest, NcElement* src)
    {
        NcElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructNc(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    internal static unsafe void CopyNetShareChecked(NetShareAllocator* alval, DraleLin.CNetShare* pdest, DraleLin.CNetShare* src)
    {
        DraleLin.CNetShare* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructNetShare(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// Reinterprets the object as a CStorageSystem at the same address and releases it as one.
    /// </summary>
    internal static unsafe void ReleaseZebiSystem(DraleLin.CZebiStorageSystem* self)
    {
        ReleaseStorageSystem((DraleLin.CStorageSystem*)self);
    }

    internal static unsafe void ReleaseEf(EfHolder* self)
    {
        ReleaseEfStorage((NativeBlock32_20*)self);
    }

    /// <summary>
    /// Returns the pointer held in the first field, the same address ElementAt gives for pos 0.
    /// </summary>
    internal static unsafe StringCa* GetCbValue(StringVector* self)
    {
        return *(StringCa**)self;
    }

    internal static unsafe bool ObNotEquals(ObIterator* self, ObIterator* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe void FreeZebiPointers(ZebiPointerAllocator* self, DraleLin.CZebiStorageSystem** ptr, ulong count)
    {
        delete((void*)ptr);
    }

    /// <summary>
    /// Shares EntryAllocator and EntryElement with CopyEntry but builds through ConstructEntryAlt.
    /// </summary>
    internal static unsafe void CopyEk(EntryAllocator* alval, EntryElement* pdest, EntryElement* src)
    {
        EntryElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructEntryAlt(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// The fixed flags false, true, false go to IsModuleNameValidCore, which makes the decision.
    /// </summary>
    internal static unsafe bool IsModuleNameValid(ushort* moduleName, ulong cchModuleName)
    {
        return IsModuleNameValidCore(moduleName, cchModuleName, false, true, false);
    }

    /// <summary>
    /// The single-byte counterpart of ValidateWideBuffer, with the same zero and upper-bound rule.
    /// </summary>
    internal static unsafe int ValidateAnsiBuffer(sbyte* pszDest, ulong cchDest, ulong cchMax)
    {
        int retVal = 0;
        if (cchDest == 0 || cchDest > cchMax)
        {
            retVal = -2147024809;
        }
        return retVal;
    }

    /// <summary>
    /// With bit 0x100 set, a zero length is allowed, a null pszDest must come with length 0, and
    /// cchMax still caps the length. Without that bit, the ValidateWideBuffer rule applies. With
    /// flags 0x100, a null pointer and length 0 pass; with flags 0, length 0 fails.
    /// </summary>
    internal static unsafe int ValidateBufferWithFlags(ushort* pszDest, ulong cchDest, ulong cchMax, uint dwFlags)
    {
        int retVal = 0;
        if ((dwFlags & 0x100u) != 0)
        {
            if (pszDest == null && cchDest != 0)
            {
                retVal = -2147024809;
            }
            else if (cchDest > cchMax)
            {
                retVal = -2147024809;
            }
        }
        else
        {
            if (cchDest == 0 || cchDest > cchMax)
            {
                retVal = -2147024809;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Uses the shared static fields traceLanguageIdInitialized and traceLanguageId. The system
    /// default is fetched at most once, on the first call, and only if the stored id is 65535. On
    /// every call, a stored 0 or 65535 then falls back to 1033; a system id of 0 ends as 1033.
    /// </summary>
    internal static ushort TraceGetLanguageId()
    {
        if (!traceLanguageIdInitialized)
        {
            traceLanguageIdInitialized = true;
            if (65535 == traceLanguageId)
            {
                traceLanguageId = GetSystemDefaultLangID();
            }
        }
        if (0 == traceLanguageId || 65535 == traceLanguageId)
        {
            traceLanguageId = 1033;
        }
        return traceLanguageId;
    }

    internal static unsafe void CopyCg(ComputerNameFormatAllocator* alval, ComputerNameFormatElement* pdest, ComputerNameFormatElement* src)
    {
        CopyComputerNameFormatCore(alval, pdest, src);
    }

    /// <summary>
    /// The same guarded construct, using ConstructHc.
    /// </summary>
    internal static unsafe void CopyHc(HcAllocator* alval, HcElement* pdest, HcElement* src)
    {
        HcElement* tmp = pdest;
        bool constructed = false;
        try
        {
            if (pdest == null)
            {
                constructed = true;
                return;
            }
            ConstructHc(pdest, src);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)tmp, (void*)pdest);
            }
        }
    }

    /// <summary>
    /// Reads the first 4 bytes as a signed int and returns the bits as unsigned, so -1 comes back
    /// as 4294967295.
    /// </summary>
    internal static unsafe uint GetMonitorClusterValue(DraleLin.CMonitorCluster* self)
    {
        return (uint)(*(int*)self);
    }

    /// <summary>
    /// Returns 0 without reading either argument.
    /// </summary>
    internal static unsafe int GetBackupComponentsStatus(DraleLin.CFileBackupComponentsDoc* self, StringCa* fileDescriptionIn)
    {
        return 0;
    }
}
