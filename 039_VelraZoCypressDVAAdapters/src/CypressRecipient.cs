/*
 * Models an address book recipient and its inboxes, and converts them to and from the vault's XML.
 * CypressRecipientCollection.FromXml finds each recipient element under a recipient_list.
 * CypressRecipient.FromElement fills identity, e-mail settings, inboxes and security from its
 * children, and CypressInbox.FromElement reads each inbox. ToXml on each level writes the same
 * structure back in a fixed child order. Parts missing from the source XML keep the defaults that
 * the field initializers create.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Sage.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// An address book entry: the users it stands for (Identity), its e-mail settings, its inboxes
    /// and its security. XML: &lt;recipient obj_name=".."&gt;&lt;identity&gt;users&lt;/identity&gt;
    /// &lt;email_settings&gt;..&lt;/email_settings&gt;&lt;inbox_list&gt;inboxes&lt;/inbox_list&gt;&lt;security&gt;..&lt;/security&gt;&lt;/recipient&gt;.
    /// </summary>
    public class CypressRecipient
    {
        private string _name;
        /// <summary>
        /// These sub-objects are created here and, except Security, exposed without setters, so
        /// callers change them in place rather than replace them.
        /// </summary>
        private CypressIdentity _identity = new CypressIdentity();
        private CypressEmailSettings _emailSettings = new CypressEmailSettings();
        private CypressInboxCollection _inboxes = new CypressInboxCollection();
        private CypressSecurity _security = new CypressSecurity();

        public string Name
        {
            get { return _name; }
            set
            {
                // Names set through this property are checked by
                // CypressRecipientCommon.ValidateRecipientName. FromElement writes _name directly,
                // so names read from XML skip that check.
                CypressRecipientCommon.ValidateRecipientName(value);
                _name = value;
            }
        }

        public CypressIdentity Identity
        {
            get { return _identity; }
        }

        public CypressEmailSettings EmailSettings
        {
            get { return _emailSettings; }
        }

        public CypressInboxCollection Inboxes
        {
            get { return _inboxes; }
        }

        public CypressSecurity Security
        {
            get { return _security; }
            set { _security = value; }
        }

        public string ToXml()
        {
            // Children are written as identity, then email_settings with addresses before
            // notification, then inbox_list and security, the same paths FromElement reads. The
            // recipient name is escaped here, and inbox names are escaped by CypressInbox.ToXml.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\">", CypressImportXmlHelper.ElemRecipient,
                CypressImportXmlHelper.AttrObjName, XmlStringEscape.Escape(_name));
            sb.Append(_identity.Users.ToXml("identity"));
            sb.Append("<email_settings>").Append(_emailSettings.Emails.ToXml()).Append(_emailSettings.Notification.ToXml()).Append("</email_settings>");
            sb.Append("<inbox_list>");
            foreach (CypressInbox inbox in _inboxes)
                sb.Append(inbox.ToXml());
            sb.Append("</inbox_list>");
            sb.Append(_security.ToXml());
            return sb.Append("</" + CypressImportXmlHelper.ElemRecipient + ">").ToString();
        }

        internal static CypressRecipient FromElement(XmlElement element)
        {
            CypressRecipient recipient = new CypressRecipient();
            recipient._name = element.GetAttribute(CypressImportXmlHelper.AttrObjName);
            recipient._identity.Users.AddFrom(element.SelectSingleNode("identity"));
            // The address list is read only when it has child nodes, so an empty email_list leaves
            // the default collection untouched.
            XmlNode emails = element.SelectSingleNode("email_settings/email_list");
            if (emails != null && emails.HasChildNodes)
                recipient._emailSettings.Emails.FromXml(emails.OuterXml);
            XmlNode notification = element.SelectSingleNode("email_settings/notification");
            if (notification != null)
                recipient._emailSettings.Notification.FromXml(notification.OuterXml);
            // Inboxes are read in document order and added under their names.
            foreach (XmlElement inboxElement in element.SelectNodes("inbox_list/inbox"))
            {
                CypressInbox inbox = CypressInbox.FromElement(inboxElement);
                recipient._inboxes.Add(inbox.Name, inbox);
            }
            XmlNode security = element.SelectSingleNode(CypressImportXmlHelper.ElemSecurity);
            if (security != null)
                recipient._security.FromXml(security.OuterXml);
            return recipient;
        }
    }

    /// <summary>The accounts a recipient stands for.</summary>
    public class CypressIdentity
    {
        private CypressUserCollection _users = new CypressUserCollection();

        public CypressUserCollection Users
        {
            get { return _users; }
        }
    }

    /// <summary>A recipient's e-mail addresses and notification settings.</summary>
    public class CypressEmailSettings
    {
        private CypressEmailListCollection _emails = new CypressEmailListCollection();
        private CypressNotification _notification = new CypressNotification();

        public CypressEmailListCollection Emails
        {
            get { return _emails; }
        }

        public CypressNotification Notification
        {
            get { return _notification; }
        }
    }

    /// <summary>
    /// An inbox of a recipient. XML: &lt;inbox obj_name=".." allow_delete_by_owner=".." days_to_retain=".."
    /// max_generations=".." priority=".."&gt;&lt;sender_notification&gt;..&lt;/sender_notification&gt;&lt;security&gt;..&lt;/security&gt;&lt;/inbox&gt;.
    /// </summary>
    public class CypressInbox
    {
        private string _name;
        private bool _allowDeleteByOwner;
        private int _daysToRetain;
        private int _maxGenerations;
        private int _priority;
        /// <summary>
        /// This field has no initializer, so an inbox read without a sender_notification element
        /// keeps the enum's default value.
        /// </summary>
        private SenderNotification _senderNotification;
        private CypressSecurity _security = new CypressSecurity();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool AllowDeleteByOwner
        {
            get { return _allowDeleteByOwner; }
            set { _allowDeleteByOwner = value; }
        }

        public int DaysToRetain
        {
            get { return _daysToRetain; }
            set { _daysToRetain = value; }
        }

        /// <summary>-1 keeps every generation.</summary>
        public int MaxGenerations
        {
            get { return _maxGenerations; }
            set { _maxGenerations = value; }
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public SenderNotification SenderNotification
        {
            get { return _senderNotification; }
            set { _senderNotification = value; }
        }

        public CypressSecurity Security
        {
            get { return _security; }
            set { _security = value; }
        }

        public string ToXml()
        {
            // Numbers are formatted with the invariant culture, so priority 2 and max_generations
            // -1 appear as 2 and -1 with no culture-specific signs or separators.
            // CypressNotification turns the sender notification enum into its string.
            return string.Format(CultureInfo.InvariantCulture,
                "<inbox obj_name=\"{0}\" allow_delete_by_owner=\"{1}\" days_to_retain=\"{2}\" max_generations=\"{3}\" priority=\"{4}\"><sender_notification>{5}</sender_notification>{6}</inbox>",
                XmlStringEscape.Escape(_name), XmlConvert.ToString(_allowDeleteByOwner), _daysToRetain, _maxGenerations, _priority,
                CypressNotification.GetSenderNotificationStringForEnum(_senderNotification), _security.ToXml());
        }

        internal static CypressInbox FromElement(XmlElement element)
        {
            CypressInbox inbox = new CypressInbox();
            // Inbox names are taken as read; CypressInbox has no name check.
            inbox._name = element.GetAttribute(CypressImportXmlHelper.AttrObjName);
            // All four attributes are required. GetAttribute returns an empty string for a missing
            // one, and XmlConvert then throws FormatException, for example when days_to_retain is
            // absent. A number outside the Int32 range throws OverflowException.
            inbox._allowDeleteByOwner = XmlConvert.ToBoolean(element.GetAttribute("allow_delete_by_owner"));
            inbox._daysToRetain = XmlConvert.ToInt32(element.GetAttribute("days_to_retain"));
            inbox._maxGenerations = XmlConvert.ToInt32(element.GetAttribute("max_generations"));
            inbox._priority = XmlConvert.ToInt32(element.GetAttribute("priority"));
            XmlNode notification = element.SelectSingleNode("sender_notification");
            if (notification != null)
                inbox._senderNotification = CypressNotification.GetSenderNotificationAsEnumForString(notification.InnerText);
            XmlNode security = element.SelectSingleNode(CypressImportXmlHelper.ElemSecurity);
            if (security != null)
                inbox._security.FromXml(security.OuterXml);
            return inbox;
        }
    }

    /// <summary>Inboxes keyed by name.</summary>
    public class CypressInboxCollection : CypressNamedCollection<CypressInbox>
    {
    }

    /// <summary>Recipients keyed by name.</summary>
    public class CypressRecipientCollection : CypressNamedCollection<CypressRecipient>
    {
        public string ToXml()
        {
            // Recipients are written in the collection's enumeration order inside a recipient_list
            // element.
            StringBuilder sb = new StringBuilder("<recipient_list>");
            foreach (CypressRecipient recipient in this)
                sb.Append(recipient.ToXml());
            return sb.Append("</recipient_list>").ToString();
        }

        /// <summary>Adds the recipients of every recipient_list under the document element of xml (an address book export).</summary>
        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressRecipientCollection.FromXml");
            // Each recipient is added under the name read from obj_name, which the Name setter's
            // validation never saw.
            foreach (XmlElement element in SelectChildren(xml, "recipient_list/" + CypressImportXmlHelper.ElemRecipient))
            {
                CypressRecipient recipient = CypressRecipient.FromElement(element);
                Add(recipient.Name, recipient);
            }
        }
    }
}
