/*
 * Authenticates users and manages their server sessions. UserIntegratedLogOn handles the
 * Windows-integrated and anonymous modes, and the public UserLogOn handles database credentials.
 * Each opens a transaction, requires exactly one matching user row, checks the user's flags and
 * then calls the private UserLogOn. That method resolves the application, ends the user's earlier
 * sessions, builds the functionality and security-object permission tables, hashes them into the
 * session, writes a GO_SessionLog row and caches a SessionAcl under the session id followed by
 * "SecurityObjects". The caller then commits. UserLogOff deletes the row, commits and then evicts
 * and disposes the cached ACL. GetActiveSessionAcl rebuilds an ACL from the database without
 * caching it.
 */
using System;
using System.Collections;
using System.Data;
using System.Security.Principal;
using System.ServiceModel;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Core.Utilities.Cryptography;
using Cynevex.Framework.Core.Utilities.Helpers;
using Cynevex.Framework.DataAccess.Server;
using Cynevex.Framework.Entities;
using Cynevex.Framework.Entities.Server;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Text;

namespace Cynevex.Framework.BusinessLogic.Server
{
	public class Session : Base, ISession, IBusinessLogicObject
	{
		#region FIELDS

		/// <summary>
		/// Null until the SessionDAL property first creates it, and released in Dispose.
		/// </summary>
		private DataAccess.Server.ISession _sessionDAL;

		#endregion

		#region CONSTRUCTORS

		public Session(): base()
		{

		}

		#endregion

		#region METHODS

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( _sessionDAL != null )
				{
					_sessionDAL.Dispose();
					_sessionDAL = null;
				}
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Gets the Session DAL
		/// </summary>
		private DataAccess.Server.ISession SessionDAL
		{
			get
			{
				// Created once per instance by assembly and type name with the framework
				// connection string. All later calls reuse the same object.
				if ( _sessionDAL == null )
					_sessionDAL = this.GetDataAccessObject<DataAccess.Server.ISession>( "Cynevex.Framework.DataAccess", "Cynevex.Framework.DataAccess.Server.Session", FrameworkSettings.ConnectionString );
				return _sessionDAL;
			}
		}

		/// <summary>
		/// Authenticates user using windows identity.
		/// </summary>
		/// <param name="applicationName"></param>
		/// <param name="clientMachineOrIP"></param>
		/// <param name="clientAccount"></param>
		/// <param name="clientCookie"></param>
		/// <param name="session"></param>
		/// <param name="fnPermissions"></param>
		/// <exception cref="System.UnauthorizedAccessException">
		/// <list type="bullet">
		/// <item>
		/// <description>Invalid username or password!</description>
		/// </item>
		///	<item>
		///	<description>Invalid application name!</description>
		///	</item>
		/// </list>
		/// </exception>
		[SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is added to the cache so it can't be disposed" )]
		public void UserIntegratedLogOn(
			string applicationName, string clientMachineOrIP, string clientAccount, string clientCookie, 
			out Entities.Session session, out Hashtable fnPermissions )
		{
			DSSession ds = null;
			DSSession.GO_UserRow dr = null;
			User user = null;
			IDbTransaction transaction = null;
			int result = 0;

			try
			{
				ds = new DSSession();

				// The lines below read _sessionDAL directly. It is non-null only because this
				// SessionDAL call ran first, so keep this call first.
				transaction = SessionDAL.BeginTransaction();

				// Only WindowsIntegrated and Anonymous are handled. For any other setting, result
				// stays 0 and the call fails with "Invalid username or password!".
				if ( FrameworkSettings.UserAuthenticationType == UserAuthenticationType.WindowsIntegrated )
				{
					string password = String.Empty;
					string username;
					WindowsIdentity identity;
					// Inside a WCF operation the caller's Windows identity is used; outside one,
					// the identity of the running process is used.
					if ( OperationContext.Current != null )
						identity = ServiceSecurityContext.Current.WindowsIdentity;
					else
						identity = WindowsIdentity.GetCurrent();

					if ( identity == null )
						throw new InvalidOperationException( "The caller cannot be mapped to a Windows Identity" );
					username = identity.Name;

					// The Windows account name goes through the case-insensitive lookup with an
					// empty password.
					result = _sessionDAL.CaseInsensitiveLogOn( username, password, ds.GO_User, transaction );
				}
				else if ( FrameworkSettings.UserAuthenticationType == UserAuthenticationType.Anonymous )
				{
					result = _sessionDAL.AnonymousLogOn( ds.GO_User, transaction );
				}

				// The DAL result is taken as the number of matching user rows. Exactly one is
				// required; 0 and 2 or more raise different errors.
				if ( result < 1 )
					throw new UnauthorizedAccessException( "Invalid username or password!" );
				if ( result > 1 )
					throw new UnauthorizedAccessException( "Duplicate user in database!" );

				dr = ds.GO_User[0];

				user = new User( dr.ID_User, dr.FirstName, dr.LastName, dr.Username, dr.IsEmailNull() ? String.Empty : dr.Email, dr.IsDescriptionNull() ? String.Empty : dr.Description, dr.Flags );

				// Anonymous mode accepts only a row carrying the AnonymousUser bit, and integrated
				// mode only a row carrying SupportsWindowsIntegratedLogin.
				if ( FrameworkSettings.UserAuthenticationType == UserAuthenticationType.Anonymous && ( dr.Flags & ( int )UserFlags.AnonymousUser ) != ( int )UserFlags.AnonymousUser )
					throw new InvalidOperationException( "Can't login as anonymous user!" );
				if ( FrameworkSettings.UserAuthenticationType == UserAuthenticationType.WindowsIntegrated	&& ( dr.Flags & ( int )UserFlags.SupportsWindowsIntegratedLogin ) != ( int )UserFlags.SupportsWindowsIntegratedLogin )
					throw new InvalidOperationException( "The user does not support windows integrated authentication!" );

				// The shared logon works on this transaction but does not commit. Committing here
				// makes the ended sessions and the new session row final together.
				this.UserLogOn( applicationName, user, dr.Flags, clientMachineOrIP, clientAccount, clientCookie, transaction, out session, out fnPermissions );

				SessionDAL.CommitTransaction( ref transaction );
			}
			catch
			{
				// Any failure, including one thrown inside the shared logon, undoes all its
				// database work before rethrowing.
				SessionDAL.RollbackTransaction( ref transaction );

				throw;
			}
			finally
			{
				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}
		}

		/// <summary>
		/// Authenticates user using ISFramework authentication type. 
		/// </summary>
		/// <param name="applicationName">Application to which store information about session</param>
		/// <param name="clientMachineOrIP">IP or machine name where is client</param>
		/// <param name="clientAccount">Machine user that has initiated login</param>
		/// <param name="clientCookie">Inside information stored in client's app</param>
		/// <param name="userName">User name</param>
		/// <param name="password">User password</param>
		/// <param name="session">Returned session information</param>
		/// <param name="fnPermissions">Returned aliases of accessible functionalities</param>
		/// <exception cref="System.UnauthorizedAccessException">
		/// <list type="bullet">
		/// <item>
		/// <description>Invalid username or password!</description>
		/// </item>
		///	<item>
		///	<description>Invalid application name!</description>
		///	</item>
		/// </list>
		/// </exception>
		[SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is added to the cache so it can't be disposed" )]
		[SuppressMessage( "Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ISFramework" )]
		public void UserLogOn( string applicationName, string userName, string password, string clientMachineOrIP, string clientAccount, string clientCookie, out Entities.Session session, out Hashtable fnPermissions )
		{
			DSSession ds = null;
			DSSession.GO_UserRow dr = null;
			User user = null;
			IDbTransaction transaction = null;

			try
			{
				transaction = SessionDAL.BeginTransaction();

				ds = new DSSession();

				int result = 0;

				// IgnoreUserNameCase chooses the lookup. Either way, the count is checked as in
				// the integrated path.
				if ( FrameworkSettings.IgnoreUserNameCase )
					result = _sessionDAL.CaseInsensitiveLogOn( userName, password, ds.GO_User, transaction );
				else
					result = _sessionDAL.LogOn( userName, password, ds.GO_User, transaction );

				if ( result < 1 )
					throw new UnauthorizedAccessException( "Invalid username or password!" );
				if ( result > 1 )
					throw new UnauthorizedAccessException( "Duplicate user in database!" );

				dr = ds.GO_User[0];

				user = new User( dr.ID_User, dr.FirstName, dr.LastName, dr.Username, dr.IsEmailNull() ? String.Empty : dr.Email, dr.IsDescriptionNull() ? String.Empty : dr.Description, dr.Flags );

				// This check runs after the credential lookup. Under another authentication type,
				// wrong credentials still report "Invalid username or password!" first.
				if ( FrameworkSettings.UserAuthenticationType != UserAuthenticationType.Database )
					throw new InvalidOperationException( "The method supports only ISFramework authentication type!" );

				// A row carrying either the anonymous or the integrated flag is refused on the
				// database-credentials path.
				if ( ( dr.Flags & ( int )UserFlags.AnonymousUser ) == ( int )UserFlags.AnonymousUser || ( dr.Flags & ( int )UserFlags.SupportsWindowsIntegratedLogin ) == ( int )UserFlags.SupportsWindowsIntegratedLogin )
					throw new InvalidOperationException( "The user does not support ISFramework type login!" );

				this.UserLogOn( applicationName, user, dr.Flags, clientMachineOrIP, clientAccount, clientCookie, transaction, out session, out fnPermissions );

				SessionDAL.CommitTransaction( ref transaction );
			}
			catch
			{
				SessionDAL.RollbackTransaction( ref transaction );

				throw;
			}
			finally
			{
				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}
		}

		/// <summary>
		/// Logs off user using sessionID stored in database.
		/// </summary>
		/// <param name="session">GUID value identifies session</param>
		/// <exception cref="System.UnauthorizedAccessException">
		/// <list type="bullet">
		/// <item>
		/// <description>Session not found!</description>
		/// </item>
		///	</list>
		/// </exception>
		/// <exception cref="System.ArgumentNullException">
		/// <item>
		/// <description>Parameter 'session' can not be null!</description>
		/// </item>
		/// </exception>
		public void UserLogOff( Entities.Session session )
		{
			DSSession ds = null;
			IDbTransaction transaction = null;

			try
			{
				int result = 0;
				int deleted = 0;

				if ( session == null )
					throw new ArgumentNullException( "session", "Parameter 'session' can not be null!" );

				ds = new DSSession();

				transaction = SessionDAL.BeginTransaction();

				// An unknown session id gives a count below 1 and is rejected before anything is
				// deleted.
				result = SessionDAL.SelectSessionLog( session.SessionId, ds.GO_SessionLog, transaction );
				if ( result < 1 )
					throw new UnauthorizedAccessException( "Session not found or already closed!" );

				// Every row found is marked deleted, but the update must report exactly one
				// affected row. Any other count is treated as a missing or closed session and
				// rolled back.
				for ( int i = 0; i < ds.GO_SessionLog.Count; i++ )
				{
					ds.GO_SessionLog[i].Delete();
				}

				deleted = SessionDAL.UpdateSessionLog( ds.GO_SessionLog, transaction );
				if ( deleted != 1 )
					throw new UnauthorizedAccessException( "Session not found or already closed!" );

				SessionDAL.CommitTransaction( ref transaction );

				// The cache is touched only after the commit succeeds, so a failed logoff leaves
				// the session's cached ACL in place.
				String cacheKey = String.Format(CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId.ToString() );
				// The item is read before removal so it can still be disposed after it leaves the
				// cache.
				SessionAcl item = Caching.GetItem<SessionAcl>( cacheKey );
				Caching.RemoveItem( cacheKey );

				if ( item != null )
				{
					item.Dispose();
					item = null;
				}
			}
			catch
			{
				SessionDAL.RollbackTransaction( ref transaction );

				throw;
			}
			finally
			{
				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}
		}

		/// <summary>
		/// Gets Session ACL
		/// </summary>
		/// <param name="sessionId">SessionID</param>
		/// <returns>Session ACL</returns>
		[Obsolete( "This method is obsolete since we are not storing ACL in database any more. Use one of overloads." )]
		public SessionAcl GetActiveSessionAcl( Guid sessionId )
		{
			DSSession ds = null;
			IDbTransaction transaction = null;
			int result = 0;
			SessionAcl acl;

			try
			{
				ds = new DSSession();

				// No transaction is begun here, so the unassigned, null transaction variable is
				// passed to the DAL.
				result = SessionDAL.SelectSessionLog( sessionId, ds.GO_SessionLog, transaction );
				if ( result < 1 )
					throw new UnauthorizedAccessException( "Session not found or already closed!" );

				// Deserializes the ACL column of the first matching row. Other matching rows are
				// not read.
				acl = SessionAcl.DeserializeAcl( ds.GO_SessionLog[0].ACL );
			}
			finally
			{
				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}

			return acl;
		}

		/// <summary>
		/// Gets session ACL for specified session.
		/// </summary>
		/// <param name="session">The session for which is the ACL get.</param>
		/// <returns></returns>
		/// <exception cref="UnauthorizedAccessException">Thrown if the session with the specified id was not found or is closed.</exception>
		/// <exception cref="ArgumentNullException">If the specified session is null.</exception>
		public SessionAcl GetActiveSessionAcl( Entities.Session session )
		{
			DSSession ds = null;
			Hashtable permissions = null;
			IDbTransaction transaction = null;
			int result = 0;
			SessionAcl acl;

			if ( session == null )
				throw new ArgumentNullException( "session" );

			try
			{
				ds = new DSSession();

				// The session must still have a log row. The ACL itself is rebuilt from permission
				// tables each call and is not put in the cache.
				result = SessionDAL.SelectSessionLog( session.SessionId, ds.GO_SessionLog, transaction );
				if ( result < 1 )
					throw new UnauthorizedAccessException( "Session not found or already closed!" );

				// Application admins get every security object. Other users get the rows for their
				// application and user id, which CalculatePermissions then reduces.
				if ( session.User.AppAdmin )
					SessionDAL.SelectAllSecurityObjects( ds.SecurityObjectPermission, transaction );
				else
					SessionDAL.SelectSecurityObjectPermission( session.ApplicationId, session.User.UserId, ds.SecurityObjectPermission, transaction );

				permissions = CalculatePermissions( ds.SecurityObjectPermission );
				acl = new SessionAcl( session.Hash, permissions );
			}
			finally
			{
				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}

			return acl;
		}

		private static Hashtable CalculatePermissions( DSSession.SecurityObjectPermissionDataTable securityObjects )
		{
			// Deny always wins, whatever the row order. Rows "A" allow then "A" deny end with "A"
			// only in denied; "A" deny then "A" allow skips the allow. Among duplicate allows, the
			// first row's id, permission and flags are kept. Only the allowed table is returned,
			// mapping each security object name to an SOPermission.
			int count = securityObjects.Rows.Count;
			Hashtable denied = new Hashtable( count );
			Hashtable allowed = new Hashtable( count );

			for ( int index = 0; index < count; index++ )
			{
				var securityObject = securityObjects[index];

				if ( ( securityObject.Permission & ( int )SecurityObjectFlags.Deny ) == ( int )SecurityObjectFlags.Deny )
				{
					if ( !denied.ContainsKey( securityObject.SecurityObjectName ) )
					{
						denied.Add( securityObject.SecurityObjectName, null );
						if ( allowed.ContainsKey( securityObject.SecurityObjectName ) )
							allowed.Remove( securityObject.SecurityObjectName );
					}
				}
				else
				{
					if ( !( denied.ContainsKey( securityObject.SecurityObjectName ) || allowed.ContainsKey( securityObject.SecurityObjectName ) ) )
						allowed.Add( securityObject.SecurityObjectName, new SOPermission( securityObject.ID_SecurityObject, securityObject.Permission, securityObject.Flags ) );
				}
			}

			return allowed;
		}

		/// <summary>
		/// Same deny-over-allow rule as CalculatePermissions, but keyed by functionality name with
		/// null values, so the table only records which names are allowed.
		/// </summary>
		private static Hashtable CalculateFunctionalities( DSSession.FunctionalityPermissionDataTable functionalityPermissionDataTable )
		{
			int count = functionalityPermissionDataTable.Rows.Count;
			Hashtable denied = new Hashtable( count );
			Hashtable allowed = new Hashtable( count );

			for ( int index = 0; index < count; index++ )
			{
				var functionality = functionalityPermissionDataTable[index];

				if ( ( functionality.Permission & ( int )FnPermissionFlags.Deny ) == ( int )FnPermissionFlags.Deny )
				{
					if ( !denied.ContainsKey( functionality.Name ) )
					{
						denied.Add( functionality.Name, null );
						if ( allowed.ContainsKey( functionality.Name ) )
							allowed.Remove( functionality.Name );
					}
				}
				else
				{
					if ( !( denied.ContainsKey( functionality.Name ) || allowed.ContainsKey( functionality.Name ) ) )
						allowed.Add( functionality.Name, null );
				}
			}

			return allowed;
		}

		#region Hash

		/// <summary>
		/// Concatenates the session id, the key hashes of both permission tables, the user's hash
		/// code and the creation time in invariant format, then passes the string to
		/// MD5.HashString. A different creation time or permission set gives a different input
		/// string.
		/// </summary>
		private static string SessionHash( Guid sessionID, DateTime sessionCreated, Hashtable permissionSo, Hashtable permissionFn, User user )
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( sessionID.ToString() );
			sb.Append( HashPermissions( permissionSo ).ToString( CultureInfo.InvariantCulture ) );
			sb.Append( HashPermissions( permissionFn ).ToString( CultureInfo.InvariantCulture ) );
			sb.Append( user.GetHashCode().ToString( CultureInfo.InvariantCulture ) );
			sb.Append( sessionCreated.ToString( CultureInfo.InvariantCulture ) );

			return MD5.HashString( sb.ToString() );
		}

		/// <summary>
		/// Calculate permission hashID
		/// </summary>
		/// <param name="permissions"></param>
		/// <returns></returns>
		private static int HashPermissions( Hashtable permissions )
		{
			// Only key names count; permission values are ignored. Each key adds 37 times its
			// string hash code, with the absolute value taken after each step. An empty table
			// returns 17.
			int hash = 17;
			
			foreach ( string securityObject in permissions.Keys )
			{
				hash = Math.Abs( hash + 37 * securityObject.GetHashCode() );
			}
	
			return hash;
		}

		#endregion

		/// <summary>
		/// Common logon logic. Handles user validation, session initialization etc.
		/// </summary>
		/// <param name="applicationName">Application to which store information about session</param>
		/// <param name="user">Entities.User entity</param>
		/// <param name="clientMachineOrIP">IP or machine name where is client</param>
		/// <param name="clientAccount">Machine user that has initiated login</param>
		/// <param name="clientCookie">Inside information stored in client's app</param>
		/// <param name="transaction">DB data transaction reference</param>
		/// <param name="session">Returned session information</param>
		/// <param name="fnPermissions">Returned aliases of accessible functionalities</param>
		/// <exception cref="System.UnauthorizedAccessException">
		/// <list type="bullet">
		/// <item>
		/// <description>Invalid username or password!</description>
		/// </item>
		///	<item>
		///	<description>Invalid application name!</description>
		///	</item>
		/// </list>
		/// </exception>
		[SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is added to the cache so it can't be disposed" )]
		private void UserLogOn ( string applicationName, User user, int userFlags, string clientMachineOrIP, string clientAccount, string clientCookie, IDbTransaction transaction, out Entities.Session session, out Hashtable fnPermissions )
		{
			DSSession ds = null;
			DSSession.GO_SessionLogRow dsRow = null;
			Hashtable soPermissions = null;
			string sessionHash = null;
			Guid sessionId = Guid.Empty;
			Guid appId = Guid.Empty;

			try
			{
				ds = new DSSession();

				sessionId = Guid.NewGuid();
				// An unknown application name yields Guid.Empty and ends the logon before anything
				// is written or cached.
				appId = SessionDAL.GetApplicationId( applicationName, transaction );

				if ( appId == Guid.Empty )
					throw new UnauthorizedAccessException( "Invalid application name!" );

				// Earlier sessions are ended before the new row is added and inside the caller's
				// transaction, so a later failure rolls this back too.
				SessionDAL.KillUserSessions( user.UserId, appId, transaction );

				//
				// Se je uživatel administrátor, pak mu je do ACL přidána všechna funkèní volání 
				// Pokud ne, do ACL se pøidají jen povolené funkce pro daného uživatele
				// Kvùli codeviu není použit operátor ?:
				//
				if ( ( userFlags & ( int )UserFlags.Administrator ) == ( int )UserFlags.Administrator )
					SessionDAL.SelectAllFunctionalities( appId, ds.FunctionalityPermission, transaction );
				else
					SessionDAL.SelectFunctionalities( user.UserId, appId, ds.FunctionalityPermission, transaction );

				// These names are returned to the caller through fnPermissions and also feed the
				// session hash.
				fnPermissions = CalculateFunctionalities( ds.FunctionalityPermission );

				// Chosen by the Administrator bit in userFlags. GetActiveSessionAcl decides the
				// same question from session.User.AppAdmin instead.
				if ( ( userFlags & ( int )UserFlags.Administrator ) == ( int )UserFlags.Administrator )
					SessionDAL.SelectAllSecurityObjects( ds.SecurityObjectPermission, transaction );
				else
					SessionDAL.SelectSecurityObjectPermission( appId, user.UserId, ds.SecurityObjectPermission, transaction );

				soPermissions = CalculatePermissions( ds.SecurityObjectPermission );

				/* ACL */
				SessionAcl acl;

				// Read once and reused for the hash, the Session entity and LogCreated, so all
				// three carry the same time. LogLastAccess takes its own DateTime.Now.
				DateTime sessionCreated = DateTime.Now;
				sessionHash = SessionHash( sessionId, sessionCreated, soPermissions, fnPermissions, user );

				session = new Entities.Session( appId, sessionId, sessionCreated, sessionHash, user, clientMachineOrIP, clientAccount );

				// Ties the ACL to this session's hash. The same constructor is used when
				// GetActiveSessionAcl rebuilds an ACL.
				acl = new SessionAcl( session.Hash, soPermissions );

				dsRow = ds.GO_SessionLog.NewGO_SessionLogRow();
				dsRow.ID_SessionLog = sessionId;
				dsRow.ID_User = user.UserId;
				dsRow.ID_Application = appId;
				dsRow.Cookie = clientCookie;
				// The ACL column receives a one-byte array. The permissions themselves are kept in
				// the SessionAcl cached below.
				dsRow.ACL = new Byte[1];
				dsRow.LogLastAccess = DateTime.Now;
				dsRow.LogCreated = sessionCreated;
				dsRow.Machine = clientMachineOrIP;
				dsRow.Account = clientAccount;

				ds.GO_SessionLog.AddGO_SessionLogRow( dsRow );

				SessionDAL.UpdateSessionLog( ds.GO_SessionLog, transaction );

				// Uses the same key that ActivityLog and UserLogOff read. It is added before the
				// caller commits, and the session row becomes final only at that commit.
				Caching.AddItem( String.Format(CultureInfo.InvariantCulture, "{0}SecurityObjects", session.SessionId.ToString() ), acl );
			}
			finally
			{
				dsRow = null;

				if ( ds != null )
				{
					ds.Dispose();
					ds = null;
				}
			}
		}

		#endregion
	}
}
