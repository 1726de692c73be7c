using System;
using System.Collections.Specialized;
using System.Xml;
using VelraZo.DMItems;
using System.Globalization;
using Sage.Diagnostics;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Helper object for Classification Search.
    /// </summary>
    public class ClassificationFieldTypeBuilder
    {
        /// <summary>
        /// Loaded once in the constructor and never refreshed, so every lookup on this instance
        /// reads the same control specification.
        /// </summary>
        private XmlNode _controlSpecNode;

        /// <summary>
        /// Constructor 
        /// </summary>
        public ClassificationFieldTypeBuilder()
        {
           
            ControlSpecificationBuilder controlSpecBuilder = new ControlSpecificationBuilder();
            _controlSpecNode = controlSpecBuilder.GetControlSpecification("ClassificationFieldType");
        	  
        }

        /// <summary>
        /// Returns a String collection that contains the Display names of this node.
        /// </summary>
        public StringCollection DisplayDropDownList
        {
            get
            {	
            	
                StringCollection sc = new StringCollection();
                // Items without a Display attribute are skipped, so the list may be shorter than
                // the number of ListItem elements.
                XmlNodeList nodeList = _controlSpecNode.SelectNodes("child::ListItem/@Display");
                foreach (XmlNode node in nodeList)
                {
                    sc.Add(node.Value);
                }
                return sc;
            }
        }
        /// <summary>
        /// Returns a type code that represents the selected display.
        /// </summary>
        /// <param name="displayText">Display name of a list item.</param>
        /// <returns>Returns the typecode that represents that display.</returns>
        public string GetValueFromDisplay(string displayText)
        {
        	 CultureInfo invariantCulture = CultureInfo.InvariantCulture;
              // The display text goes into the XPath unescaped, so a value containing an
              // apostrophe breaks the query.
              string xpathQuery = "child::ListItem[@Display='{0}']/@Type";
	            string xpath = string.Format(invariantCulture,xpathQuery,displayText);
           
            // With no matching item this returns null and the next line throws
            // NullReferenceException; with duplicate display names the first in document order
            // wins.
            XmlNode node = _controlSpecNode.SelectSingleNode(xpath);            
            return node.Value;
        }


        /// <summary>
        /// Returns the display associated with this value
        /// </summary>
        /// <param name="valueText">The type code of a list item.</param>
        public string GetDisplayFromValue(string valueText)
        {
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;
             // The type code is inserted unescaped, the same as in GetValueFromDisplay.
             string xpathQuery = "child::ListItem[@Type='{0}']/@Display";
                string xpath = string.Format(invariantCulture, xpathQuery, valueText);
                
            // Returns null when no ListItem has this Type, so the following dereference throws.
            XmlNode node = _controlSpecNode.SelectSingleNode(xpath);            
            return node.Value;
        }
    }
}
