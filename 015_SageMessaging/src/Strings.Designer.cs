namespace Sage.Messaging {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.Messaging.Strings", typeof(Strings).Assembly);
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
        
        internal static string AddingTargetFormat {
            get {
                return ResourceManager.GetString("AddingTargetFormat", resourceCulture);
            }
        }
        
        internal static string CreatingLocalMessageBoardFormat {
            get {
                return ResourceManager.GetString("CreatingLocalMessageBoardFormat", resourceCulture);
            }
        }
        
        internal static string IsNotImplementedFormat {
            get {
                return ResourceManager.GetString("IsNotImplementedFormat", resourceCulture);
            }
        }
        
        internal static string MessageTargetDoesNotDeriveFromMarshalByRefObject {
            get {
                return ResourceManager.GetString("MessageTargetDoesNotDeriveFromMarshalByRefObject", resourceCulture);
            }
        }
        
        internal static string PublishingTargetAtUriFormat {
            get {
                return ResourceManager.GetString("PublishingTargetAtUriFormat", resourceCulture);
            }
        }
        
        internal static string RemoteTargetDoesNotImplementIMessageTargetWithReturn {
            get {
                return ResourceManager.GetString("RemoteTargetDoesNotImplementIMessageTargetWithReturn", resourceCulture);
            }
        }
        
        internal static string RemoteTargetHasAlreadyBeenAddedFormat {
            get {
                return ResourceManager.GetString("RemoteTargetHasAlreadyBeenAddedFormat", resourceCulture);
            }
        }
        
        internal static string SendingTargetAtUrlFormat {
            get {
                return ResourceManager.GetString("SendingTargetAtUrlFormat", resourceCulture);
            }
        }
        
        internal static string UnableToFindFormat {
            get {
                return ResourceManager.GetString("UnableToFindFormat", resourceCulture);
            }
        }
    }
}
