using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon.Resources;
using Sage.Xml;

namespace VelraZo.DMCommon
{
  /// <summary>
  /// DMIndexesCollection implements a collection of indexes that consists of
  /// a key which is the name of the index and the value is an ArrayList of
  /// values that are assigned to the index.
  /// </summary>
  [Serializable()]
  public class DMIndexesCollection: NameObjectCollectionBase, ICloneable, ISerializable
  {
    public DMIndexesCollection()
    {
    }

    /// <summary>
    /// Rebuilds the collection from the XML string stored under the "xml" entry by GetObjectData;
    /// an empty string leaves the collection empty.
    /// </summary>
    protected DMIndexesCollection(SerializationInfo info, StreamingContext context): base(info, context)
    {
      ArgumentValidator.ValidateNonNullReference(info, "info", "DMIndexesCollection.DMIndexesCollection");
      ArgumentValidator.ValidateNonNullReference(context, "context", "DMIndexesCollection.DMIndexesCollection");

      string xml = (string)info.GetValue(_xmlProperty, typeof(string));

      if (! string.IsNullOrEmpty(xml))
      {
        FromXml(xml);
      }
    }

    public DMIndexesCollection(string xml)
    {
      FromXml(xml);
    }

    /// <summary>
    /// Adds value to the list under name, creating the list on first use; a value already in that
    /// list is not added again, so a name never holds duplicates through this path.
    /// </summary>
    public virtual void Add(string name, Object value)
    {
      DMIndexValuesCollection list = (DMIndexValuesCollection)BaseGet(name);

      if (list == null)
      {
        list = new DMIndexValuesCollection(value);
        BaseAdd(name, list);
      }
      else
      {
        if (list.Contains(value) == false)
        {
          list.Add(value);
        }
      }
    }

    public virtual void Remove(string name)
    {
      BaseRemove(name);
    }

    public virtual void Remove(int index)
    {
      BaseRemoveAt(index);
    }

    public virtual Object[] Values
    {
      get { return BaseGetAllValues(); }
    }

    public virtual void Clear()
    {
      BaseClear();
    }

    /// <summary>
    /// Replaces whatever list is stored under name; a bare value is wrapped in a new one-item list,
    /// while a DMIndexValuesCollection is stored as given, not copied.
    /// </summary>
    public virtual void Set(string name, object value)
    {
      if (value is DMIndexValuesCollection)
      {
        BaseSet(name, value);
      }
      else
      {
        DMIndexValuesCollection list = new DMIndexValuesCollection(value);

        BaseSet(name, list);
      }
    }

    public virtual object this[string name] 
    {
      get { return BaseGet(name); }
      set { Set(name, value); }
    }

    public virtual object this[int index]
    {
      get { return BaseGet(index); }
    }

    /// <summary>
    /// Returns the first value for name, or null when the name is absent.
    /// </summary>
    public virtual object GetSingleValue(string name)
    {
      object value = null;
      DMIndexValuesCollection list = (DMIndexValuesCollection)BaseGet(name);

      if (list != null)
      {
        value = list[0];
      }
      return value;
    }

    /// <summary>
    /// Clone this object so that it is a shallow copy (but a complete copy,
    /// not dependent on the original).
    /// </summary>
    /// <returns>A copy of this C# object.</returns>
    public virtual object Clone()
    {
      DMIndexesCollection newCollection = new DMIndexesCollection();
    
      newCollection.Clear();

      foreach (string key in this.Keys)
      {
        DMIndexValuesCollection theseValues = (DMIndexValuesCollection)this[key];

        foreach (object value in theseValues)
        {
          newCollection.Add(key, value);
        }
      }
      return newCollection;
    }

    /// <summary>
    /// Counts values only in lists holding no null entry; a list with any null contributes nothing,
    /// e.g. lists {1,2} and {3,null} give 2.
    /// </summary>
    public int GetNumberOfValues()
    {
      int numberOfValues = 0;

      foreach(DMIndexValuesCollection valuesList in this.Values)
      {
        bool listIsValid = true;
        // make sure all of the values are set to a non-null value
        foreach(object valueObj in valuesList)
        {
          if (valueObj == null)
          {
            listIsValid = false;
            break;
          }
        }
        if (listIsValid == true)
        {
          numberOfValues += valuesList.Count;
        }
      }
      return numberOfValues;
    }

    /// <summary>
    /// Compare one DMIndexesCollection to another to see if they are identical.
    /// </summary>
    /// <param name="idxsComp">DMIndexesCollection to compare to this one.</param>
    /// <returns>True if the object of the same type and have the same values</returns>
    public bool IndexesAreEqual(DMIndexesCollection idxsComp)
    {
      if (idxsComp == null)
      {
        // if they are both empty/null, return true, else return false
        return this.Count == 0;
      }

      // Equal counts plus every key of this found in the other means both hold the same key set.
      if (idxsComp.Count != this.Count)
      {
        return false;
      }

      foreach (string key in this.Keys)
      {
        DMIndexValuesCollection list1 = (DMIndexValuesCollection)this[key];
        DMIndexValuesCollection list2 = (DMIndexValuesCollection)idxsComp[key];

        if ((list2 == null) || (list1.ObjectsAreEqual(list2) == false))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns a copy holding all of this collection's entries plus names found only in
    /// idxsToMerge; names already here keep their own values. A null argument returns this same
    /// instance, not a copy.
    /// </summary>
    public DMIndexesCollection Merge(DMIndexesCollection idxsToMerge)
    {
      if (idxsToMerge == null)
      {
        return this;
      }
      // first, clone this indexes collection so that we don't modify it
      DMIndexesCollection newDMIndexesCollection = (DMIndexesCollection)this.Clone();

      foreach (string key in idxsToMerge.Keys)
      {
        // Find index names in the template that are not present in this indexes
        // collection. Then add the names with the associated values to this collection.
        if (this[key] == null)
        {
          DMIndexValuesCollection theseValues = (DMIndexValuesCollection)idxsToMerge[key];

          foreach (object value in theseValues)
          {
            newDMIndexesCollection.Add(key, value);
          }
        }
      }
      return newDMIndexesCollection;
    }

    /// <summary>
    /// Serialize the contents of this object into an XML string.
    /// </summary>
    public string ToXml()
    {
      XmlDocument    xmlDoc = new XmlDocument();
      XmlDocumentBuilder xmlBldr = new XmlDocumentBuilder(xmlDoc);

      try
      {
        // create the indexes node
        XmlNode xmlNode = xmlBldr.CreateElement(null, "DMIndexes");

        // now walk each variable in the index collection and create a node for it
        foreach (string key in this.Keys)
        {
          XmlNode xmlChild = xmlBldr.CreateElement(xmlNode, "DMIndex");
          string escapedKey = XmlStringEscape.Escape(key);

          xmlBldr.AddAttribute(xmlChild, "id", escapedKey);

          DMIndexValuesCollection theseVals = (DMIndexValuesCollection)this[key];
          // make sure that we have something to store...
          string theType = GetTypeFromObject(theseVals[0]);

          if (! String.IsNullOrEmpty(theType))
          {
            xmlBldr.AddAttribute(xmlChild, "type", theType);
            foreach (object value in theseVals)
            {
              XmlNode  xmlValues = xmlBldr.CreateElement(xmlChild, "Values");
              // Only string values are escaped; doubles are written in the invariant culture FromXml reads.
              string   strEscapedVal = (theType == _xmlTypeString) ? XmlStringEscape.Escape(value.ToString()) : Convert.ToString(value, CultureInfo.InvariantCulture);
              xmlBldr.AddAttribute(xmlValues, "val", strEscapedVal);
            }
          }
        }
      }
      catch(Exception e)
      {
        // Any failure is rethrown as DMBaseException carrying only the message.
        throw new DMBaseException(e.Message);
      }

      return xmlDoc.OuterXml;
    }

    /// <summary>
    /// Adds to the existing content rather than replacing it, and throws on an empty string. Every
    /// value comes back as a string, including values of type xsd:double, so a round trip changes
    /// doubles into strings.
    /// </summary>
    public void FromXml(string xml)
    {
      ArgumentValidator.ValidateNonEmptyString(xml, _xmlProperty, "DMIndexesCollection.FromXml");

      try
      {
        XmlDocument xmlDoc = new XmlDocument();
        // Clearing the resolver keeps the parser from fetching external entities or DTDs.
        xmlDoc.XmlResolver = null;

        xmlDoc.LoadXml(xml);
        XmlNodeList nodes = xmlDoc.SelectNodes("//DMIndexes/DMIndex");
        foreach(XmlNode idxNode in nodes)
        {
          string str = idxNode.Attributes["id"].Value;
          string strKey = XmlStringEscape.UnEscape((str == null) ? "" : str);
          string theType = idxNode.Attributes["type"].Value;
          // find all of the Values attached to this index
          XmlNodeList valueNodes = idxNode.SelectNodes("./Values");
          foreach(XmlNode valuesNode in valueNodes)
          {
            // the value is an Untyped value...(even though it starts as a typed value)
            object objVal = GetTypedXmlValue(valuesNode.Attributes["val"].Value, theType);
            // now ... convert it back to the correct type...
            string strval = (objVal == null) ? "" : objVal.ToString();
            // unescape the value if it is a string
            string strValue = (theType == _xmlTypeString) ? XmlStringEscape.UnEscape(strval) : strval;
            Add(strKey, strValue);
          }
        }
      }
      catch(Exception e)
      {
        throw new DMBaseException(e.Message);
      }
    }

    [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      ArgumentValidator.ValidateNonNullReference(info, "info", "DMIndexesCollection.GetObjectData");
      ArgumentValidator.ValidateNonNullReference(context, "context", "DMIndexesCollection.GetObjectData");

      // The whole content is carried as one XML string, which is what the serialization
      // constructor reads back.
      info.AddValue(_xmlProperty, ToXml());
      base.GetObjectData(info, context);
    }

    private static string GetTypeFromObject(object objVal)
    {
      if (objVal is double)
      {
        return _xmlTypeDouble;
      }
      if (objVal is string)
      {
        return _xmlTypeString;
      }
      return "";
    }

    private static object GetTypedXmlValue(object objVal, string indexType)
    {
      object outObj = null;

      switch (indexType)
      {
        case _xmlTypeString:
          outObj = objVal;
          break;
        case _xmlTypeDouble:
          outObj = Convert.ToDouble(objVal, CultureInfo.InvariantCulture);
          break;
      }
      return outObj;
    }

    #region Private Data Members

    /// <summary>
    /// These type names are written to and matched against the XML, so changing them breaks reading
    /// data already stored.
    /// </summary>
    private const string _xmlTypeString = "xsd:string";
    private const string _xmlTypeDouble = "xsd:double";
    private const string _xmlProperty = "xml";

    #endregion
  }
}
