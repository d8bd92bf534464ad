using Cynevex.Framework.Core.Utilities.Logging;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents session access control list.
    /// </summary>
    [Serializable]
    public class SessionAcl : IDisposable
    {
        /// <summary>
        /// Session hash.
        /// </summary>
        private string _sessionHash;

        /// <summary>
        /// List of permissions.
        /// </summary>
        private Hashtable _permissions;

        /// <summary>
        /// Creates a new instance of a SessionAcl class.
        /// </summary>
        /// <param name="sessionHash">Session hash.</param>
        /// <param name="permissions">List of permissions</param>
        public SessionAcl(string sessionHash, Hashtable permissions)
        {
            _sessionHash = sessionHash;
            // Holds the caller's Hashtable itself, not a copy. Keys are object names; values are
            // SOPermission or FNPermission. A null table makes every lookup below throw.
            _permissions = permissions;
        }

        #region Private fields
        private bool _disposed;
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated calls do nothing. After disposal _permissions is
            // null, so CanAccess and the Get methods throw NullReferenceException.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Release managed resources
                    _sessionHash = null;
                    if (_permissions != null)
                    {
                        // This empties the Hashtable passed to the constructor, so any other
                        // holder of that same table sees it cleared.
                        _permissions.Clear();
                        _permissions = null;
                    }
                }
                _disposed = true;

            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a session hash.
        /// </summary>
        public string SessionHash
        {
            get { return _sessionHash; }
        }

        /// <summary>
        /// Gets a value whether access to an object is allowed.
        /// </summary>
        /// <param name="objectName">Object name.</param>
        /// <returns><see cref="Boolean"/>True if access is allowed.</returns>
        public bool CanAccess(string objectName)
        {
            // A null name makes Hashtable throw ArgumentNullException. Name matching follows the
            // table's comparer; for example, it is case-insensitive only if the table was built
            // with such a comparer.
            return _permissions.ContainsKey(objectName);
        }

        /// <summary>
        /// Returns permissions for an object.
        /// </summary>
        /// <param name="objectName">Object name.</param>
        /// <returns><see cref="Object"/>Object permissions.</returns>
        public object GetObject(string objectName)
        {
            // Hashtable returns null for a missing key, so null here means either no entry or a
            // stored null.
            return _permissions[objectName];
        }

        /// <summary>
        /// Returns Security Object permissions.
        /// </summary>
        /// <param name="objectName">Object name.</param>
        /// <returns><see cref="SOPermission"/>Security Object permissions.</returns>
        public SOPermission GetSOPermission(string objectName)
        {
            // Returns null both for a missing name and for an entry that is an FNPermission.
            return _permissions[objectName] as SOPermission;
        }

        /// <summary>
        /// Returns Functionality permissions.
        /// </summary>
        /// <param name="objectName">Object name</param>
        /// <returns><see cref="Object"/>Functionality permissions.</returns>
        public FNPermission GetFNPermission(string objectName)
        {
            // Returns null both for a missing name and for an entry that is an SOPermission.
            return _permissions[objectName] as FNPermission;
        }
        #endregion

        /// <summary>
        /// Serializes access control list.
        /// </summary>
        /// <param name="acl">Access control list.</param>
        /// <returns><see cref="Byte"/> Array of bytes.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static byte[] SerializeAcl(SessionAcl acl)
        {
            byte[] data = null;
            BinaryFormatter formatter = null;
            MemoryStream stream = null;
            try
            {
                stream = new MemoryStream();
                formatter = new BinaryFormatter();
                // The whole object graph is written, including the session hash and the disposed
                // flag. Every value stored in the table must be [Serializable].
                formatter.Serialize(stream, acl);
                data = new byte[stream.Length];
                // Serialize leaves the position at the end, so it is rewound before the bytes are
                // copied into a buffer sized to the stream's length.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(data, 0, (int)stream.Length);
            }
            catch (Exception e)
            {
                // Any failure, including a null acl, is logged as a warning and returns null
                // instead of throwing, so callers must check for null.
                data = null;
                e.ToLog("Error while serializing ACL.", TraceEventType.Warning);
            }
            finally
            {
                if (null != formatter)
                {
                    formatter = null;
                }
                if (null != stream)
                {
                    // Close and Dispose both release the stream; the second call does nothing
                    // more.
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
            }
            return data;
        }
        /// <summary>
        /// Deserializes access control list.
        /// </summary>
        /// <param name="data">Serialized access control list.</param>
        /// <returns><see cref="SessionAcl"/> Session access control list.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static SessionAcl DeserializeAcl(byte[] data)
        {
            BinaryFormatter formatter = null;
            MemoryStream stream = null;
            SessionAcl acl = null;
            try
            {
                formatter = new BinaryFormatter();
                // The binder must be set before Deserialize so that every type name in the data
                // passes through BindToType.
                formatter.Binder = new AclSerializationBinder();
                // Null data throws here and is caught, so the method returns null.
                stream = new MemoryStream(data);
                // If the root object is an allowed type other than SessionAcl, the cast yields
                // null.
                acl = formatter.Deserialize(stream) as SessionAcl;
            }
            catch (Exception e)
            {
                acl = null;
                e.ToLog("Error while deserializing ACL.", TraceEventType.Warning);
            }
            finally
            {
                if (null != formatter)
                {
                    formatter = null;
                }
                if (null != stream)
                {
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
            }
            return acl;
        }

        /// <summary>
        /// Restricts deserialized types to those an access control list consists of.
        /// </summary>
        private sealed class AclSerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes an unknown name return null, which then falls through to the
                // throw below. DeserializeAcl catches that exception, logs it and returns null.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // Only this assembly's types, Hashtable, Guid, string, primitives and
                // StringComparer types, which a Hashtable may carry as its comparer, are accepted.
                // A field or permission value of any other type must be added here, or every
                // deserialization returns null.
                if (type != null
                    && (type.Assembly == typeof(SessionAcl).Assembly
                        || type == typeof(Hashtable)
                        || type == typeof(Guid)
                        || type == typeof(string)
                        || type.IsPrimitive
                        || typeof(StringComparer).IsAssignableFrom(type)))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in ACL data: " + typeName);
            }
        }
    }

}
