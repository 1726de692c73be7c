using System;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMServiceManager;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Operator list persister.
    /// </summary>
    public class OperatorPersist : ListPersist
    {
        #region Static data

        /// <summary>
        /// Operators xml element.
        /// </summary>
        private const string OPERATORS_ELEMENT = "Operators";
        /// <summary>
        /// Operators query (for xpath)
        /// </summary>
        private const string OPERATORS_QUERY = "//" + OPERATORS_ELEMENT;
        /// <summary>
        /// Active operator query (for xpath)
        /// </summary>
        private const string ACTIVE_OPERATOR_QUERY = OPERATORS_QUERY + "/Operator[@Delete='false']";
        /// <summary>
        /// All operator query (for xpath)
        /// </summary>
        private const string ALL_OPERATOR_QUERY = OPERATORS_QUERY + "/Operator";
        /// <summary>
        /// Operator element name
        /// </summary>
        private const string OPERATOR_ELEMENT = "Operator";
        /// <summary>
        /// Security element of operator
        /// </summary>
        private const string SECURITY_ELEMENT = "Security";
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="listBase">ListBase class</param>
        /// <param name="serviceManager">Service manager</param>
        public OperatorPersist(ListBase listBase, ServiceManager serviceManager)
            : base(listBase, serviceManager)
        {}
        /// <summary>
        /// Load lists from Xml document.
        /// </summary>
        /// <param name="xDoc">Xml document implementation of IXPathNavigable.</param>
        public override void LoadFrom(IXPathNavigable xDoc)
        {
            // A null document is rejected before the current list is cleared, so a failed call
            // leaves the loaded operators in place.
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "OperatorPersist.LoadFrom");

            //Clear current InnerList.
            ListBase.InnerList.Clear();

            XPathNavigator xPathNav = xDoc.CreateNavigator();
            // Only operators whose Delete attribute is exactly 'false' are loaded; an Operator
            // element with no Delete attribute does not match this XPath and is skipped.
            XPathNodeIterator operatorNodeIterator = xPathNav.Select(ACTIVE_OPERATOR_QUERY);

            // Operators without a SageUserId get unique negative ids within one load: the first
            // gets "-1", the next "-2", and so on. SaveTo writes these ids back, and it matches
            // elements by SageUserId.
            int idSeed = -1;
            while (operatorNodeIterator.MoveNext())
            {
                // LogonID is the only operator attribute read as required; all the others are
                // optional.
                string logonId = XPathHelper.GetRequiredAttribute(operatorNodeIterator, "LogonID");

                DMOperator dmoperator = new DMOperator(logonId);
                if (XPathHelper.AttributeExists(operatorNodeIterator, "Name"))
                {
                    dmoperator.Name = operatorNodeIterator.Current.GetAttribute("Name", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "SageUserName"))
                {
                    dmoperator.SageUserName = operatorNodeIterator.Current.GetAttribute("SageUserName", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "SageUserId"))
                {
                    dmoperator.SageUserId = operatorNodeIterator.Current.GetAttribute("SageUserId", "");
                }
                else
                {
                    dmoperator.SageUserId = idSeed.ToString();
                    idSeed--;
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "OldName"))
                {
                    dmoperator.OldName = operatorNodeIterator.Current.GetAttribute("OldName", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "OldLogonId"))
                {
                    dmoperator.OldLogonId = operatorNodeIterator.Current.GetAttribute("OldLogonId", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "OldDomain"))
                {
                    dmoperator.OldDomain = operatorNodeIterator.Current.GetAttribute("OldDomain", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "Email"))
                {
                    dmoperator.EmailAddress = operatorNodeIterator.Current.GetAttribute("Email", "");
                }

                if (XPathHelper.AttributeExists(operatorNodeIterator, "Domain"))
                {
                    dmoperator.Domain = operatorNodeIterator.Current.GetAttribute("Domain", "");
                }

                // Only the first Security child is read; any further Security elements are
                // ignored.
                XPathNodeIterator securityNodeIterator = operatorNodeIterator.Current.SelectChildren(SECURITY_ELEMENT, "");
                if (securityNodeIterator.MoveNext())
                {
                    // When a Security element exists, Privileged is required. XmlConvert.ToBoolean
                    // accepts only "true", "false", "1" or "0" and throws FormatException on
                    // anything else.
                    dmoperator.IsPrivileged = XmlConvert.ToBoolean(
                        XPathHelper.GetRequiredAttribute(securityNodeIterator, "Privileged"));

                    if (XPathHelper.AttributeExists(securityNodeIterator, "PowerOp"))
                    {
                        dmoperator.IsPowerOp = XmlConvert.ToBoolean(
                            XPathHelper.GetRequiredAttribute(securityNodeIterator, "PowerOp"));
                    }

                    if (XPathHelper.AttributeExists(securityNodeIterator, "Confidential1"))
                    {
                        dmoperator.IsConfidentialOne = XmlConvert.ToBoolean(
                            XPathHelper.GetRequiredAttribute(securityNodeIterator, "Confidential1"));
                    }

                    if (XPathHelper.AttributeExists(securityNodeIterator, "Confidential2"))
                    {
                        dmoperator.IsConfidentialTwo = XmlConvert.ToBoolean(
                            XPathHelper.GetRequiredAttribute(securityNodeIterator, "Confidential2"));
                    }
                }

                ListBase.InnerList.Add(dmoperator);
            }
        }
        /// <summary>
        /// Save items to xml document.
        /// </summary>
        /// <param name="navDoc">Navigable document</param>
        /// <remarks>Since this is a list of operators the document will be updated not replaced.</remarks>
        public override void SaveTo(IXPathNavigable navDoc)
        {
            // navDoc must be an XmlDocument; any other IXPathNavigable gives null here.
            XmlDocument xDoc = navDoc as XmlDocument;
            // The first Operators element anywhere in the document is used as the container for
            // rewritten operators.
            XmlElement operators = xDoc.SelectSingleNode(OPERATORS_QUERY) as XmlElement;

            if (operators == null)
            {
                string errorMessage = string.Format(
                    Thread.CurrentThread.CurrentCulture,
                    Resources.msgMissingOrMultipleConfigElements,
                    OPERATORS_ELEMENT
                    );

                throw new XmlException(errorMessage, null);
            }

            // Set the Delete attribute to true for any operators that are not in the list.
            // These will be reset to false in the next step.
            XmlNodeList ops = xDoc.SelectNodes(ALL_OPERATOR_QUERY);
            if (ops != null)
            {
                foreach (XmlElement opNode in ops)
                {
                    string userId = opNode.GetAttribute("SageUserId");
                    // Elements are matched to the list by SageUserId. An element with no
                    // SageUserId is matched against the empty string.
                    if (!((OperatorList)ListBase).Contains(userId))
                    {
                        // A removed operator's element stays in the document with Delete="true",
                        // so LoadFrom skips it from then on.
                        opNode.SetAttribute("Delete", "true");
                    }
                    else
                    {
                        // Marking kept operators false lets the active query below select exactly
                        // these for removal and rewrite.
                        opNode.SetAttribute("Delete", "false");
                    }
                }
            }

            // Preserve old name if the name has changed
            foreach (DMOperator dmoperator in ListBase.InnerList)
            {
                // Matches on LogonID and Domain, not SageUserId. The match can be an element
                // already marked deleted.
                XmlNode n = FindOperatorNode(operators, dmoperator.LogonId, dmoperator.Domain);
                if (n != null && XmlHelper.AttributeExists(n, "Name"))
                {
                    string oldName = n.Attributes["Name"].Value;
                    if (oldName != null)
                    {
                        // The comparison ignores case, so "Admin" renamed to "admin" counts as
                        // unchanged and clears OldName.
                        if (string.Compare(oldName, dmoperator.Name, true) == 0)
                        {
                            // Don't overwrite if the name has not changed
                            dmoperator.OldName = "";
                        }
                        else
                        {
                            // The previous name is stored on the operator and written as OldName
                            // when its element is rebuilt below.
                            dmoperator.OldName = oldName;
                        }
                    }
                }
            }

            // This must run after the Delete marks are set. It removes every active element, and
            // the list then rebuilds them; elements marked deleted are left untouched.
            XmlNodeList nodes = xDoc.SelectNodes(ACTIVE_OPERATOR_QUERY);
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                XmlNode node = nodes[i];
                node.ParentNode.RemoveChild(node);
            }

            // Rebuilt elements are appended after any retained deleted elements, in InnerList
            // order.
            foreach (DMOperator dmoperator in ListBase.InnerList)
            {
                XmlElement operatorElement = xDoc.CreateElement(OPERATOR_ELEMENT);

                // LogonID is always written because LoadFrom requires it.
                operatorElement.SetAttribute("LogonID", "", dmoperator.LogonId);

                // these fields are non-null but may not have a value
                if (!String.IsNullOrEmpty(dmoperator.Name))
                {
                    operatorElement.SetAttribute("Name", "", dmoperator.Name);
                }
                if (!String.IsNullOrEmpty(dmoperator.OldName))
                {
                    operatorElement.SetAttribute("OldName", "", dmoperator.OldName);
                }
                if (!String.IsNullOrEmpty(dmoperator.OldLogonId))
                {
                    operatorElement.SetAttribute("OldLogonId", "", dmoperator.OldLogonId);
                }
                if (!String.IsNullOrEmpty(dmoperator.OldDomain))
                {
                    operatorElement.SetAttribute("OldDomain", "", dmoperator.OldDomain);
                }
                if (!String.IsNullOrEmpty(dmoperator.SageUserName))
                {
                    operatorElement.SetAttribute("SageUserName", "", dmoperator.SageUserName);
                }
                // This includes the negative ids assigned by LoadFrom, so those ids persist from
                // then on.
                if (!String.IsNullOrEmpty(dmoperator.SageUserId))
                {
                    operatorElement.SetAttribute("SageUserId", "", dmoperator.SageUserId);
                }
                if (!String.IsNullOrEmpty(dmoperator.EmailAddress))
                {
                    operatorElement.SetAttribute("Email", "", dmoperator.EmailAddress);
                }
                if (!String.IsNullOrEmpty(dmoperator.Domain))
                {
                    operatorElement.SetAttribute("Domain", "", dmoperator.Domain);
                }

                // mark this operator as restored
                operatorElement.SetAttribute("Delete", "", "false");

                // A Security element is written only when a flag is set. Without it, LoadFrom
                // leaves the operator's flags unset.
                if (dmoperator.IsPrivileged || dmoperator.IsPowerOp || dmoperator.IsConfidentialOne || dmoperator.IsConfidentialTwo)
                {
                    XmlElement securityElement = xDoc.CreateElement(SECURITY_ELEMENT);
                    securityElement.SetAttribute("Privileged", XmlConvert.ToString(dmoperator.IsPrivileged));
                    securityElement.SetAttribute("PowerOp", XmlConvert.ToString(dmoperator.IsPowerOp));
                    securityElement.SetAttribute("Confidential1", XmlConvert.ToString(dmoperator.IsConfidentialOne));
                    securityElement.SetAttribute("Confidential2", XmlConvert.ToString(dmoperator.IsConfidentialTwo));
                    operatorElement.AppendChild(securityElement);
                }

                operators.AppendChild(operatorElement);
            }
        }
        /// <summary>
        /// Find the operator element with the given logon id and domain.
        /// </summary>
        /// <param name="operators">Operators element</param>
        /// <param name="logonId">Logon id</param>
        /// <param name="domain">Domain</param>
        /// <returns>Matching operator element or null.</returns>
        private static XmlNode FindOperatorNode(XmlElement operators, string logonId, string domain)
        {
            // Only direct children of Operators are searched, and the first match wins.
            // Comparisons are exact and case-sensitive, with a null logonId or domain compared as
            // "". An element without a Domain attribute (SaveTo omits an empty domain) counts as
            // domain "".
            foreach (XmlNode child in operators.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element != null
                    && element.Name == OPERATOR_ELEMENT
                    && element.HasAttribute("LogonID")
                    && element.GetAttribute("LogonID") == (logonId ?? "")
                    && element.GetAttribute("Domain") == (domain ?? ""))
                {
                    return element;
                }
            }
            return null;
        }
        /// <summary>
        /// Get the fragment or subset of documents (i.e. ItemBag, ItemTypeCategory or Operators
        /// represented in the document.
        /// </summary>
        /// <param name="xDoc">XML configuration document</param>
        /// <returns>IXPathNavigable representing operator list.</returns>
        public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
        {
            ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "OperatorPersist.GetFragment");
            // Returns null when the document has no Operators element.
            return xDoc.CreateNavigator().SelectSingleNode(OPERATORS_QUERY);
        }
    }
}
