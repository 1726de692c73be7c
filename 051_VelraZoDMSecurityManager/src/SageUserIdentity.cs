/*
 * Holds a user's identity as pairs of old and new values for the Sage user name, Windows logon id
 * and domain. It can be built from explicit values, from the escaped attributes of a message type
 * descriptor reader, or from an existing SageUser. The change properties compare each pair
 * case-insensitively using the invariant culture, and they report no change when the old value is
 * empty. Full names are built from a domain and logon pair by DMSecurityHelper.
 */
using System;
using System.Globalization;
using Sage.Diagnostics;
using Sage.Messaging;
using Sage.Xml;
using VelraZo.DMCommon;

namespace VelraZo.DMSecurityManager
{
    public class SageUserIdentity
    {
        /// <summary>
        /// Each identity part is kept as a new and old pair, and every pair has a public setter, so
        /// a caller can fill in either side after construction.
        /// </summary>
        private string _sageId;
        private string _newSageUserName;
        private string _oldSageUserName;
        private string _newLogonId;
        private string _oldLogonId;
        private string _newDomain;
        private string _oldDomain;

        public SageUserIdentity( 
            string sageId, 
            string newSageUserName, 
            string oldSageUserName, 
            string newLogonId, 
            string oldLogonId, 
            string newDomain, 
            string oldDomain
            )
        {
            _sageId = sageId;
            _newSageUserName = newSageUserName;
            _oldSageUserName = oldSageUserName;
            _newLogonId = newLogonId;
            _oldLogonId = oldLogonId;
            _newDomain = newDomain;
            _oldDomain = oldDomain;
        }

        /// <summary>
        /// Each attribute goes through GetUnescapedAttributeFromMtd, so a missing or empty
        /// attribute is stored as null rather than as an empty string. The change properties and
        /// IsValid treat null and empty the same way.
        /// </summary>
        public SageUserIdentity( MessageTypeDescriptorReader reader )
        {
            ArgumentValidator.ValidateNonNullReference(
                reader,
                "reader",
                nameof(SageUserIdentity) + ".SageUserIdentity"
                );

            _sageId = GetUnescapedAttributeFromMtd( reader["SageId"] );
            _newSageUserName = GetUnescapedAttributeFromMtd( reader["NewSageUserName"] );
            _oldSageUserName = GetUnescapedAttributeFromMtd( reader["OldSageUserName"] );
            _newLogonId = GetUnescapedAttributeFromMtd( reader["NewLogonId"] );
            _oldLogonId = GetUnescapedAttributeFromMtd( reader["OldLogonId"] );
            _newDomain = GetUnescapedAttributeFromMtd( reader["NewDomain"] );
            _oldDomain = GetUnescapedAttributeFromMtd( reader["OldDomain"] );
        }

        /// <summary>
        /// The old and new values are copied from the same user properties. All four change flags
        /// therefore stay false until a New value is assigned.
        /// </summary>
        public SageUserIdentity( SageUser user )
        {
            ArgumentValidator.ValidateNonNullReference(
                user,
                "user",
                nameof(SageUserIdentity) + ".SageUserIdentity" );

            _sageId = user.SageUserId;
            _newSageUserName = user.SageUserName;
            _oldSageUserName = user.SageUserName;
            _newLogonId = user.WindowsLogonId;
            _oldLogonId = user.WindowsLogonId;
            _newDomain = user.Domain;
            _oldDomain = user.Domain;
        }

        public string SageId
        { 
            get { return _sageId; }
            set { _sageId = value; }
        }

        public string NewSageUserName
        { 
            get { return _newSageUserName; }
            set { _newSageUserName = value; }
        }

        public string OldSageUserName
        { 
            get { return _oldSageUserName; }
            set { _oldSageUserName = value; }
        }

        public string NewLogonId
        { 
            get { return _newLogonId; }
            set { _newLogonId = value; }
        }

        public string OldLogonId
        { 
            get { return _oldLogonId; }
            set { _oldLogonId = value; }
        }

        public string NewDomain
        { 
            get { return _newDomain; }
            set { _newDomain = value; }
        }
        
        public string OldDomain
        { 
            get { return _oldDomain; }
            set { _oldDomain = value; }
        }

        /// <summary>
        /// The comparison ignores case, so "Admin" against "ADMIN" gives false. An empty old value
        /// also gives false even when a new value is set: old null with new "jdoe" is treated as
        /// having no earlier value, not as a rename.
        /// </summary>
        public bool SageUserNameChanged
        {
            get
            {
                if( string.IsNullOrEmpty( OldSageUserName ) )
                {
                    return false;
                }

                return 
                    String.Compare( 
                        NewSageUserName, 
                        OldSageUserName, 
                        true, 
                        CultureInfo.InvariantCulture ) != 0;
            }
        }

        public bool LogonIdChanged
        {
            get
            {
                if( string.IsNullOrEmpty( OldLogonId ) )
                {
                    return false;
                }

                return 
                    String.Compare( 
                        NewLogonId, 
                        OldLogonId, 
                        true, 
                        CultureInfo.InvariantCulture ) != 0;
            }
        }

        public bool DomainChanged
        {
            get
            {
                if( string.IsNullOrEmpty( OldDomain ) )
                {
                    return false;
                }

                return 
                    String.Compare( 
                        NewDomain, 
                        OldDomain, 
                        true, 
                        CultureInfo.InvariantCulture ) != 0;
            }
        }

        public string NewFullName
        { 
            get 
            {
                return DMSecurityHelper.GetFullNameForDomainAndLogon( NewDomain, NewLogonId );
            }
        }

        /// <summary>
        /// Each part falls back to its new value on its own. For example, old domain empty, old
        /// logon "a", new domain "D" and new logon "b" produce the name for "D" and "a". When both
        /// old parts are empty, the result equals NewFullName.
        /// </summary>
        public string OldFullName
        {
            get 
            {
                string oldDomain = String.IsNullOrEmpty( OldDomain ) ? NewDomain : OldDomain;
                string oldLogonId = String.IsNullOrEmpty( OldLogonId ) ? NewLogonId : OldLogonId;

                return DMSecurityHelper.GetFullNameForDomainAndLogon( oldDomain, oldLogonId );
            }
        }

        /// <summary>
        /// This flag checks emptiness on the combined old name, not on the separate parts. Because
        /// OldFullName falls back to the new values, a missing old domain or logon counts as
        /// unchanged for that part instead of suppressing the whole comparison.
        /// </summary>
        public bool FullNameChanged
        {
            get
            {
                if( string.IsNullOrEmpty( OldFullName ) )
                {
                    return false;
                }

                return 
                    String.Compare( 
                        NewFullName, 
                        OldFullName, 
                        true, 
                        CultureInfo.InvariantCulture ) != 0;
            }
        }
        
        /// <summary>
        /// Only the id and the three New values are required. The Old values may be absent, for
        /// example when the reader supplied no Old attributes.
        /// </summary>
        public bool IsValid
        { 
            get
            { 
                return !string.IsNullOrEmpty( _sageId ) 
                    && !string.IsNullOrEmpty( _newDomain ) 
                    && !string.IsNullOrEmpty( _newLogonId ) 
                    && !String.IsNullOrEmpty( _newSageUserName );
            }
        }

        /// <summary>
        /// Turns null or empty input into null, and passes any other value through
        /// XmlStringEscape.UnEscape.
        /// </summary>
        private static string GetUnescapedAttributeFromMtd( string valRaw )
        {
            if( String.IsNullOrEmpty( valRaw ) )
            {
                return null;
            }
            return XmlStringEscape.UnEscape( valRaw );
        }
    }
}
