/*
 * Records activity entries for sessions, one database transaction per entry. WriteActivity
 * resolves the security object's id, asks WriteActivityEnabled whether the object's flags match
 * the requested direction, then adds one GO_ActivityLog row and commits. Both steps first try the
 * session's SessionAcl in the shared cache, under the session id followed by "SecurityObjects",
 * and fall back to a database lookup by name. Any failure while writing rolls the transaction back
 * and rethrows. A failure while checking the flags only logs a warning.
 */
using System;
using System.Text;
using Cynevex.Framework.DataAccess.Server;
using Cynevex.Framework.Entities;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Core.Utilities.Helpers;
using Cynevex.Framework.Core.Utilities.Logging;
using Cynevex.Framework.Entities.Server;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Diagnostics;
using System.Globalization;

namespace Cynevex.Framework.BusinessLogic.Server
{
	public class ActivityLog : Base, IActivityLog
	{
		#region FIELDS

		/// <summary>
		/// Null until the ActivityDAL property first creates it, and released in Dispose.
		/// </summary>
		private IActivity _activityDAL;

		#endregion

		#region CONSTRUCTORS

		public ActivityLog()
		{
		}

		#endregion

		#region METHODS

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Clearing the field means a later ActivityDAL read would create a new data access
				// object.
				if ( _activityDAL != null )
				{
					_activityDAL.Dispose();
					_activityDAL = null;
				}
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Gets initilized ActivityDAL.
		/// </summary>
		private IActivity ActivityDAL
		{
			get
			{
				// The data access object is loaded by assembly and type name with the framework
				// connection string, then reused. BeginTransaction, the lookups, the update and
				// commit or rollback therefore all go through the same object.
				if ( _activityDAL == null )
					_activityDAL = this.GetDataAccessObject<IActivity>( "Cynevex.Framework.DataAccess", "Cynevex.Framework.DataAccess.Server.Activity", FrameworkSettings.ConnectionString );
				return _activityDAL;
			}
		}

		public void WriteActivity( Entities.Session session, SecurityObjectFlags soDirection, ActivityLogType logType, string securityObject )
		{
			IDbTransaction transaction = null;
			Guid sessionId = Guid.Empty;
			Guid securityId = Guid.Empty;
			string param = String.Empty;
			SessionAcl sessionAcl = null;

			if ( session == null )
				throw new ArgumentNullException( "session" );

			try
			{
				using ( DSActivityLog ds = new DSActivityLog() )
				{
					transaction = ActivityDAL.BeginTransaction();

					sessionId = session.SessionId;

					// Security object ids come from the cached ACL only when it exists and grants
					// the object. Otherwise the id is looked up by name inside the open
					// transaction.
					sessionAcl = Caching.GetItem<SessionAcl>( String.Format(CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId.ToString() ) );
					if ( sessionAcl != null && sessionAcl.CanAccess( securityObject ) )
					{
						securityId = sessionAcl.GetSOPermission( securityObject ).SecurityObjectId;
					} else {
						securityId = ActivityDAL.GetIdSecurityObjectFromName( securityObject, transaction );
					}

					// param stays an empty string unless the flags match soDirection, so the row
					// is still written, just without the XML payload.
					if ( this.WriteActivityEnabled( session, securityObject, soDirection, transaction ) == true )
						param = ExtractMethodInformation( securityObject );

					// Guid.Empty means the name was not found. The throw goes to the catch below,
					// which rolls back.
					if ( securityId != Guid.Empty )
					{
						ds.GO_ActivityLog.AddGO_ActivityLogRow( Guid.NewGuid(), sessionId, securityId, DateTime.Now,( int )logType, param );
						ActivityDAL.UpdateActivityLog( ds.GO_ActivityLog, transaction );
					}
					else
						throw new InvalidOperationException( String.Format( CultureInfo.InvariantCulture, "Activity log entry has not been created! Security object name '{0}' or session id '{1}' not found in database. Parameters: {2}", securityObject, sessionId, param ) );

					ActivityDAL.CommitTransaction( ref transaction );
				}
			}
			catch
			{
				// Rolls back and rethrows the original exception unchanged, so callers see the
				// real cause.
				ActivityDAL.RollbackTransaction( ref transaction );

				throw;
			}
			finally
			{

				sessionAcl = null;
			}
		}

		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Assume activity writing is disabled if you cannot get it from database and log a warning on all exceptions." )]
		private bool WriteActivityEnabled( Entities.Session session, string securityObject, SecurityObjectFlags flag, IDbTransaction transaction )
		{
			SessionAcl sessionAcl = null;
			int securityFlags = 0;

			try {
				int result = 0;

				sessionAcl = Caching.GetItem<SessionAcl>( String.Format( CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId.ToString() ) );
				if ( sessionAcl != null && sessionAcl.CanAccess( securityObject ) )
				{
					securityFlags = sessionAcl.GetSOPermission( securityObject ).Flags;
				} else {
					securityFlags = ActivityDAL.GetIdSecurityObjectFlagsFromName( securityObject, transaction );
				}

				// Any shared bit enables writing. For example, flags 6 (binary 110) with a
				// direction of 2 give 2, so the result is true; with a direction of 1 they give 0,
				// so it is false.
				result = securityFlags & ( int )flag;

				return result > 0;
			} catch ( Exception ex ) {
				ex.ToLog( "Failed to check if activity writing is enabled", TraceEventType.Warning );
				return false;
			} finally {
			
				sessionAcl = null;
			}
		}

		/// <summary>
		/// For "Orders.Save" the result is the UTF-8 XML declaration followed by
		/// &lt;Orders.Save&gt;&lt;/Orders.Save&gt;. The name is inserted as given.
		/// </summary>
		private static string ExtractMethodInformation( string methodName )
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			sb.AppendFormat("<{0}>", methodName);
			sb.AppendFormat("</{0}>", methodName);

			return sb.ToString();
		}

		#endregion
	}
}
