using System;
using System.Linq;
using System.Security.Principal;

namespace DraleLin
{
	/// <summary>
	/// Every caller gets the same single role, "MivenorSvcUser", whatever identity is passed in.
	/// </summary>
	public class MivenorPrincipal : IPrincipal
	{
		private IIdentity _identity;
		private string[] _roles;

		public MivenorPrincipal( IIdentity identity )
		{
			this._identity = identity;
			this.LoadUsersRoles();
		}

		private void LoadUsersRoles()
		{
			_roles = new string[] { "MivenorSvcUser" };
		}

		#region IPrincipal Members

		public IIdentity Identity
		{
			get
			{
				return this._identity;
			}
		}

		/// <summary>
		/// Uses default string equality, so role names must match exactly, including case.
		/// </summary>
		public bool IsInRole( string role )
		{
			if( _roles.Contains( role ) )
				return true;
			else
				return false;
		}

		public string[] Roles
		{
			get
			{
				return this._roles;
			}
		}
		#endregion //interface IPrincipal
	}	// class
}	// namespace
