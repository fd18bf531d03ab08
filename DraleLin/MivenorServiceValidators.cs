using System;
using System.Security.Principal;
using System.IdentityModel.Policy;
using System.Collections.Generic;
using System.ServiceModel;
using System.IdentityModel.Selectors;

namespace DraleLin
{
	/// <summary>
	/// This class will perform the authorization functions required for each service request
	/// </summary>
	public class MivenorAuthorizationPolicy : IAuthorizationPolicy
	{
		/// <summary>
		/// Unique per policy instance, as the interface's Id requires.
		/// </summary>
		private readonly string _id = Guid.NewGuid().ToString();

		#region IAuthorizationComponent Members
		/// <summary>
		/// Replaces the principal for the call with one holding the fixed role. Returning true
		/// tells WCF this policy needs no further evaluation.
		/// </summary>
		public bool Evaluate( EvaluationContext evaluationContext, ref object state )
		{
			IIdentity clientIdentity = this.GetClientIdentity( evaluationContext );
			evaluationContext.Properties["Principal"] = new MivenorPrincipal( clientIdentity );
			return true;
		}

		/// <summary>
		/// Only the first identity is used. A missing or empty identity list throws, so the call is
		/// not authorized.
		/// </summary>
		private IIdentity GetClientIdentity( EvaluationContext evaluationContext )
		{
			object obj;
			if ( !evaluationContext.Properties.TryGetValue( "Identities", out obj ) )
				throw new System.Exception( "No Identity found" );
			IList<IIdentity> identities = obj as IList<IIdentity>;
			if ( ( identities == null ) || ( identities.Count <= 0 ) )
				throw new System.Exception( "No Identity found" );
			return identities[0];
		}

		#endregion

		#region IAuthorizationPolicy Members

		public System.IdentityModel.Claims.ClaimSet Issuer
		{
			get { return System.IdentityModel.Claims.ClaimSet.System; }
		}

		public string Id
		{
			get { return this._id; }
		}

		#endregion //interface IAuthorizationPolicy Members
	} //class

	/// <summary>
	/// Validates the username and password passed for the call
	/// </summary>
	class MivenorUserNamePasswordValidator : UserNamePasswordValidator
	{
		/// <summary>
		/// verify the password
		/// </summary>
		public override void Validate( string userName, string password )
		{
			// The non-short-circuit | evaluates both checks. A null or empty value in either
			// rejects the call.
			if ( string.IsNullOrEmpty( userName ) | string.IsNullOrEmpty( password ) )
				throw new ArgumentNullException();

			// The account is the service's setting. The user name is compared without regard to
			// case; the password comparison below is case-sensitive.
			System.Net.NetworkCredential account = new HostConfiguration().GetServiceCredentials( HostConfiguration.REGKEY_TS_TDPA );
			if ( string.Compare( userName, account.UserName, true ) != 0 )
			{
				throw new FaultException( "Unknown Username passed for service request" );
			}

			if ( string.Compare( password, account.Password, false ) != 0 )
			{
				throw new FaultException( "Unknown Incorrect password for service request" );
			}
		}
	} //class
}
