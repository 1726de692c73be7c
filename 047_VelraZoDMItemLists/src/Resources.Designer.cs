namespace VelraZo.DMItemLists {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VelraZo.DMItemLists.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the index name specified..
        /// </summary>
        internal static string msgCannotFindIndex {
            get {
                return ResourceManager.GetString("msgCannotFindIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the log file.. 
        /// </summary>
        internal static string msgCouldNotCreateLogFile {
            get {
                return ResourceManager.GetString("msgCouldNotCreateLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create a QueryScope object from the xml provided..
        /// </summary>
        internal static string msgCouldNotCreateQueryObjectForXml {
            get {
                return ResourceManager.GetString("msgCouldNotCreateQueryObjectForXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not load control spec xml..
        /// </summary>
        internal static string msgCouldNotFindControlSpecFile {
            get {
                return ResourceManager.GetString("msgCouldNotFindControlSpecFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The document types collection already contains an item with this id..
        /// </summary>
        internal static string msgDocTypeCollectionAlreadyContainsItem {
            get {
                return ResourceManager.GetString("msgDocTypeCollectionAlreadyContainsItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An OperatorGroup object with this name already exists..
        /// </summary>
        internal static string msgDuplicateOperatorGroup {
            get {
                return ResourceManager.GetString("msgDuplicateOperatorGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System contains an empty log file..
        /// </summary>
        internal static string msgEmptyLogFile {
            get {
                return ResourceManager.GetString("msgEmptyLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to serialize object..
        /// </summary>
        internal static string msgErrorSerializingEvent {
            get {
                return ResourceManager.GetString("msgErrorSerializingEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error writting to the log file: {0}.
        /// </summary>
        internal static string msgGeneralLogError {
            get {
                return ResourceManager.GetString("msgGeneralLogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The document types collection already contains the item..
        /// </summary>
        internal static string msgItemAlreadyInDocTypeCollection {
            get {
                return ResourceManager.GetString("msgItemAlreadyInDocTypeCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Present but multiple occurrences of &lt;{0}&gt; element of ConfigFile..
        /// </summary>
        internal static string msgMissingOrMultipleConfigElements {
            get {
                return ResourceManager.GetString("msgMissingOrMultipleConfigElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to docType {0} has multiple display conditions specified. Fix configuration and restart application..
        /// </summary>
        internal static string msgMultipleDisplayConditionElementsForDocType {
            get {
                return ResourceManager.GetString("msgMultipleDisplayConditionElementsForDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to docType {0} has multiple display specifications. Fix configuration and restart application..
        /// </summary>
        internal static string msgMultipleDisplaySpecsForDocType {
            get {
                return ResourceManager.GetString("msgMultipleDisplaySpecsForDocType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option only applicable for "SimpleList or DataList" indexes.
        /// </summary>
        internal static string msgOnlySupportedForSimpleListAndDataList {
            get {
                return ResourceManager.GetString("msgOnlySupportedForSimpleListAndDataList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OperatorCollection already contains an item with this id..
        /// </summary>
        internal static string msgOperatorCollAlreadyContainsElem {
            get {
                return ResourceManager.GetString("msgOperatorCollAlreadyContainsElem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        internal static string msgSecurableObjectDocument {
            get {
                return ResourceManager.GetString("msgSecurableObjectDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document and Batch Permissions.
        /// </summary>
        internal static string msgSecurableObjectTypeDocuments {
            get {
                return ResourceManager.GetString("msgSecurableObjectTypeDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Type Permissions.
        /// </summary>
        internal static string msgSecurableObjectTypeDocumentTypes {
            get {
                return ResourceManager.GetString("msgSecurableObjectTypeDocumentTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operator Level Permissions.
        /// </summary>
        internal static string msgSecurableObjectTypeOperatorLevel {
            get {
                return ResourceManager.GetString("msgSecurableObjectTypeOperatorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Queue Permissions.
        /// </summary>
        internal static string msgSecurableObjectTypeQueues {
            get {
                return ResourceManager.GetString("msgSecurableObjectTypeQueues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve any simple lists..
        /// </summary>
        internal static string msgUnableToRetrieveSimpleListData {
            get {
                return ResourceManager.GetString("msgUnableToRetrieveSimpleListData", resourceCulture);
            }
        }
    }
}
