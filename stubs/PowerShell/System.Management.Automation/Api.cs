// Stand-in for Windows PowerShell 5.1's System.Management.Automation: only the members that the
// snap-ins and the shared library use. Cmdlets run in the typed-command host (Engine.cs).
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;

namespace System.Management.Automation
{
    public enum ConfirmImpact { None, Low, Medium, High }
    public enum ShouldProcessReason { None, WhatIf }
    public enum ActionPreference { SilentlyContinue, Stop, Continue, Inquire, Ignore, Suspend }
    public enum ErrorCategory { NotSpecified, OpenError, CloseError, DeviceError, DeadlockDetected, InvalidArgument, InvalidData, InvalidOperation, InvalidResult, InvalidType, MetadataError, NotImplemented, NotInstalled, ObjectNotFound, OperationStopped, OperationTimeout, SyntaxError, ParserError, PermissionDenied, ResourceBusy, ResourceExists, ResourceUnavailable, ReadError, WriteError, FromStdErr, SecurityError, ProtocolError, ConnectionError, AuthenticationError, LimitsExceeded, QuotaExceeded, NotEnabled }

    public static class VerbsCommon
    {
        public const string Add = "Add";
        public const string Get = "Get";
        public const string Remove = "Remove";
        public const string Find = "Find";
    }

    public static class VerbsLifecycle
    {
        public const string Install = "Install";
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }
        public string VerbName { get; private set; }
        public string NounName { get; private set; }
        public string DefaultParameterSetName { get; set; }
        public bool SupportsShouldProcess { get; set; }
        public ConfirmImpact ConfirmImpact { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ParameterAttribute : Attribute
    {
        public const string AllParameterSets = "__AllParameterSets";
        public ParameterAttribute()
        {
            Position = int.MinValue;
            ParameterSetName = AllParameterSets;
        }
        public int Position { get; set; }
        public bool Mandatory { get; set; }
        public bool ValueFromPipeline { get; set; }
        public bool ValueFromPipelineByPropertyName { get; set; }
        public string ParameterSetName { get; set; }
        public string HelpMessage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames)
        {
            AliasNames = aliasNames;
        }
        public IList<string> AliasNames { get; private set; }
    }

    /// <summary>
    /// A user name given for a PSCredential parameter makes the host ask for the password.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CredentialAttribute : Attribute
    {
    }

    public abstract class ValidateArgumentsAttribute : Attribute
    {
        protected abstract void Validate(object arguments);

        internal void Check(object arguments)
        {
            Validate(arguments);
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullAttribute : ValidateArgumentsAttribute
    {
        protected override void Validate(object arguments)
        {
            // Only a null argument is rejected in this stub, while PowerShell's ValidateNotNull
            // also rejects a collection argument that holds a null element.
            if (null == arguments)
            {
                throw new ValidationMetadataException("The argument is null.");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        protected override void Validate(object arguments)
        {
            Array array = arguments as Array;
            // Only null, the empty string and an empty array are rejected here, while PowerShell's
            // ValidateNotNullOrEmpty also rejects other empty collections and collections that
            // hold a null or empty-string element.
            if (null == arguments || "" == arguments as string || (null != array && 0 == array.Length))
            {
                throw new ValidationMetadataException("The argument is null or empty.");
            }
        }
    }

    /// <summary>
    /// Validates each element of an array argument, or the single argument.
    /// </summary>
    public abstract class ValidateEnumeratedArgumentsAttribute : ValidateArgumentsAttribute
    {
        protected abstract void ValidateElement(object element);

        protected sealed override void Validate(object arguments)
        {
            Array array = arguments as Array;
            foreach (object element in null != array ? array : new object[] { arguments })
            {
                ValidateElement(element);
            }
        }
    }

    public class ValidationMetadataException : Exception
    {
        public ValidationMetadataException(string message) : base(message) { }
    }

    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message) : base(message) { }
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            // No argument is checked in this stub, unlike PowerShell, whose constructor rejects a
            // null user name.
            UserName = userName;
            Password = password;
        }
        public string UserName { get; private set; }
        public SecureString Password { get; private set; }

        public System.Net.NetworkCredential GetNetworkCredential()
        {
            return new System.Net.NetworkCredential(UserName, Password);
        }
    }

    public struct SwitchParameter
    {
        private readonly bool isPresent;
        public SwitchParameter(bool isPresent)
        {
            this.isPresent = isPresent;
        }
        public bool IsPresent { get { return isPresent; } }
        public bool ToBool() { return isPresent; }
        public override string ToString() { return isPresent.ToString(); }
        public static implicit operator bool(SwitchParameter switchParameter) { return switchParameter.isPresent; }
        public static implicit operator SwitchParameter(bool value) { return new SwitchParameter(value); }
    }

    public class ErrorRecord
    {
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            Category = errorCategory;
            TargetObject = targetObject;
        }
        public Exception Exception { get; private set; }
        public string FullyQualifiedErrorId { get; private set; }
        public ErrorCategory Category { get; private set; }
        public object TargetObject { get; private set; }
    }

    public abstract class PSSnapIn
    {
        public abstract string Name { get; }
        public abstract string Vendor { get; }
        public abstract string Description { get; }
    }

    public class PSSnapInInfo
    {
        public string Name { get; internal set; }
    }

    public class CommandInfo
    {
        public string Name { get; internal set; }
    }

    public class InvocationInfo
    {
        public CommandInfo MyCommand { get; internal set; }
        public Dictionary<string, object> BoundParameters { get; internal set; }
        public int PipelinePosition { get; internal set; }
        public int PipelineLength { get; internal set; }
    }

    public class PSPropertyInfo
    {
        public string Name { get; internal set; }
        public object Value { get; internal set; }
    }

    public class PSMemberInfoCollection
    {
        private readonly object baseObject;
        internal PSMemberInfoCollection(object baseObject)
        {
            this.baseObject = baseObject;
        }

        public PSPropertyInfo this[string name]
        {
            get
            {
                // Type.GetProperty matches case-sensitively and sees only properties, so a name
                // that differs only in case gives null here; PowerShell's member lookup ignores
                // case and also exposes public fields.
                Reflection.PropertyInfo property = null == baseObject ? null : baseObject.GetType().GetProperty(name);
                return null == property ? null : new PSPropertyInfo { Name = name, Value = property.GetValue(baseObject, null) };
            }
        }
    }

    public class PSObject
    {
        public PSObject(object obj)
        {
            BaseObject = obj;
            Properties = new PSMemberInfoCollection(obj);
        }
        public object BaseObject { get; private set; }
        public PSMemberInfoCollection Properties { get; private set; }
        public override string ToString()
        {
            return Convert.ToString(BaseObject);
        }
    }

    /// <summary>
    /// What runs a cmdlet: the host gives each cmdlet it starts one; a cmdlet without one cannot
    /// write.
    /// </summary>
    public interface ICommandRuntime
    {
        Host.PSHost Host { get; }
        PSTransactionContext CurrentPSTransaction { get; }
        void WriteDebug(string text);
        void WriteError(ErrorRecord errorRecord);
        void WriteObject(object sendToPipeline);
        void WriteObject(object sendToPipeline, bool enumerateCollection);
        void WriteProgress(ProgressRecord progressRecord);
        void WriteProgress(long sourceId, ProgressRecord progressRecord);
        void WriteVerbose(string text);
        void WriteWarning(string text);
        void WriteCommandDetail(string text);
        bool ShouldProcess(string target);
        bool ShouldProcess(string target, string action);
        bool ShouldProcess(string verboseDescription, string verboseWarning, string caption);
        bool ShouldProcess(string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason shouldProcessReason);
        bool ShouldContinue(string query, string caption);
        bool ShouldContinue(string query, string caption, ref bool yesToAll, ref bool noToAll);
        bool TransactionAvailable();
        void ThrowTerminatingError(ErrorRecord errorRecord);
    }

    /// <summary>
    /// No transactions are used here: the types exist for ICommandRuntime's members.
    /// </summary>
    public sealed class PSTransactionContext : IDisposable
    {
        public void Dispose() { }
    }

    public class ProgressRecord
    {
    }

    public abstract class Cmdlet
    {
        /// <summary>
        /// The host that started the cmdlet; null for a cmdlet made outside a host.
        /// </summary>
        internal Engine engine;

        public ICommandRuntime CommandRuntime { get; set; }

        protected virtual void BeginProcessing() { }
        protected virtual void ProcessRecord() { }
        protected virtual void EndProcessing() { }

        internal void Run()
        {
            BeginProcessing();
            ProcessRecord();
            EndProcessing();
        }

        /// <summary>
        /// As in Windows PowerShell, a cmdlet without a command runtime throws when it writes.
        /// </summary>
        private ICommandRuntime Runtime(string member)
        {
            if (null == CommandRuntime)
            {
                throw new NotImplementedException(member);
            }
            return CommandRuntime;
        }

        public void WriteObject(object sendToPipeline) { Runtime("WriteObject").WriteObject(sendToPipeline); }
        public void WriteError(ErrorRecord errorRecord) { Runtime("WriteError").WriteError(errorRecord); }
        public void WriteVerbose(string text) { Runtime("WriteVerbose").WriteVerbose(text); }
        public void WriteDebug(string text) { Runtime("WriteDebug").WriteDebug(text); }
        public void WriteWarning(string text) { Runtime("WriteWarning").WriteWarning(text); }

        /// <summary>
        /// Without a command runtime the record's exception is thrown.
        /// </summary>
        public void ThrowTerminatingError(ErrorRecord errorRecord)
        {
            if (null == CommandRuntime)
            {
                throw errorRecord.Exception;
            }
            CommandRuntime.ThrowTerminatingError(errorRecord);
        }

        /// <summary>
        /// Without a command runtime every operation goes ahead.
        /// </summary>
        public bool ShouldProcess(string target, string action)
        {
            return null == CommandRuntime || CommandRuntime.ShouldProcess(target, action);
        }

        public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason shouldProcessReason)
        {
            shouldProcessReason = ShouldProcessReason.None;
            return null == CommandRuntime || CommandRuntime.ShouldProcess(verboseDescription, verboseWarning, caption, out shouldProcessReason);
        }
    }

    public abstract class PSCmdlet : Cmdlet
    {
        private InvocationInfo invocation;
        public string ParameterSetName { get; internal set; }

        public InvocationInfo MyInvocation
        {
            get { return invocation ?? (invocation = new InvocationInfo { MyCommand = new CommandInfo { Name = GetType().Name }, BoundParameters = new Dictionary<string, object>() }); }
            internal set { invocation = value; }
        }
        public Host.PSHost Host { get { return null == engine ? null : engine.Host; } }

        public object GetVariableValue(string name)
        {
            return engine.GetVariableValue(name);
        }
    }

    /// <summary>
    /// Raised by ThrowTerminatingError; ends the command with its error record.
    /// </summary>
    public class PipelineStoppedException : Exception
    {
        public PipelineStoppedException(ErrorRecord errorRecord) : base(errorRecord.Exception.Message, errorRecord.Exception)
        {
            ErrorRecord = errorRecord;
        }
        public ErrorRecord ErrorRecord { get; private set; }
    }
}

namespace System.Management.Automation.Host
{
    /// <summary>
    /// PSHostUserInterface and PSHost are abstract in PowerShell; here they are concrete, and
    /// ReadLine reads standard input directly.
    /// </summary>
    public class PSHostUserInterface
    {
        public string ReadLine()
        {
            return Console.ReadLine();
        }
    }

    public class PSHost
    {
        public PSHost()
        {
            UI = new PSHostUserInterface();
        }
        public PSHostUserInterface UI { get; private set; }
    }
}

namespace System.Management.Automation.Runspaces
{
    /// <summary>
    /// The snap-ins a runspace loads. A snap-in is found by its name among the assemblies named in
    /// the PSSNAPIN_PATH environment variable (the host's registration).
    /// </summary>
    public class RunspaceConfiguration
    {
        internal readonly List<Reflection.Assembly> snapIns = new List<Reflection.Assembly>();

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            foreach (Reflection.Assembly assembly in Engine.RegisteredSnapIns())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (typeof(PSSnapIn).IsAssignableFrom(type) && !type.IsAbstract && ((PSSnapIn)Activator.CreateInstance(type)).Name == name)
                    {
                        snapIns.Add(assembly);
                        return new PSSnapInInfo { Name = name };
                    }
                }
            }
            throw new PSSnapInException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this computer.", name));
        }
    }

    public abstract class Runspace : IDisposable
    {
        public abstract void Open();
        public abstract void Close();
        public void Dispose() { Close(); }
        internal abstract RunspaceConfiguration Configuration { get; }
    }

    internal class LocalRunspace : Runspace
    {
        private readonly RunspaceConfiguration configuration;
        internal LocalRunspace(RunspaceConfiguration configuration) { this.configuration = configuration; }
        public override void Open() { }
        public override void Close() { }
        internal override RunspaceConfiguration Configuration { get { return configuration; } }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
        {
            return new LocalRunspace(runspaceConfiguration);
        }
    }

    /// <summary>
    /// Runs one typed command with the runspace's snap-ins and returns what it wrote.
    /// </summary>
    public class RunspaceInvoke : IDisposable
    {
        private readonly Runspace runspace;
        public RunspaceInvoke() : this(RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create())) { }
        public RunspaceInvoke(Runspace runspace) { this.runspace = runspace; }

        public Collection<PSObject> Invoke(string script)
        {
            IList errors;
            return Invoke(script, null, out errors);
        }

        /// <summary>
        /// What the command writes comes back; its errors come back in errors.
        /// </summary>
        public Collection<PSObject> Invoke(string script, IEnumerable input, out IList errors)
        {
            // The input argument never reaches the engine, so no cmdlet gets pipeline input,
            // unlike PowerShell.
            StringWriter errorText = new StringWriter();
            Engine engine = new Engine(runspace.Configuration.snapIns, Console.In, errorText);
            Collection<PSObject> results = new Collection<PSObject>();
            engine.Objects = results;
            engine.Invoke(script);
            // Errors come back as lines of the text the engine wrote, not as error objects, and
            // that text also holds prompts and the warning, verbose, debug and what-if lines; an
            // unknown command or a binding failure ends up here instead of being thrown as in
            // PowerShell.
            errors = new List<object>(errorText.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            return results;
        }

        public void Dispose() { }
    }
}
