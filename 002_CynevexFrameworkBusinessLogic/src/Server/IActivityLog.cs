using System.ServiceModel;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Interfaces;

namespace Cynevex.Framework.BusinessLogic.Server
{
	/// <summary>
	/// Service contract for writing the activity log.
	/// </summary>
	[ServiceContract]
	public interface IActivityLog : IBusinessLogicObject
	{
		/// <summary>
		/// Writes an activity of the session on the security object.
		/// </summary>
		[OperationContract]
		void WriteActivity( Entities.Session session, SecurityObjectFlags soDirection, ActivityLogType logType, string securityObject );
	}
}
