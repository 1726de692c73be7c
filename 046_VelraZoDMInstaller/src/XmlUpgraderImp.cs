/*
 * Applies an upgrade plan, an xml file whose root element's children each name one edit, to the DM
 * xml document in place. Upgrade loads the plan, turns each non-comment child's element name into
 * an ActionType and hands it to ExecuteUpgradeAction. ExecuteUpgradeAction selects targets with
 * the action's Path attribute and applies the edit to every match. An error in one action is
 * logged to the context writer and the loop moves on, so edits made before it stay in the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using VelraZo.DMCommon;
using VelraZo.DMInstaller.Resources;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// A generic implementation of the IUpgrader interface,
    /// which works on an xml plan file.
    /// </summary>
    public class XmlUpgraderImp : IUpgrader
    {
        /// <summary>
        /// Names match plan element names ignoring case, e.g. &lt;RemoveAttribute Path="//X"
        /// Name="y"/&gt; parses to REMOVEATTRIBUTE.
        /// </summary>
        private enum ActionType
        {
            ADDNODES,
            REMOVENODE,
            REPLACENODE,
            ADDATTRIBUTE,
            REMOVEATTRIBUTE,
            CHANGEATTRIBUTE,
        }

        #region constructors...

        public XmlUpgraderImp()
        {
        }

        #endregion

        #region IUpgrader Members...

        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            XmlDocument docUpgradePlan = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the plan are not
            // fetched during Load.
            docUpgradePlan.XmlResolver = null;
            XmlDocument docDMXml = (XmlDocument)navDMXml;

            // This and the missing-root error are thrown outside the per-action try, so they abort
            // the whole upgrade rather than being logged.
            if (string.IsNullOrEmpty(upgradeFilePath))
            {
                throw new ArgumentException(Resources.DMInstaller.msgInvalidUpgradeXMLFile);
            }
            else
            {
                docUpgradePlan.Load(upgradeFilePath);
            }

            // Required element
            XmlNode rootElem = docUpgradePlan.DocumentElement;
            if (rootElem == null)
            {
                throw new DMBaseException(string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.msgMissingRequiredNode, 
                    upgradeFilePath, Resources.DMInstaller.msgRootElem));
            }

            // A child whose name is not an ActionType member makes Enum.Parse throw, which the
            // catch below logs as a skipped action.
            foreach (XmlNode action in rootElem.ChildNodes)
            {
                // Ignore XmlComments
                //
                if (action is XmlComment)
                {
                    continue;
                }

                // Using the name of the xml node to determine the enum value for the action type.
                // If the action type is unrecognized, skip to next action.
                // 
                ActionType type;                
                // The try covers execution too, so a missing Path attribute or a failing edit is
                // only logged; nodes already edited by that action keep their changes.
                try
                {
                    // Parse is not case-sensitive, so <AddNodes> and <ADDNODES> are both valid
                    type = (ActionType)Enum.Parse(typeof(ActionType), action.Name, true);

                    // Do the action
                    //
                    ExecuteUpgradeAction(type, docDMXml, action);
                }
                catch (Exception exc)
                {
                    if (context != null)
                    {
                        context.WriteLine(exc.Message);
                    }
                }
            }
        }

        #endregion

        private static void ExecuteUpgradeAction(ActionType type, XmlDocument docDMXml, XmlNode action)
        {
            // Path is required and evaluated relative to the DM document element; an empty Path
            // makes the action do nothing.
            string xpath = action.Attributes["Path"].Value;

            if (xpath.Length > 0)
            {
                XmlNodeList nodes = docDMXml.DocumentElement.SelectNodes(xpath);
                // Collect all matches first, so changes to the document cannot alter the set.
                List<XmlNode> matchedNodes = new List<XmlNode>();
                // Every match receives the same edit, so a path matching three nodes applies it
                // three times.
                foreach (XmlNode match in nodes)
                {
                    matchedNodes.Add(match);
                }
                foreach (XmlNode node in matchedNodes)
                {
                    switch (type)
                    {
                        case ActionType.ADDNODES:
                            // Appends the action's inner markup, re-parsing the target's content:
                            // <AddNodes Path="//A"><B/></AddNodes> turns <A><C/></A> into
                            // <A><C/><B/></A>.
                            node.InnerXml += action.InnerXml;
                            break;
                        case ActionType.REMOVENODE:
                            node.ParentNode.RemoveChild(node);
                            break;
                        case ActionType.REPLACENODE:
                            // The replacement must be imported because it belongs to the plan
                            // document; a fresh copy is made per match, and FirstChild is the
                            // first child of any node type.
                            XmlNode replacementNode = docDMXml.ImportNode(action.FirstChild, true);
                            node.ParentNode.ReplaceChild(replacementNode, node);
                            break;
                        case ActionType.ADDATTRIBUTE:
                            AddAttribute(docDMXml, node, action);
                            break;
                        case ActionType.REMOVEATTRIBUTE:
                            RemoveAttribute(node, action);
                            break;
                        case ActionType.CHANGEATTRIBUTE:
                            ChangeAttribute(docDMXml, node, action);
                            break;
                    }
                }
            }
        }

        private static void AddAttribute(XmlDocument docDMXml, XmlNode node, XmlNode action)
        {
            // Appending an attribute whose name already exists on the node replaces it rather than
            // adding a second one.
            XmlAttribute newAttr = docDMXml.CreateAttribute(action.Attributes["Name"].Value);
            newAttr.Value = action.Attributes["Value"].Value;
            node.Attributes.Append(newAttr);
        }

        private static void RemoveAttribute(XmlNode node, XmlNode action)
        {
            // Non-element matches have no attribute collection and are skipped, as is an absent
            // attribute, so repeating the removal is harmless.
            if (node.Attributes != null)
            {
                XmlAttribute attr = node.Attributes[action.Attributes["Name"].Value];
                if (attr != null)
                {
                    node.Attributes.Remove(attr);
                }
            }
        }

        private static void ChangeAttribute(XmlDocument docDMXml, XmlNode node, XmlNode action)
        {
            string oldName = action.Attributes["Name"].Value;

            if (node.Attributes != null)
            {
                // Validate that the specified attribute name exists.
                XmlAttribute attr = node.Attributes[oldName];
                // Unlike removal, a missing attribute throws; Upgrade logs it and the remaining
                // matches of this action are not processed.
                if (attr == null)
                {
                    throw new DMBaseException(string.Format(CultureInfo.CurrentCulture,
                                                   Resources.DMInstaller.msgMissingRequiredNode,
                                                   action.Attributes["Path"].Value,
                                                   oldName));
                }

                // Change attribute name, if NewName is specified
                XmlAttribute newName = action.Attributes["NewName"];
                // Renaming copies the value into a new attribute, so it moves to the end:
                // Name="Id" NewName="ID" NewValue="7" turns <X Id="3" Y="1"/> into <X Y="1"
                // ID="7"/>.
                if (newName != null && !string.IsNullOrEmpty(newName.Value))
                {
                    XmlAttribute replacementAttr = docDMXml.CreateAttribute(action.Attributes["NewName"].Value);
                    replacementAttr.Value = attr.Value;
                    node.Attributes.Remove(attr);
                    node.Attributes.Append(replacementAttr);
                    attr = replacementAttr;
                }

                // Change attribute value if NewValue is specified
                newName = action.Attributes["NewValue"];
                // Any NewValue attribute, even an empty one, overwrites the value; the newName
                // variable now holds NewValue.
                if (newName != null)
                {
                    attr.Value = action.Attributes["NewValue"].Value;
                }
            }
        }
    }
}
