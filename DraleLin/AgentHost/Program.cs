using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.ServiceModel.Web;
using System.Threading;

namespace DraleLin
{
	/// <summary>
	/// Mivenor.Dp.Agent.Host.exe: hosts the agent's REST service at /MivenorDataProtectionAgent/
	/// on the port of the service's settings (TDPA_PORT), with Basic credentials checked by the
	/// service's validator and its authorization policy, until the process is stopped.
	/// </summary>
	class AgentHost
	{
		static void Main(string[] args)
		{
			int port = new HostConfiguration().GetServicePort(SupConst.kDataProtectionServiceName);
			Uri baseAddress = new Uri(string.Format("http://localhost:{0}/{1}/", port, SupConst.kDataProtectionServiceName));

			// The web binding with Basic credentials, built from its elements: Mono's WebHttpBinding
			// ignores the client credential type.
			CustomBinding binding = new CustomBinding(new EmptyBodyAsJsonEncodingBindingElement(), new HttpTransportBindingElement { AuthenticationScheme = AuthenticationSchemes.Basic, ManualAddressing = true });

			WebServiceHost host = new WebServiceHost(typeof(MivenorSnapshotService), baseAddress);
			host.AddServiceEndpoint(typeof(IMivenorSnapshotSvcV2), binding, string.Empty).Behaviors.Add(new WebHttpBehavior());
			host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;
			host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new MivenorUserNamePasswordValidator();
			// .NET adds the credentials to the service's behaviors when they are first read; Mono does not.
			if (null == host.Description.Behaviors.Find<ServiceCredentials>())
			{
				host.Description.Behaviors.Add(host.Credentials);
			}
			host.Authorization.PrincipalPermissionMode = PrincipalPermissionMode.Custom;
			host.Authorization.ExternalAuthorizationPolicies = new ReadOnlyCollection<IAuthorizationPolicy>(new IAuthorizationPolicy[] { new MivenorAuthorizationPolicy() });
			host.Open();
			Console.WriteLine("{0} is listening at {1}", SupConst.kDataProtectionServiceName, baseAddress);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
