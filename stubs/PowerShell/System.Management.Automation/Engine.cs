// Typed-command host of the PowerShell stand-in: loads snap-in assemblies, finds their [Cmdlet]
// classes, binds "-Name value", positional and switch arguments to [Parameter] properties (names,
// aliases and unique prefixes), asks for missing mandatory values, runs the cmdlet and prints what
// it writes. Common parameters: -Verbose, -Debug, -WhatIf, -Confirm[:$false].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;

namespace System.Management.Automation
{
    public sealed class Engine
    {
        /// <summary>
        /// Only these four names are known, and only in full: prefixes such as -Verb, the aliases
        /// -vb, -db, -wi and -cf and other common parameters such as -ErrorAction are not
        /// recognized, and -WhatIf and -Confirm are accepted even when SupportsShouldProcess is
        /// false, which PowerShell rejects.
        /// </summary>
        private static readonly string[] commonParameters = { "Verbose", "Debug", "WhatIf", "Confirm" };
        private readonly Dictionary<string, Type> commands = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private readonly TextReader input;
        private readonly TextWriter output;
        private Dictionary<string, object> bound = new Dictionary<string, object>();
        internal Collection<PSObject> Objects;
        internal Host.PSHost Host = new Host.PSHost();

        internal Engine(IEnumerable<Assembly> snapIns, TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output ?? Console.Out;
            foreach (Type type in snapIns.SelectMany(a => a.GetTypes()))
            {
                CmdletAttribute cmdlet = (CmdletAttribute)type.GetCustomAttributes(typeof(CmdletAttribute), false).FirstOrDefault();
                if (null != cmdlet && typeof(Cmdlet).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    commands[cmdlet.VerbName + "-" + cmdlet.NounName] = type;
                }
            }
        }

        /// <summary>
        /// powershell.exe snapin.dll... [-Command "typed command"]: without -Command, commands are
        /// read line by line from standard input. The exit code is 1 when the last command failed.
        /// </summary>
        public static int RunHost(string[] args)
        {
            int command = Array.FindIndex(args, a => a.Equals("-Command", StringComparison.OrdinalIgnoreCase));
            IEnumerable<string> paths = command < 0 ? args : args.Take(command);
            Engine engine = new Engine(paths.Select(p => Assembly.LoadFrom(p)).ToList(), Console.In, Console.Out);
            if (command >= 0)
            {
                return engine.Invoke(string.Join(" ", args.Skip(command + 1))) ? 0 : 1;
            }
            bool ok = true;
            while (true)
            {
                Console.Write("PS> ");
                string line = Console.ReadLine();
                if (null == line || line.Trim().Equals("exit", StringComparison.OrdinalIgnoreCase))
                {
                    return ok ? 0 : 1;
                }
                if (line.Trim().Length > 0)
                {
                    ok = engine.Invoke(line);
                }
            }
        }

        internal static IEnumerable<Assembly> RegisteredSnapIns()
        {
            string paths = Environment.GetEnvironmentVariable("PSSNAPIN_PATH") ?? string.Empty;
            return paths.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(p => Assembly.LoadFrom(p)).ToList();
        }

        /// <summary>
        /// Runs one typed command; false when it ended with an error.
        /// </summary>
        internal bool Invoke(string line)
        {
            List<Token> tokens = Tokenize(line);
            Type type;
            if (!commands.TryGetValue(tokens[0].Text, out type))
            {
                output.WriteLine("{0} : The term '{0}' is not recognized as the name of a cmdlet.", tokens[0].Text);
                return false;
            }
            PSCmdlet cmdlet = (PSCmdlet)Activator.CreateInstance(type);
            cmdlet.engine = this;
            cmdlet.CommandRuntime = new CommandRuntime(this, cmdlet);
            CmdletAttribute attribute = (CmdletAttribute)type.GetCustomAttributes(typeof(CmdletAttribute), false).First();
            string name = attribute.VerbName + "-" + attribute.NounName;
            bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            cmdlet.MyInvocation = new InvocationInfo { MyCommand = new CommandInfo { Name = name }, BoundParameters = bound, PipelinePosition = 1, PipelineLength = 1 };
            try
            {
                Bind(cmdlet, attribute, tokens.Skip(1).ToList());
                cmdlet.Run();
                return true;
            }
            catch (PipelineStoppedException stopped)
            {
                WriteErrorRecord(name, stopped.ErrorRecord);
            }
            catch (ParameterBindingException binding)
            {
                output.WriteLine("{0} : {1}", name, binding.Message);
            }
            return false;
        }

        internal void WriteObject(object value)
        {
            if (null != Objects)
            {
                Objects.Add(value as PSObject ?? new PSObject(value));
                return;
            }
            if (null == value || value is string || value.GetType().IsPrimitive)
            {
                output.WriteLine(value);
                return;
            }
            if (value is IEnumerable)
            {
                foreach (object item in (IEnumerable)value)
                {
                    WriteObject(item);
                }
                return;
            }
            PropertyInfo[] properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            int width = properties.Length == 0 ? 0 : properties.Max(p => p.Name.Length);
            output.WriteLine();
            foreach (PropertyInfo property in properties)
            {
                object propertyValue = property.GetValue(value, null);
                output.WriteLine("{0} : {1}", property.Name.PadRight(width), propertyValue is Array ? "{" + string.Join(", ", ((Array)propertyValue).Cast<object>()) + "}" : propertyValue);
            }
            output.WriteLine();
        }

        internal void WriteError(Cmdlet cmdlet, ErrorRecord record)
        {
            WriteErrorRecord(((PSCmdlet)cmdlet).MyInvocation.MyCommand.Name, record);
        }

        private void WriteErrorRecord(string name, ErrorRecord record)
        {
            output.WriteLine("{0} : {1}", name, record.Exception.Message);
            output.WriteLine("    + CategoryInfo          : {0}: ({1}) [{2}], {3}", record.Category, record.TargetObject, name, record.Exception.GetType().Name);
            output.WriteLine("    + FullyQualifiedErrorId : {0}", record.FullyQualifiedErrorId);
        }

        internal void WriteStream(string stream, string text)
        {
            // Warnings always print and verbose lines only with -Verbose, but with -Debug each
            // debug line is just printed, whereas Windows PowerShell 5.1 also asks whether to
            // continue.
            if ("Warning" == stream || IsSet(stream))
            {
                output.WriteLine("{0}: {1}", stream.ToUpperInvariant(), text);
            }
        }

        internal bool ShouldProcess(Cmdlet cmdlet, string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason reason)
        {
            reason = ShouldProcessReason.None;
            // Unlike PowerShell, no VERBOSE line is written under -Verbose, and the confirmation
            // offers only Yes and No, without Yes to All, No to All and Suspend.
            if (IsSet("WhatIf"))
            {
                output.WriteLine("What if: {0}", verboseDescription);
                reason = ShouldProcessReason.WhatIf;
                return false;
            }
            CmdletAttribute attribute = (CmdletAttribute)cmdlet.GetType().GetCustomAttributes(typeof(CmdletAttribute), false).First();
            bool ask = bound.ContainsKey("Confirm") ? IsSet("Confirm") : attribute.ConfirmImpact >= ConfirmImpact.High;
            if (!ask)
            {
                return true;
            }
            return Ask(caption, verboseWarning, "[Y] Yes  [N] No").StartsWith("Y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Asks the question and returns the answer typed: "Y" for an empty line, "N" at the end
        /// of the input.
        /// </summary>
        private string Ask(string caption, string query, string choices)
        {
            output.WriteLine();
            output.WriteLine(caption);
            output.WriteLine(query);
            output.Write(choices + "  (default is \"Y\"): ");
            string answer = (input.ReadLine() ?? "N").Trim();
            return answer.Length == 0 ? "Y" : answer;
        }

        /// <summary>
        /// The command runtime the host gives each cmdlet it starts.
        /// </summary>
        private sealed class CommandRuntime : ICommandRuntime
        {
            private readonly Engine engine;
            private readonly Cmdlet cmdlet;

            internal CommandRuntime(Engine engine, Cmdlet cmdlet)
            {
                this.engine = engine;
                this.cmdlet = cmdlet;
            }

            public Host.PSHost Host { get { return engine.Host; } }
            public PSTransactionContext CurrentPSTransaction { get { return null; } }
            public void WriteDebug(string text) { engine.WriteStream("Debug", text); }
            public void WriteError(ErrorRecord errorRecord) { engine.WriteError(cmdlet, errorRecord); }
            public void WriteObject(object sendToPipeline) { engine.WriteObject(sendToPipeline); }
            public void WriteProgress(ProgressRecord progressRecord) { }
            public void WriteProgress(long sourceId, ProgressRecord progressRecord) { }
            public void WriteVerbose(string text) { engine.WriteStream("Verbose", text); }
            public void WriteWarning(string text) { engine.WriteStream("Warning", text); }
            public void WriteCommandDetail(string text) { }
            public bool TransactionAvailable() { return false; }
            public void ThrowTerminatingError(ErrorRecord errorRecord) { throw new PipelineStoppedException(errorRecord); }

            public void WriteObject(object sendToPipeline, bool enumerateCollection)
            {
                IEnumerable items = sendToPipeline as IEnumerable;
                foreach (object item in enumerateCollection && null != items && !(sendToPipeline is string) ? items : new[] { sendToPipeline })
                {
                    engine.WriteObject(item);
                }
            }

            public bool ShouldProcess(string target)
            {
                return ShouldProcess(target, ((PSCmdlet)cmdlet).MyInvocation.MyCommand.Name);
            }

            public bool ShouldProcess(string target, string action)
            {
                string description = string.Format("Performing the operation \"{0}\" on target \"{1}\".", action, target);
                return ShouldProcess(description, "Are you sure you want to perform this action?" + Environment.NewLine + description, "Confirm");
            }

            public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption)
            {
                ShouldProcessReason reason;
                return ShouldProcess(verboseDescription, verboseWarning, caption, out reason);
            }

            public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason shouldProcessReason)
            {
                return engine.ShouldProcess(cmdlet, verboseDescription, verboseWarning, caption, out shouldProcessReason);
            }

            public bool ShouldContinue(string query, string caption)
            {
                return engine.Ask(caption, query, "[Y] Yes  [N] No").StartsWith("Y", StringComparison.OrdinalIgnoreCase);
            }

            public bool ShouldContinue(string query, string caption, ref bool yesToAll, ref bool noToAll)
            {
                if (yesToAll || noToAll)
                {
                    return yesToAll;
                }
                string answer = engine.Ask(caption, query, "[Y] Yes  [A] Yes to All  [N] No  [L] No to All").ToUpperInvariant();
                yesToAll = answer == "A";
                noToAll = answer == "L";
                return yesToAll || answer.StartsWith("Y");
            }
        }

        internal object GetVariableValue(string name)
        {
            // Only VerbosePreference is known, derived from -Verbose; any other name gives null
            // instead of the session's value.
            return name.Equals("VerbosePreference", StringComparison.OrdinalIgnoreCase)
                ? (IsSet("Verbose") ? ActionPreference.Continue : ActionPreference.SilentlyContinue)
                : null;
        }

        private bool IsSet(string commonParameter)
        {
            object value;
            return bound.TryGetValue(commonParameter, out value) && ((SwitchParameter)value).IsPresent;
        }

        private class Parameter
        {
            public PropertyInfo Property;
            public ParameterAttribute[] Attributes;
            public string[] Names;
            public bool InSet(string set) { return Attributes.Any(a => a.ParameterSetName == set || a.ParameterSetName == ParameterAttribute.AllParameterSets); }
        }

        private void Bind(PSCmdlet cmdlet, CmdletAttribute attribute, List<Token> tokens)
        {
            // ValueFromPipeline and ValueFromPipelineByPropertyName are ignored: arguments come
            // only from the typed line.
            List<Parameter> parameters = cmdlet.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.IsDefined(typeof(ParameterAttribute), true))
                .Select(p => new Parameter
                {
                    Property = p,
                    Attributes = (ParameterAttribute[])p.GetCustomAttributes(typeof(ParameterAttribute), true),
                    Names = new[] { p.Name }.Concat(p.GetCustomAttributes(typeof(AliasAttribute), true).Cast<AliasAttribute>().SelectMany(a => a.AliasNames)).ToArray(),
                }).ToList();

            List<Token> positional = new List<Token>();
            Dictionary<Parameter, Token> named = new Dictionary<Parameter, Token>();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (!token.IsParameterName)
                {
                    positional.Add(token);
                    continue;
                }
                string common = commonParameters.FirstOrDefault(c => c.Equals(token.Text, StringComparison.OrdinalIgnoreCase));
                if (null != common)
                {
                    bound[common] = new SwitchParameter(null == token.Value || IsTrue(token.Value));
                    continue;
                }
                Parameter parameter = Find(parameters, token.Text);
                bool isSwitch = parameter.Property.PropertyType == typeof(SwitchParameter) || parameter.Property.PropertyType == typeof(bool);
                if (null == token.Value && !isSwitch)
                {
                    if (i + 1 >= tokens.Count)
                    {
                        throw new ParameterBindingException(string.Format("Missing an argument for parameter '{0}'.", parameter.Property.Name));
                    }
                    token.Value = tokens[++i];
                }
                named[parameter] = token;
            }

            List<string> sets = named.Keys.SelectMany(p => p.Attributes.Select(a => a.ParameterSetName)).Where(s => s != ParameterAttribute.AllParameterSets).Distinct().ToList();
            List<string> candidates = sets.Where(s => named.Keys.All(p => p.InSet(s))).ToList();
            if (sets.Count > 0 && candidates.Count == 0)
            {
                throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.");
            }
            string set = candidates.Contains(attribute.DefaultParameterSetName) || candidates.Count == 0 ? attribute.DefaultParameterSetName : candidates[0];
            set = set ?? ParameterAttribute.AllParameterSets;
            cmdlet.ParameterSetName = set;

            foreach (KeyValuePair<Parameter, Token> pair in named)
            {
                Set(cmdlet, pair.Key, pair.Value.Value);
            }
            List<Parameter> byPosition = parameters.Where(p => !named.ContainsKey(p) && p.InSet(set))
                .Select(p => new { p, position = p.Attributes.Max(a => a.Position) }).Where(x => x.position >= 0)
                .OrderBy(x => x.position).Select(x => x.p).ToList();
            if (positional.Count > byPosition.Count)
            {
                throw new ParameterBindingException(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", positional[byPosition.Count].Text));
            }
            for (int i = 0; i < positional.Count; i++)
            {
                Set(cmdlet, byPosition[i], positional[i]);
            }

            // A missing mandatory value is one line of input taken as a single quoted value, so an
            // array gets one element; PowerShell prints a heading and reads array elements line by
            // line until an empty line.
            foreach (Parameter missing in parameters.Where(p => !bound.ContainsKey(p.Property.Name) && p.Attributes.Any(a => a.Mandatory && (a.ParameterSetName == set || a.ParameterSetName == ParameterAttribute.AllParameterSets))))
            {
                output.Write("{0}: ", missing.Property.Name);
                Set(cmdlet, missing, new Token { Text = input.ReadLine() ?? string.Empty, Quoted = true });
            }
        }

        private static Parameter Find(List<Parameter> parameters, string name)
        {
            List<Parameter> exact = parameters.Where(p => p.Names.Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase))).ToList();
            List<Parameter> prefix = parameters.Where(p => p.Names.Any(n => n.StartsWith(name, StringComparison.OrdinalIgnoreCase))).ToList();
            List<Parameter> found = exact.Count > 0 ? exact : prefix;
            if (found.Count != 1)
            {
                throw new ParameterBindingException(string.Format(found.Count == 0 ? "A parameter cannot be found that matches parameter name '{0}'." : "Parameter cannot be processed because the parameter name '{0}' is ambiguous.", name));
            }
            return found[0];
        }

        private void Set(PSCmdlet cmdlet, Parameter parameter, Token token)
        {
            PropertyInfo property = parameter.Property;
            object value = Convert(property, token);
            foreach (ValidateArgumentsAttribute validate in property.GetCustomAttributes(typeof(ValidateArgumentsAttribute), true))
            {
                try
                {
                    validate.Check(value);
                }
                catch (ValidationMetadataException e)
                {
                    throw new ParameterBindingException(string.Format("Cannot validate argument on parameter '{0}'. {1}", property.Name, e.Message));
                }
            }
            property.SetValue(cmdlet, value, null);
            bound[property.Name] = value;
        }

        private object Convert(PropertyInfo property, Token token)
        {
            Type type = property.PropertyType;
            if (type == typeof(SwitchParameter))
            {
                return new SwitchParameter(null == token || IsTrue(token));
            }
            if (type == typeof(bool))
            {
                return null == token || IsTrue(token);
            }
            // $null is the only variable recognized; any other $name binds as literal text.
            if (!token.Quoted && token.Text.Equals("$null", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            if (type == typeof(PSCredential))
            {
                output.Write("Password for user {0}: ", token.Text);
                SecureString password = new SecureString();
                foreach (char c in input.ReadLine() ?? string.Empty)
                {
                    password.AppendChar(c);
                }
                return new PSCredential(token.Text, password);
            }
            // A quoted token is never split, so "a","b" binds as the single element a,b where
            // PowerShell gives two.
            string[] items = token.Quoted ? new[] { token.Text } : token.Text.Split(',');
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(ConvertOne(type.GetElementType(), items[i], property), i);
                }
                return array;
            }
            return ConvertOne(type, token.Text, property);
        }

        private static object ConvertOne(Type type, string text, PropertyInfo property)
        {
            try
            {
                // Convert.ChangeType with the invariant culture rejects forms PowerShell's own
                // conversions accept, such as 0x10 for an integer.
                return type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new ParameterBindingException(string.Format("Cannot convert value '{0}' of parameter '{1}' to type {2}. {3}", text, property.Name, type.Name, e.Message));
            }
        }

        private static bool IsTrue(Token token)
        {
            return !token.Text.Equals("$false", StringComparison.OrdinalIgnoreCase) && token.Text != "0";
        }

        private class Token
        {
            public string Text;
            public bool Quoted;
            public bool IsParameterName;
            public Token Value;
        }

        /// <summary>
        /// Words, 'single' or "double" quoted strings, and -Name or -Name:value parameter names.
        /// </summary>
        private static List<Token> Tokenize(string line)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                StringBuilder text = new StringBuilder();
                bool quoted = false;
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                {
                    char c = line[i++];
                    if (c == '"' || c == '\'')
                    {
                        quoted = true;
                        int end = line.IndexOf(c, i);
                        end = end < 0 ? line.Length : end;
                        text.Append(line, i, end - i);
                        i = Math.Min(end + 1, line.Length);
                    }
                    else
                    {
                        text.Append(c);
                    }
                }
                string word = text.ToString();
                Token token = new Token { Text = word, Quoted = quoted };
                // There is no escape character and no variable expansion in double quotes; a word
                // holding a quote anywhere is never a parameter name, so -Path:"C:\x" becomes a
                // positional argument, unlike PowerShell.
                if (!quoted && word.Length > 1 && word[0] == '-' && char.IsLetter(word[1]))
                {
                    int colon = word.IndexOf(':');
                    token.IsParameterName = true;
                    token.Text = colon < 0 ? word.Substring(1) : word.Substring(1, colon - 1);
                    token.Value = colon < 0 ? null : new Token { Text = word.Substring(colon + 1) };
                }
                tokens.Add(token);
            }
            return tokens;
        }
    }

    public class ParameterBindingException : Exception
    {
        public ParameterBindingException(string message) : base(message) { }
    }
}
