// Native layouts of the original mixed-mode DLL that Module1 only handles behind pointers.
// No field of them is read, so each is declared empty; the enums carry the members the code names.

internal enum _DNS_NAME_FORMAT { DnsNameHostnameFull }
/// <summary>
/// An empty C# struct still has a size of one byte, so pointer arithmetic or indexing over a
/// pointer to this type steps one byte at a time. It never steps by the real record size, and code
/// must not walk arrays of it that way.
/// </summary>
internal struct _EXCEPTION_POINTERS { }
/// <summary>
/// The single member has value 0, the enum's default, so any field or local of this type that is
/// zero-initialised reads as __uninitialized without an explicit assignment.
/// </summary>
internal enum __enative_startup_state { __uninitialized }
internal struct _s__ThrowInfo { }
/// <summary>
/// Declared in the global namespace, so code in any namespace can name it without a using directive
/// or qualification.
/// </summary>
internal struct jv { }

namespace ATL
{
    /// <summary>
    /// Types in this namespace are reached as ATL.CComBSTR and so on. With no fields, their
    /// contents can only be read or written through native calls that receive a pointer.
    /// </summary>
    internal struct CComBSTR { }
    internal struct CRegKey { }
    internal struct ComMemoryHolderYp { }
}

namespace DraleLin
{
    /// <summary>
    /// These layouts sit in the same namespace as the code that uses them, so they need no
    /// qualification there. Code in other namespaces needs DraleLin. or a using directive.
    /// </summary>
    internal struct CBaseId { }
    internal struct CClusterResourceAttr { }
    internal struct CClusterSharedVolume { }
    internal struct CDatasetId { }
    internal struct CDisconnectSnapshotRequest { }
    internal struct CDisconnectSnapshotResponse { }
    internal struct CDisconnectSnapshotResult { }
    internal struct CDisconnectSnapshotTask { }
    internal struct CFileBackupComponentsDoc { }
    internal struct CHostConfiguration { }
    internal struct CHyperv { }
    internal struct CHypervTdpa { }
    /// <summary>
    /// Being a struct, this type cannot derive from System.Exception and so can never be thrown or
    /// caught in C#. It is only passed around as data behind a pointer.
    /// </summary>
    internal struct CMivenorException { }
    internal struct CMonitorCluster { }
    internal struct CMsSqlExplorerTdpa { }
    internal struct CNetShare { }
    internal struct CNetworkPing { }
    internal struct COsVersion { }
    internal struct CPingState { }
    internal struct CStorageSystem { }
    internal struct CSyncReplicationPools { }
    internal struct CTdpFeatures { }
    internal struct CVssFileDescriptor { }
    internal struct CZebiDatasetStatus { }
    /// <summary>
    /// Like the other exception-named structs here, this one is plain data that a catch clause
    /// cannot match.
    /// </summary>
    internal struct CZebiException { }
    internal struct CZebiLunStatus { }
    internal struct CZebiStorageSystem { }
}

namespace NativeLayouts
{
    /// <summary>
    /// Every allocator, buffer and container type in this namespace is an unmanaged empty struct.
    /// That is what lets unsafe code declare typed pointers such as AllocatorAac* while the
    /// compiler still keeps each pointer type apart from the others.
    /// </summary>
    internal struct AllocatorAac { }
    internal struct AllocatorAag { }
    internal struct AllocatorAak { }
    internal struct AllocatorAao { }
    internal struct AllocatorAap { }
    internal struct AllocatorAbq { }
    internal struct AllocatorAbr { }
    internal struct AllocatorAch { }
    internal struct AllocatorAci { }
    internal struct AllocatorAcx { }
    internal struct AllocatorAcz { }
    internal struct AllocatorAdc { }
    internal struct AllocatorAdi { }
    internal struct AllocatorAdj { }
    internal struct AllocatorPe { }
    internal struct AllocatorPk { }
    internal struct AllocatorPs { }
    internal struct AllocatorRa { }
    internal struct AllocatorTt { }
    internal struct AllocatorWc { }
    internal struct AllocatorWi { }
    internal struct AllocatorWn { }
    internal struct AllocatorWz { }
    internal struct AllocatorXj { }
    internal struct AllocatorXk { }
    internal struct AllocatorXm { }
    internal struct AllocatorXn { }
    internal struct AllocatorXp { }
    internal struct AllocatorYi { }
    internal struct AllocatorYj { }
    internal struct AllocatorYx { }
    internal struct AllocatorZh { }
    internal struct AllocatorZs { }
    internal struct AllocatorZv { }
    internal struct BufferAay { }
    internal struct BufferAbd { }
    internal struct BufferAcs { }
    internal struct BufferAdh { }
    internal struct BufferCr { }
    internal struct BufferLc { }
    internal struct BufferOwner { }
    internal struct BufferPp { }
    internal struct BufferPq { }
    internal struct BufferQh { }
    internal struct BufferQi { }
    internal struct BufferQs { }
    internal struct BufferRc { }
    internal struct BufferRk { }
    internal struct BufferSg { }
    internal struct BufferWl { }
    internal struct BufferXi { }
    /// <summary>
    /// Having no members, this type allocates nothing on the managed side. Any memory behind a
    /// ByteAllocator* is owned and freed wherever that pointer is handled.
    /// </summary>
    internal struct ByteAllocator { }
    internal struct CCreateSnapshotRequest { }
    internal struct CCreateSnapshotResponse { }
    internal struct CDismountSnapshotResult { }
    internal struct CDismountSnapshotTask { }
    internal struct CFcInitiator { }
    internal struct CFcpAdapterAttr { }
    internal struct CFcpPortAttr { }
    internal struct CFindStorageResult { }
    /// <summary>
    /// The struct has no Dispose method or finalizer, so the garbage collector never closes
    /// anything on its behalf. Releasing whatever a CHandleCloser* refers to stays with the code
    /// holding the pointer.
    /// </summary>
    internal struct CHandleCloser { }
    internal struct CHypervVm { }
    internal struct CIScsiAdapterAttr { }
    internal struct CIScsiInitiator { }
    internal struct CInitiator { }
    internal struct CLunAttributes { }
    internal struct CMsFcProtocol { }
    internal struct CMsIScsiProtocol { }
    internal struct CProtocol { }
    internal struct CQuiesceResult { }
    internal struct CSnapshotResult { }
    internal struct CSnapshotState { }
    internal struct CStorageId { }
    internal struct CStorageWalkerVssMetadata { }
    internal struct CSystemProperty { }
    /// <summary>
    /// A struct, so it is not a System.Exception and cannot be thrown from C#.
    /// </summary>
    internal struct CTdpaException { }
    internal struct CVirtualMemFreeDtor { }
    internal struct CVolumeAttributes { }
    internal struct CVolumeFlushState { }
    internal struct CharAllocator { }
    internal struct ClosingHandleHolder { }
    internal struct ClusterAttrAllocator { }
    internal struct ComputerNameFormatAllocator { }
    /// <summary>
    /// This type implements neither IComparer nor IComparable, so it cannot be passed to List.Sort,
    /// Array.Sort or sorted collections. It only gives pointers a distinct type.
    /// </summary>
    internal struct ComputerNameFormatComparer { }
    internal struct ComputerNameFormatElement { }
    internal struct ContainerAav { }
    internal struct ContainerAaw { }
    internal struct ContainerAcq { }
    internal struct ContainerAcr { }
    internal struct ContainerOw { }
    internal struct ContainerVx { }
    internal struct ContainerWq { }
    internal struct ContainerZa { }
    internal struct ContainerZy { }
    /// <summary>
    /// This comparer has no members, so nothing in C# can call a comparison on it.
    /// </summary>
    internal struct DatasetIdComparer { }
    /// <summary>
    /// Fc is 0 and IScsi is 1 by declaration order. Moving or inserting a member changes these
    /// numbers and any stored or compared values that depend on them.
    /// </summary>
    internal enum EInitiatorType { Fc, IScsi }
    /// <summary>
    /// MsIScsi is 0, the enum's default, so an uninitialised EProtocol already equals MsIScsi.
    /// </summary>
    internal enum EProtocol { MsIScsi }
    /// <summary>
    /// Same numbering as EInitiatorType, Fc 0 and IScsi 1. The two are still distinct enum types,
    /// so converting one to the other needs an explicit cast.
    /// </summary>
    internal enum EProtocolClass { Fc, IScsi }
    /// <summary>
    /// Fails is 0 and therefore the default value. SafeUnlessInShareList is 1.
    /// </summary>
    internal enum EUncPathResolution { Fails, SafeUnlessInShareList }
    internal struct EfHolder { }
    internal struct ElementAab { }
    internal struct ElementAaz { }
    internal struct ElementAbe { }
    internal struct ElementAcc { }
    internal struct ElementAllocator { }
    internal struct ElementFb { }
    /// <summary>
    /// The nested _Node has no fields and adds nothing to the size of ElementList. Each list
    /// declares its own _Node, so ElementList._Node* and EntryList._Node* are different pointer
    /// types and cannot be assigned to one another without a cast.
    /// </summary>
    internal struct ElementList
    {
        internal struct _Node { }
    }
    internal struct ElementListValue { }
    internal struct ElementNodeAllocator { }
    internal struct ElementPn { }
    internal struct ElementQq { }
    internal struct ElementStorage { }
    internal struct ElementWb { }
    internal struct ElementWs { }
    internal struct ElementWu { }
    internal struct EntryAllocator { }
    internal struct EntryElement { }
    internal struct EntryList
    {
        internal struct _Node { }
    }
    internal struct EntryListValue { }
    internal struct EntryNodeAllocator { }
    /// <summary>
    /// With no members, default(EnumWriterValidation) is the only value this enum has without a
    /// cast, and it equals 0. Any other value has to be produced by casting an int.
    /// </summary>
    internal enum EnumWriterValidation {  }
    internal struct FcHandleHolder { }
    internal struct FcHolder { }
    internal struct FcpAdapterAttrAllocator { }
    internal struct FcpPortAttrAllocator { }
    internal struct FjHolder { }
    /// <summary>
    /// Referenced as GxList._Node; the bare name _Node alone is ambiguous across the many lists in
    /// this namespace.
    /// </summary>
    internal struct GxList
    {
        internal struct _Node { }
    }
    internal struct GxNodeAllocator { }
    internal struct HaList
    {
        internal struct _Node { }
    }
    internal struct HaNodeAllocator { }
    internal struct HandleHolder { }
    internal struct HandleIterator { }
    internal struct HcAllocator { }
    internal struct HcElement { }
    internal struct HcStorage { }
    internal struct HeaderElement { }
    internal struct HeaderElementAllocator { }
    internal struct HeaderList
    {
        internal struct _Node { }
    }
    internal struct HeaderListValue { }
    internal struct HeaderListValueIc { }
    internal struct HeaderNodeAllocator { }
    internal struct IScsiAdapterAttrAllocator { }
    internal struct IaHolder { }
    internal struct IeHolder { }
    internal struct InitiatorPointerAllocator { }
    internal struct IoList
    {
        internal struct _Node { }
    }
    internal struct IoListValue { }
    internal struct IoNodeAllocator { }
    internal struct IteratorAaf { }
    internal struct IteratorAcg { }
    internal struct IteratorAcv { }
    internal struct IteratorRh { }
    internal struct IteratorRi { }
    internal struct IteratorWt { }
    internal struct IteratorYe { }
    internal struct IteratorYw { }
    internal struct IteratorZk { }
    internal struct KeHolder { }
    internal struct KfHolder { }
    internal struct KnAllocator { }
    internal struct KnElement { }
    internal struct KoElement { }
    internal struct KrList
    {
        internal struct _Node { }
    }
    internal struct KuList
    {
        internal struct _Node { }
    }
    internal struct KuListValue { }
    internal struct KuNodeAllocator { }
    internal struct MsHolder { }
    internal struct MsStorage { }
    /// <summary>
    /// The NativeBlock types give distinct pointer types for raw native blocks. None carries
    /// fields, so byte offsets into them are computed by the code that holds the pointer.
    /// </summary>
    internal struct NativeBlock02 { }
    internal struct NativeBlock05 { }
    internal struct NativeBlock08 { }
    internal struct NativeBlock10 { }
    internal struct NativeBlock12 { }
    internal struct NativeBlock14 { }
    internal struct NativeBlock15 { }
    internal struct NativeBlock16 { }
    internal struct NativeBlock17 { }
    internal struct NativeBlock18 { }
    internal struct NativeBlock21 { }
    internal struct NativeBlock23 { }
    internal struct NativeBlock26 { }
    internal struct NativeBlock28 { }
    internal struct NativeBlock32_02 { }
    internal struct NativeBlock32_03 { }
    internal struct NativeBlock32_04 { }
    internal struct NativeBlock32_06 { }
    internal struct NativeBlock32_09 { }
    internal struct NativeBlock32_10 { }
    internal struct NativeBlock32_11 { }
    internal struct NativeBlock32_13 { }
    internal struct NativeBlock32_14 { }
    internal struct NativeBlock32_18 { }
    internal struct NativeBlock32_19 { }
    internal struct NativeBlock32_20 { }
    internal struct NativeBlock32_24 { }
    internal struct NativeBlock32_25 { }
    internal struct NativeBlock32_27 { }
    internal struct NativeBlock32_28 { }
    internal struct NativeBlock32_29 { }
    internal struct NativeBlock32_30 { }
    internal struct NativeBlock32_32 { }
    internal struct NativeBlock32_33 { }
    internal struct NativeBlock8_01 { }
    internal struct NativeBlock8_02 { }
    internal struct NativeBlock8_04 { }
    internal struct NativeBlock8_05 { }
    internal struct NativeBlock8_06 { }
    internal struct NativeBlock8_07 { }
    internal struct NativeBlock8_08 { }
    internal struct NativeBlock8_12 { }
    internal struct NativeBlock8_13 { }
    internal struct NativeBlock8_15 { }
    internal struct NativeBlock8_16 { }
    internal struct NativeBlock8_19 { }
    internal struct NativeBlock8_20 { }
    internal struct NativeBlock8_21 { }
    internal struct NativeBlock8_22 { }
    internal struct NativeBlock8_23 { }
    internal struct NativeBlock8_25 { }
    internal struct NativeBlock8_26 { }
    internal struct NativeBlock8_27 { }
    internal struct NativeBlock8_29 { }
    internal struct NativeBlock8_30 { }
    internal struct NativeBlock8_34 { }
    internal struct NativeBlock8_44 { }
    internal struct NcAllocator { }
    internal struct NcElement { }
    internal struct NcStorage { }
    internal struct NetShareAllocator { }
    internal struct NiList
    {
        internal struct _Node { }
    }
    internal struct NiListValue { }
    internal struct NiNodeAllocator { }
    internal struct NmList
    {
        internal struct _Node { }
    }
    internal struct NmNodeAllocator { }
    internal struct NodeList
    {
        internal struct _Node { }
    }
    internal struct NodeListAad
    {
        internal struct _Node { }
    }
    internal struct NodeListAbk
    {
        internal struct _Node { }
    }
    internal struct NodeListAbn
    {
        internal struct _Node { }
    }
    internal struct NodeListAce
    {
        internal struct _Node { }
    }
    internal struct NodeListAda
    {
        internal struct _Node { }
    }
    internal struct NodeListAdg
    {
        internal struct _Node { }
    }
    /// <summary>
    /// NodeListAllocator is a separate type from the nested _Node types above, so a
    /// NodeListAllocator* never converts implicitly to any list node pointer.
    /// </summary>
    internal struct NodeListAllocator { }
    internal struct NodeListKz
    {
        internal struct _Node { }
    }
    internal struct NodeListPl
    {
        internal struct _Node { }
    }
    internal struct NodeListQw
    {
        internal struct _Node { }
    }
    internal struct NodeListQx
    {
        internal struct _Node { }
    }
    internal struct NodeListValue { }
    internal struct NodeListWr
    {
        internal struct _Node { }
    }
    internal struct NodeListXo
    {
        internal struct _Node { }
    }
    internal struct NodeListYb
    {
        internal struct _Node { }
    }
    internal struct NodeListZi
    {
        internal struct _Node { }
    }
    internal struct ObIterator { }
    internal struct PingStateAllocator { }
    internal struct PoolElement { }
    internal struct PoolElementAllocator { }
    internal struct PoolList
    {
        internal struct _Node { }
    }
    internal struct PoolListValue { }
    internal struct PoolNodeAllocator { }
    internal struct ProtocolAllocator { }
    internal struct ProtocolPointerAllocator { }
    internal struct ProxyIterator { }
    /// <summary>
    /// An empty struct makes SC_HANDLE__* a typed handle pointer. The compiler then rejects passing
    /// it where a different handle pointer type is expected, though it still converts to void* in
    /// unsafe code.
    /// </summary>
    internal struct SC_HANDLE__ { }
    internal struct ServiceHandleHolder { }
    internal struct ShutdownHolder { }
    internal struct SnapshotBufferWf { }
    internal struct SourceTb { }
    internal struct StorageIdAcw { }
    internal struct StorageIdAcy { }
    internal struct StringCa { }
    internal struct StringHolder { }
    internal struct StringHolderDeleter { }
    internal struct StringVector { }
    internal struct TargetWv { }
    internal struct TargetXh { }
    internal struct TargetYv { }
    /// <summary>
    /// No comparison method is declared, so this struct is usable only as a pointer or a type
    /// argument.
    /// </summary>
    internal struct UintComparer { }
    internal struct UintElement { }
    internal struct ValueRj { }
    internal struct VirtualMemoryHolder { }
    internal struct VssDescriptorAllocator { }
    internal struct ZebiPointerAllocator { }
    internal struct _COMPUTER_NAME_FORMAT { }
    /// <summary>
    /// A type with this same name also exists in namespace std. A file importing both namespaces
    /// must qualify whichever one it means, or the name is ambiguous.
    /// </summary>
    internal struct _Nonscalar_ptr_iterator_tag { }
}

namespace b
{
    /// <summary>
    /// Declared in namespace b, which is split across this file. The second block below holds the
    /// start-up classes.
    /// </summary>
    internal struct LanguageSupport { }
    /// <summary>
    /// Progress has no fields and serves only as the scope for State, which is named as
    /// b.Progress.State.
    /// </summary>
    internal struct Progress
    {
        /// <summary>
        /// The member is spelled Uninitialzed and code refers to it by that exact name. Its value
        /// is 0, so a default State equals it.
        /// </summary>
        internal enum State { Uninitialzed }
    }
}

namespace std
{
    /// <summary>
    /// The std namespace here is an ordinary C# namespace. Types in it are named std.x and do not
    /// clash with the identically named types in NativeLayouts.
    /// </summary>
    internal struct _Container_base0 { }
    internal struct _Container_base12 { }
    internal struct _Exception_ptr { }
    internal struct _Iterator_base0 { }
    internal struct _Iterator_base12 { }
    /// <summary>
    /// Distinct from NativeLayouts._Nonscalar_ptr_iterator_tag despite the identical name. A
    /// pointer to one does not convert to a pointer to the other.
    /// </summary>
    internal struct _Nonscalar_ptr_iterator_tag { }
    internal struct _Scalar_ptr_iterator_tag { }
    internal struct ax { }
    internal struct ay { }
    internal struct az { }
    internal struct ba { }
    internal struct bc { }
    internal struct bd { }
    internal struct be { }
    internal struct bf { }
    internal struct bh { }
    internal struct bi { }
    internal struct bj { }
    internal struct bk { }
    internal struct bm { }
    internal struct bo { }
    internal struct bq { }
    internal struct bs { }
    internal struct bv
    {
        internal struct _Node { }
    }
    internal struct bw { }
    internal struct ca { }
    internal struct cb { }
    internal struct cc { }
    internal struct cd { }
    internal struct ce { }
    internal struct cf { }
    internal struct cg { }
    internal struct ch { }
    internal struct ci { }
    internal struct cj { }
    internal struct ck { }
    internal struct cl { }
    internal struct cu { }
    internal struct dd { }
    internal struct ek { }
    /// <summary>
    /// C# names are case-sensitive, so std.exception does not clash with System.Exception. Being a
    /// struct, it cannot be thrown either.
    /// </summary>
    internal struct exception { }
    internal struct fl { }
    internal struct hz { }
    internal struct ia { }
    internal struct ib { }
    internal struct ic { }
    internal struct ih { }
    internal struct ii { }
    internal struct ij { }
    internal struct ik { }
    internal struct im { }
    internal struct io { }
    internal struct ios_base
    {
        /// <summary>
        /// Named as std.ios_base.failure. The enclosing ios_base adds no size for having a nested
        /// type.
        /// </summary>
        internal struct failure { }
    }
    internal struct iq { }
    internal struct it { }
    internal struct iv { }
    internal struct iw { }
    internal struct ix
    {
        internal struct _Node { }
    }
    internal struct iy { }
    internal struct iz { }
    internal struct ja { }
    internal struct jb { }
    internal struct jc { }
    internal struct jd { }
    internal struct je { }
    internal struct jf { }
    internal struct jg { }
    internal struct ji { }
    internal struct locale
    {
        /// <summary>
        /// Reached as std.locale.facet, a type separate from locale itself.
        /// </summary>
        internal struct facet { }
    }
    /// <summary>
    /// Like std.exception, these are data-only structs that no catch clause can match.
    /// </summary>
    internal struct runtime_error { }
    internal struct system_error { }
}

namespace b
{
    // Module start-up support of the mixed-mode runtime.
    internal class ModuleLoadException : System.Exception
    {
        /// <summary>
        /// The message goes to System.Exception.Message and InnerException stays null.
        /// </summary>
        public ModuleLoadException(string message) : base(message) { }
        /// <summary>
        /// The inner exception is stored through the base constructor and read back through
        /// InnerException. It is not checked for null.
        /// </summary>
        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Carries two exceptions: the one passed as innerException, kept in the base InnerException,
    /// and a second one kept in NestedException. A catch on ModuleLoadException also catches this
    /// type.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// A public field rather than a property, so any holder of the exception can overwrite it
        /// after construction.
        /// </summary>
        public System.Exception NestedException;

        /// <summary>
        /// The message and inner exception go to the base constructor before the body runs. A null
        /// nestedException is stored as given.
        /// </summary>
        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    internal class ModuleUninitializer
    {
        /// <summary>
        /// Created once by the static field initialiser before first use of the class, so every
        /// caller of AddHandler through this field shares the same instance.
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        /// <summary>
        /// Each call adds another subscription. The class has no matching removal, so the same
        /// handler passed twice is invoked twice when the domain unloads.
        /// </summary>
        internal void AddHandler(System.EventHandler handler)
        {
            // The += subscribes to the process's current AppDomain, not to any domain tied to this
            // instance. Handlers on a multicast event run in the order they were added.
            System.AppDomain.CurrentDomain.DomainUnload += handler;
        }
    }

    /// <summary>
    /// A class with no members. As a reference type it cannot be the target of an unmanaged pointer
    /// the way the empty structs above can, so it can be used only as a type name.
    /// </summary>
    internal class ThisModule { }
}
