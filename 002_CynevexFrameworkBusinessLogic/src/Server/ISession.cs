using System.Collections;
using System.ServiceModel;
using Cynevex.Framework.Core.Attributes;
using Cynevex.Framework.Core.Interfaces;

namespace Cynevex.Framework.BusinessLogic.Server
{
	/// <summary>
	/// Service contract for logging users on and off.
	/// </summary>
	[ServiceContract]
	public interface ISession : IBusinessLogicObject
	{
		/// <summary>
		/// Logs on the anonymous or the Windows user; there is no session to check yet.
		/// </summary>
		[OperationContract]
		[OverrideSecurity( "A log on has no session yet" )]
		void UserIntegratedLogOn( string applicationName, string clientMachineOrIP, string clientAccount, string clientCookie, out Entities.Session session, out Hashtable fnPermissions );

		/// <summary>
		/// Logs on a user by name and password; there is no session to check yet.
		/// </summary>
		[OperationContract]
		[OverrideSecurity( "A log on has no session yet" )]
		void UserLogOn( string applicationName, string userName, string password, string clientMachineOrIP, string clientAccount, string clientCookie, out Entities.Session session, out Hashtable fnPermissions );

		/// <summary>
		/// Logs off the session.
		/// </summary>
		[OperationContract]
		void UserLogOff( Entities.Session session );
	}
}
