namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("RequestServerVersion", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class RequestServerVersion {
        
        private ExchangeVersionType versionField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ExchangeVersionType Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ExchangeVersionType {
        
        /// <remarks/>
        Exchange2007,
        
        /// <remarks/>
        Exchange2007_SP1,
        
        /// <remarks/>
        Exchange2010,
        
        /// <remarks/>
        Exchange2010_SP1,
        
        /// <remarks/>
        Exchange2010_SP2,
        
        /// <remarks/>
        Exchange2013,
        
        /// <remarks/>
        Exchange2013_SP1,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("ServerVersionInfo", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class ServerVersionInfo {
        
        private int majorVersionField;
        
        private bool majorVersionFieldSpecified;
        
        private int minorVersionField;
        
        private bool minorVersionFieldSpecified;
        
        private int majorBuildNumberField;
        
        private bool majorBuildNumberFieldSpecified;
        
        private int minorBuildNumberField;
        
        private bool minorBuildNumberFieldSpecified;
        
        private string versionField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MajorVersion {
            get {
                return this.majorVersionField;
            }
            set {
                this.majorVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MajorVersionSpecified {
            get {
                return this.majorVersionFieldSpecified;
            }
            set {
                this.majorVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MinorVersion {
            get {
                return this.minorVersionField;
            }
            set {
                this.minorVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinorVersionSpecified {
            get {
                return this.minorVersionFieldSpecified;
            }
            set {
                this.minorVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MajorBuildNumber {
            get {
                return this.majorBuildNumberField;
            }
            set {
                this.majorBuildNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MajorBuildNumberSpecified {
            get {
                return this.majorBuildNumberFieldSpecified;
            }
            set {
                this.majorBuildNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MinorBuildNumber {
            get {
                return this.minorBuildNumberField;
            }
            set {
                this.minorBuildNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinorBuildNumberSpecified {
            get {
                return this.minorBuildNumberFieldSpecified;
            }
            set {
                this.minorBuildNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("ExchangeImpersonation", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class ExchangeImpersonationType {
        
        private ConnectingSIDType connectingSIDField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public ConnectingSIDType ConnectingSID {
            get {
                return this.connectingSIDField;
            }
            set {
                this.connectingSIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ConnectingSIDType {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PrincipalName", typeof(PrincipalNameType))]
        [System.Xml.Serialization.XmlElementAttribute("SID", typeof(SIDType))]
        [System.Xml.Serialization.XmlElementAttribute("PrimarySmtpAddress", typeof(PrimarySmtpAddressType))]
        [System.Xml.Serialization.XmlElementAttribute("SmtpAddress", typeof(SmtpAddressType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PrincipalNameType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SIDType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PrimarySmtpAddressType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SmtpAddressType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("MailboxCulture", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class MailboxCultureType {
        
        private string valueField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("TimeZoneContext", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class TimeZoneContextType {
        
        private TimeZoneDefinitionType timeZoneDefinitionField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public TimeZoneDefinitionType TimeZoneDefinition {
            get {
                return this.timeZoneDefinitionField;
            }
            set {
                this.timeZoneDefinitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class TimeZoneDefinitionType {
        
        private string idField;
        
        private string nameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.Xml.Serialization.XmlRootAttribute("ManagementRole", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public partial class ManagementRoleType {
        
        private string[] userRolesField;
        
        private string[] applicationRolesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Role", IsNullable=false)]
        public string[] UserRoles {
            get {
                return this.userRolesField;
            }
            set {
                this.userRolesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Role", IsNullable=false)]
        public string[] ApplicationRoles {
            get {
                return this.applicationRolesField;
            }
            set {
                this.applicationRolesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DateTimePrecisionType {
        
        /// <remarks/>
        Seconds,
        
        /// <remarks/>
        Milliseconds,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderIdType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistinguishedFolderIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseFolderIdType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FolderIdType : BaseFolderIdType {
        
        private string idField;
        
        private string changeKeyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChangeKey {
            get {
                return this.changeKeyField;
            }
            set {
                this.changeKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class DistinguishedFolderIdType : BaseFolderIdType {
        
        private EmailAddressType mailboxField;
        
        private DistinguishedFolderIdNameType idField;
        
        private string changeKeyField;
        
        /// <remarks/>
        public EmailAddressType Mailbox {
            get {
                return this.mailboxField;
            }
            set {
                this.mailboxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DistinguishedFolderIdNameType Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChangeKey {
            get {
                return this.changeKeyField;
            }
            set {
                this.changeKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DistinguishedFolderIdNameType {
        
        /// <remarks/>
        calendar,
        
        /// <remarks/>
        contacts,
        
        /// <remarks/>
        deleteditems,
        
        /// <remarks/>
        drafts,
        
        /// <remarks/>
        inbox,
        
        /// <remarks/>
        journal,
        
        /// <remarks/>
        notes,
        
        /// <remarks/>
        outbox,
        
        /// <remarks/>
        sentitems,
        
        /// <remarks/>
        tasks,
        
        /// <remarks/>
        msgfolderroot,
        
        /// <remarks/>
        publicfoldersroot,
        
        /// <remarks/>
        root,
        
        /// <remarks/>
        junkemail,
        
        /// <remarks/>
        searchfolders,
        
        /// <remarks/>
        voicemail,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class TargetFolderIdType {
        
        private BaseFolderIdType itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType))]
        [System.Xml.Serialization.XmlElementAttribute("FolderId", typeof(FolderIdType))]
        public BaseFolderIdType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseItemIdType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ItemIdType : BaseItemIdType {
        
        private string idField;
        
        private string changeKeyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChangeKey {
            get {
                return this.changeKeyField;
            }
            set {
                this.changeKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PathToUnindexedFieldType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PathToExtendedFieldType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BasePathToElementType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PathToUnindexedFieldType : BasePathToElementType {
        
        private UnindexedFieldURIType fieldURIField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public UnindexedFieldURIType FieldURI {
            get {
                return this.fieldURIField;
            }
            set {
                this.fieldURIField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum UnindexedFieldURIType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:FolderId")]
        folderFolderId,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:ParentFolderId")]
        folderParentFolderId,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:DisplayName")]
        folderDisplayName,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:FolderClass")]
        folderFolderClass,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:TotalCount")]
        folderTotalCount,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("folder:ChildFolderCount")]
        folderChildFolderCount,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:ItemId")]
        itemItemId,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:ParentFolderId")]
        itemParentFolderId,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:ItemClass")]
        itemItemClass,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:Subject")]
        itemSubject,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:Body")]
        itemBody,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeReceived")]
        itemDateTimeReceived,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeSent")]
        itemDateTimeSent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeCreated")]
        itemDateTimeCreated,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("message:From")]
        messageFrom,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("message:IsRead")]
        messageIsRead,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("conversation:ConversationId")]
        conversationConversationId,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("conversation:Preview")]
        conversationPreview,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PathToExtendedFieldType : BasePathToElementType {
        
        private DistinguishedPropertySetType distinguishedPropertySetIdField;
        
        private bool distinguishedPropertySetIdFieldSpecified;
        
        private string propertySetIdField;
        
        private string propertyTagField;
        
        private string propertyNameField;
        
        private int propertyIdField;
        
        private bool propertyIdFieldSpecified;
        
        private MapiPropertyTypeType propertyTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DistinguishedPropertySetType DistinguishedPropertySetId {
            get {
                return this.distinguishedPropertySetIdField;
            }
            set {
                this.distinguishedPropertySetIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistinguishedPropertySetIdSpecified {
            get {
                return this.distinguishedPropertySetIdFieldSpecified;
            }
            set {
                this.distinguishedPropertySetIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PropertySetId {
            get {
                return this.propertySetIdField;
            }
            set {
                this.propertySetIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PropertyTag {
            get {
                return this.propertyTagField;
            }
            set {
                this.propertyTagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PropertyName {
            get {
                return this.propertyNameField;
            }
            set {
                this.propertyNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PropertyId {
            get {
                return this.propertyIdField;
            }
            set {
                this.propertyIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PropertyIdSpecified {
            get {
                return this.propertyIdFieldSpecified;
            }
            set {
                this.propertyIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MapiPropertyTypeType PropertyType {
            get {
                return this.propertyTypeField;
            }
            set {
                this.propertyTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DistinguishedPropertySetType {
        
        /// <remarks/>
        Meeting,
        
        /// <remarks/>
        Appointment,
        
        /// <remarks/>
        Common,
        
        /// <remarks/>
        PublicStrings,
        
        /// <remarks/>
        Address,
        
        /// <remarks/>
        InternetHeaders,
        
        /// <remarks/>
        CalendarAssistant,
        
        /// <remarks/>
        UnifiedMessaging,
        
        /// <remarks/>
        Task,
        
        /// <remarks/>
        Sharing,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum MapiPropertyTypeType {
        
        /// <remarks/>
        ApplicationTime,
        
        /// <remarks/>
        ApplicationTimeArray,
        
        /// <remarks/>
        Binary,
        
        /// <remarks/>
        BinaryArray,
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        CLSID,
        
        /// <remarks/>
        CLSIDArray,
        
        /// <remarks/>
        Currency,
        
        /// <remarks/>
        CurrencyArray,
        
        /// <remarks/>
        Double,
        
        /// <remarks/>
        DoubleArray,
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        Float,
        
        /// <remarks/>
        FloatArray,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        IntegerArray,
        
        /// <remarks/>
        Long,
        
        /// <remarks/>
        LongArray,
        
        /// <remarks/>
        Null,
        
        /// <remarks/>
        Object,
        
        /// <remarks/>
        ObjectArray,
        
        /// <remarks/>
        Short,
        
        /// <remarks/>
        ShortArray,
        
        /// <remarks/>
        SystemTime,
        
        /// <remarks/>
        SystemTimeArray,
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        StringArray,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DefaultShapeNamesType {
        
        /// <remarks/>
        IdOnly,
        
        /// <remarks/>
        Default,
        
        /// <remarks/>
        AllProperties,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum BodyTypeResponseType {
        
        /// <remarks/>
        Best,
        
        /// <remarks/>
        HTML,
        
        /// <remarks/>
        Text,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ItemResponseShapeType {
        
        private DefaultShapeNamesType baseShapeField;
        
        private bool includeMimeContentField;
        
        private bool includeMimeContentFieldSpecified;
        
        private BodyTypeResponseType bodyTypeField;
        
        private bool bodyTypeFieldSpecified;
        
        private BasePathToElementType[] additionalPropertiesField;
        
        /// <remarks/>
        public DefaultShapeNamesType BaseShape {
            get {
                return this.baseShapeField;
            }
            set {
                this.baseShapeField = value;
            }
        }
        
        /// <remarks/>
        public bool IncludeMimeContent {
            get {
                return this.includeMimeContentField;
            }
            set {
                this.includeMimeContentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeMimeContentSpecified {
            get {
                return this.includeMimeContentFieldSpecified;
            }
            set {
                this.includeMimeContentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public BodyTypeResponseType BodyType {
            get {
                return this.bodyTypeField;
            }
            set {
                this.bodyTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BodyTypeSpecified {
            get {
                return this.bodyTypeFieldSpecified;
            }
            set {
                this.bodyTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FieldURI", typeof(PathToUnindexedFieldType), IsNullable=false)]
        public BasePathToElementType[] AdditionalProperties {
            get {
                return this.additionalPropertiesField;
            }
            set {
                this.additionalPropertiesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FolderResponseShapeType {
        
        private DefaultShapeNamesType baseShapeField;
        
        private BasePathToElementType[] additionalPropertiesField;
        
        /// <remarks/>
        public DefaultShapeNamesType BaseShape {
            get {
                return this.baseShapeField;
            }
            set {
                this.baseShapeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FieldURI", typeof(PathToUnindexedFieldType), IsNullable=false)]
        public BasePathToElementType[] AdditionalProperties {
            get {
                return this.additionalPropertiesField;
            }
            set {
                this.additionalPropertiesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IndexedPageViewType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BasePagingType {
        
        private int maxEntriesReturnedField;
        
        private bool maxEntriesReturnedFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MaxEntriesReturned {
            get {
                return this.maxEntriesReturnedField;
            }
            set {
                this.maxEntriesReturnedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxEntriesReturnedSpecified {
            get {
                return this.maxEntriesReturnedFieldSpecified;
            }
            set {
                this.maxEntriesReturnedFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class IndexedPageViewType : BasePagingType {
        
        private int offsetField;
        
        private IndexBasePointType basePointField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Offset {
            get {
                return this.offsetField;
            }
            set {
                this.offsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public IndexBasePointType BasePoint {
            get {
                return this.basePointField;
            }
            set {
                this.basePointField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum IndexBasePointType {
        
        /// <remarks/>
        Beginning,
        
        /// <remarks/>
        End,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum FolderQueryTraversalType {
        
        /// <remarks/>
        Shallow,
        
        /// <remarks/>
        Deep,
        
        /// <remarks/>
        SoftDeleted,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ItemQueryTraversalType {
        
        /// <remarks/>
        Shallow,
        
        /// <remarks/>
        SoftDeleted,
        
        /// <remarks/>
        Associated,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum SearchFolderTraversalType {
        
        /// <remarks/>
        Shallow,
        
        /// <remarks/>
        Deep,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum SortDirectionType {
        
        /// <remarks/>
        Ascending,
        
        /// <remarks/>
        Descending,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FieldOrderType {
        
        private BasePathToElementType itemField;
        
        private SortDirectionType orderField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("FieldURI", typeof(PathToUnindexedFieldType))]
        public BasePathToElementType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SortDirectionType Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DisposalType {
        
        /// <remarks/>
        HardDelete,
        
        /// <remarks/>
        SoftDelete,
        
        /// <remarks/>
        MoveToDeletedItems,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseGroupByType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class RestrictionType {
        
        private SearchExpressionType itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("And", typeof(AndType))]
        [System.Xml.Serialization.XmlElementAttribute("Contains", typeof(ContainsExpressionType))]
        [System.Xml.Serialization.XmlElementAttribute("Excludes", typeof(ExcludesType))]
        [System.Xml.Serialization.XmlElementAttribute("IsEqualTo", typeof(IsEqualToType))]
        [System.Xml.Serialization.XmlElementAttribute("IsGreaterThanOrEqualTo", typeof(IsGreaterThanOrEqualToType))]
        [System.Xml.Serialization.XmlElementAttribute("Or", typeof(OrType))]
        public SearchExpressionType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TwoOperandExpressionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultipleOperandBooleanExpressionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ContainsExpressionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExcludesType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class SearchExpressionType {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IsEqualToType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IsGreaterThanOrEqualToType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class TwoOperandExpressionType : SearchExpressionType {
        
        private BasePathToElementType itemField;
        
        private FieldURIOrConstantType fieldURIOrConstantField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("FieldURI", typeof(PathToUnindexedFieldType))]
        public BasePathToElementType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public FieldURIOrConstantType FieldURIOrConstant {
            get {
                return this.fieldURIOrConstantField;
            }
            set {
                this.fieldURIOrConstantField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class IsEqualToType : TwoOperandExpressionType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class IsGreaterThanOrEqualToType : TwoOperandExpressionType {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AndType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class MultipleOperandBooleanExpressionType : SearchExpressionType {
        
        private SearchExpressionType[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("And", typeof(AndType))]
        [System.Xml.Serialization.XmlElementAttribute("Contains", typeof(ContainsExpressionType))]
        [System.Xml.Serialization.XmlElementAttribute("Excludes", typeof(ExcludesType))]
        [System.Xml.Serialization.XmlElementAttribute("IsEqualTo", typeof(IsEqualToType))]
        [System.Xml.Serialization.XmlElementAttribute("IsGreaterThanOrEqualTo", typeof(IsGreaterThanOrEqualToType))]
        [System.Xml.Serialization.XmlElementAttribute("Or", typeof(OrType))]
        public SearchExpressionType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class AndType : MultipleOperandBooleanExpressionType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class OrType : MultipleOperandBooleanExpressionType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ContainsExpressionType : SearchExpressionType {
        
        private BasePathToElementType itemField;
        
        private ConstantValueType constantField;
        
        private ContainmentModeType containmentModeField;
        
        private bool containmentModeFieldSpecified;
        
        private ContainmentComparisonType containmentComparisonField;
        
        private bool containmentComparisonFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("FieldURI", typeof(PathToUnindexedFieldType))]
        public BasePathToElementType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ConstantValueType Constant {
            get {
                return this.constantField;
            }
            set {
                this.constantField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ContainmentModeType ContainmentMode {
            get {
                return this.containmentModeField;
            }
            set {
                this.containmentModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ContainmentModeSpecified {
            get {
                return this.containmentModeFieldSpecified;
            }
            set {
                this.containmentModeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ContainmentComparisonType ContainmentComparison {
            get {
                return this.containmentComparisonField;
            }
            set {
                this.containmentComparisonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ContainmentComparisonSpecified {
            get {
                return this.containmentComparisonFieldSpecified;
            }
            set {
                this.containmentComparisonFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ExcludesType : SearchExpressionType {
        
        private BasePathToElementType itemField;
        
        private ExcludesValueType bitmaskField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("FieldURI", typeof(PathToUnindexedFieldType))]
        public BasePathToElementType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ExcludesValueType Bitmask {
            get {
                return this.bitmaskField;
            }
            set {
                this.bitmaskField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ExcludesValueType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FieldURIOrConstantType {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Constant", typeof(ConstantValueType))]
        [System.Xml.Serialization.XmlElementAttribute("ExtendedFieldURI", typeof(PathToExtendedFieldType))]
        [System.Xml.Serialization.XmlElementAttribute("FieldURI", typeof(PathToUnindexedFieldType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ConstantValueType {
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ContainmentModeType {
        
        /// <remarks/>
        FullString,
        
        /// <remarks/>
        Prefixed,
        
        /// <remarks/>
        Substring,
        
        /// <remarks/>
        PrefixOnWords,
        
        /// <remarks/>
        ExactPhrase,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ContainmentComparisonType {
        
        /// <remarks/>
        Exact,
        
        /// <remarks/>
        IgnoreCase,
        
        /// <remarks/>
        IgnoreNonSpacingCharacters,
        
        /// <remarks/>
        Loose,
        
        /// <remarks/>
        IgnoreCaseAndNonSpacingCharacters,
        
        /// <remarks/>
        LooseAndIgnoreCase,
        
        /// <remarks/>
        LooseAndIgnoreNonSpace,
        
        /// <remarks/>
        LooseAndIgnoreCaseAndIgnoreNonSpace,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SearchFolderType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseFolderType {
        
        private FolderIdType folderIdField;
        
        private FolderIdType parentFolderIdField;
        
        private string folderClassField;
        
        private string displayNameField;
        
        private int totalCountField;
        
        private bool totalCountFieldSpecified;
        
        private int childFolderCountField;
        
        private bool childFolderCountFieldSpecified;
        
        private ExtendedPropertyType[] extendedPropertyField;
        
        /// <remarks/>
        public FolderIdType FolderId {
            get {
                return this.folderIdField;
            }
            set {
                this.folderIdField = value;
            }
        }
        
        /// <remarks/>
        public FolderIdType ParentFolderId {
            get {
                return this.parentFolderIdField;
            }
            set {
                this.parentFolderIdField = value;
            }
        }
        
        /// <remarks/>
        public string FolderClass {
            get {
                return this.folderClassField;
            }
            set {
                this.folderClassField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public int TotalCount {
            get {
                return this.totalCountField;
            }
            set {
                this.totalCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalCountSpecified {
            get {
                return this.totalCountFieldSpecified;
            }
            set {
                this.totalCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int ChildFolderCount {
            get {
                return this.childFolderCountField;
            }
            set {
                this.childFolderCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChildFolderCountSpecified {
            get {
                return this.childFolderCountFieldSpecified;
            }
            set {
                this.childFolderCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedProperty")]
        public ExtendedPropertyType[] ExtendedProperty {
            get {
                return this.extendedPropertyField;
            }
            set {
                this.extendedPropertyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SearchFolderType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FolderType : BaseFolderType {
        
        private int unreadCountField;
        
        private bool unreadCountFieldSpecified;
        
        /// <remarks/>
        public int UnreadCount {
            get {
                return this.unreadCountField;
            }
            set {
                this.unreadCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnreadCountSpecified {
            get {
                return this.unreadCountFieldSpecified;
            }
            set {
                this.unreadCountFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SearchFolderType : FolderType {
        
        private SearchParametersType searchParametersField;
        
        /// <remarks/>
        public SearchParametersType SearchParameters {
            get {
                return this.searchParametersField;
            }
            set {
                this.searchParametersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SearchParametersType {
        
        private RestrictionType restrictionField;
        
        private BaseFolderIdType[] baseFolderIdsField;
        
        private SearchFolderTraversalType traversalField;
        
        private bool traversalFieldSpecified;
        
        /// <remarks/>
        public RestrictionType Restriction {
            get {
                return this.restrictionField;
            }
            set {
                this.restrictionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(FolderIdType), IsNullable=false)]
        public BaseFolderIdType[] BaseFolderIds {
            get {
                return this.baseFolderIdsField;
            }
            set {
                this.baseFolderIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SearchFolderTraversalType Traversal {
            get {
                return this.traversalField;
            }
            set {
                this.traversalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TraversalSpecified {
            get {
                return this.traversalFieldSpecified;
            }
            set {
                this.traversalFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FindFolderParentType {
        
        private BaseFolderType[] foldersField;
        
        private int indexedPagingOffsetField;
        
        private bool indexedPagingOffsetFieldSpecified;
        
        private int numeratorOffsetField;
        
        private bool numeratorOffsetFieldSpecified;
        
        private int absoluteDenominatorField;
        
        private bool absoluteDenominatorFieldSpecified;
        
        private bool includesLastItemInRangeField;
        
        private bool includesLastItemInRangeFieldSpecified;
        
        private int totalItemsInViewField;
        
        private bool totalItemsInViewFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Folder", typeof(FolderType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SearchFolder", typeof(SearchFolderType), IsNullable=false)]
        public BaseFolderType[] Folders {
            get {
                return this.foldersField;
            }
            set {
                this.foldersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int IndexedPagingOffset {
            get {
                return this.indexedPagingOffsetField;
            }
            set {
                this.indexedPagingOffsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndexedPagingOffsetSpecified {
            get {
                return this.indexedPagingOffsetFieldSpecified;
            }
            set {
                this.indexedPagingOffsetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumeratorOffset {
            get {
                return this.numeratorOffsetField;
            }
            set {
                this.numeratorOffsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumeratorOffsetSpecified {
            get {
                return this.numeratorOffsetFieldSpecified;
            }
            set {
                this.numeratorOffsetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AbsoluteDenominator {
            get {
                return this.absoluteDenominatorField;
            }
            set {
                this.absoluteDenominatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AbsoluteDenominatorSpecified {
            get {
                return this.absoluteDenominatorFieldSpecified;
            }
            set {
                this.absoluteDenominatorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludesLastItemInRange {
            get {
                return this.includesLastItemInRangeField;
            }
            set {
                this.includesLastItemInRangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludesLastItemInRangeSpecified {
            get {
                return this.includesLastItemInRangeFieldSpecified;
            }
            set {
                this.includesLastItemInRangeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int TotalItemsInView {
            get {
                return this.totalItemsInViewField;
            }
            set {
                this.totalItemsInViewField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalItemsInViewSpecified {
            get {
                return this.totalItemsInViewFieldSpecified;
            }
            set {
                this.totalItemsInViewFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MessageType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ItemType {
        
        private ItemIdType itemIdField;
        
        private FolderIdType parentFolderIdField;
        
        private string itemClassField;
        
        private string subjectField;
        
        private BodyType bodyField;
        
        private System.DateTime dateTimeReceivedField;
        
        private bool dateTimeReceivedFieldSpecified;
        
        private int sizeField;
        
        private bool sizeFieldSpecified;
        
        private string[] categoriesField;
        
        private System.DateTime dateTimeSentField;
        
        private bool dateTimeSentFieldSpecified;
        
        private System.DateTime dateTimeCreatedField;
        
        private bool dateTimeCreatedFieldSpecified;
        
        private bool hasAttachmentsField;
        
        private bool hasAttachmentsFieldSpecified;
        
        private ExtendedPropertyType[] extendedPropertyField;
        
        private ItemIdType conversationIdField;
        
        /// <remarks/>
        public ItemIdType ItemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }
        
        /// <remarks/>
        public FolderIdType ParentFolderId {
            get {
                return this.parentFolderIdField;
            }
            set {
                this.parentFolderIdField = value;
            }
        }
        
        /// <remarks/>
        public string ItemClass {
            get {
                return this.itemClassField;
            }
            set {
                this.itemClassField = value;
            }
        }
        
        /// <remarks/>
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        public BodyType Body {
            get {
                return this.bodyField;
            }
            set {
                this.bodyField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeReceived {
            get {
                return this.dateTimeReceivedField;
            }
            set {
                this.dateTimeReceivedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeReceivedSpecified {
            get {
                return this.dateTimeReceivedFieldSpecified;
            }
            set {
                this.dateTimeReceivedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("String", IsNullable=false)]
        public string[] Categories {
            get {
                return this.categoriesField;
            }
            set {
                this.categoriesField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeSent {
            get {
                return this.dateTimeSentField;
            }
            set {
                this.dateTimeSentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeSentSpecified {
            get {
                return this.dateTimeSentFieldSpecified;
            }
            set {
                this.dateTimeSentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeCreated {
            get {
                return this.dateTimeCreatedField;
            }
            set {
                this.dateTimeCreatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeCreatedSpecified {
            get {
                return this.dateTimeCreatedFieldSpecified;
            }
            set {
                this.dateTimeCreatedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool HasAttachments {
            get {
                return this.hasAttachmentsField;
            }
            set {
                this.hasAttachmentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasAttachmentsSpecified {
            get {
                return this.hasAttachmentsFieldSpecified;
            }
            set {
                this.hasAttachmentsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExtendedProperty")]
        public ExtendedPropertyType[] ExtendedProperty {
            get {
                return this.extendedPropertyField;
            }
            set {
                this.extendedPropertyField = value;
            }
        }
        
        /// <remarks/>
        public ItemIdType ConversationId {
            get {
                return this.conversationIdField;
            }
            set {
                this.conversationIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class MessageType : ItemType {
        
        private SingleRecipientType senderField;
        
        private EmailAddressType[] toRecipientsField;
        
        private EmailAddressType[] ccRecipientsField;
        
        private byte[] conversationIndexField;
        
        private string conversationTopicField;
        
        private SingleRecipientType fromField;
        
        private string internetMessageIdField;
        
        private bool isReadField;
        
        private bool isReadFieldSpecified;
        
        /// <remarks/>
        public SingleRecipientType Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mailbox", typeof(EmailAddressType), IsNullable=false)]
        public EmailAddressType[] ToRecipients {
            get {
                return this.toRecipientsField;
            }
            set {
                this.toRecipientsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mailbox", typeof(EmailAddressType), IsNullable=false)]
        public EmailAddressType[] CcRecipients {
            get {
                return this.ccRecipientsField;
            }
            set {
                this.ccRecipientsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ConversationIndex {
            get {
                return this.conversationIndexField;
            }
            set {
                this.conversationIndexField = value;
            }
        }
        
        /// <remarks/>
        public string ConversationTopic {
            get {
                return this.conversationTopicField;
            }
            set {
                this.conversationTopicField = value;
            }
        }
        
        /// <remarks/>
        public SingleRecipientType From {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
            }
        }
        
        /// <remarks/>
        public string InternetMessageId {
            get {
                return this.internetMessageIdField;
            }
            set {
                this.internetMessageIdField = value;
            }
        }
        
        /// <remarks/>
        public bool IsRead {
            get {
                return this.isReadField;
            }
            set {
                this.isReadField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsReadSpecified {
            get {
                return this.isReadFieldSpecified;
            }
            set {
                this.isReadFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class SingleRecipientType {
        
        private EmailAddressType itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Mailbox")]
        public EmailAddressType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmailAddressType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract partial class BaseEmailAddressType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class EmailAddressType : BaseEmailAddressType {
        
        private string nameField;
        
        private string emailAddressField;
        
        private string routingTypeField;
        
        private MailboxTypeType mailboxTypeField;
        
        private bool mailboxTypeFieldSpecified;
        
        private ItemIdType itemIdField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
        
        /// <remarks/>
        public string RoutingType {
            get {
                return this.routingTypeField;
            }
            set {
                this.routingTypeField = value;
            }
        }
        
        /// <remarks/>
        public MailboxTypeType MailboxType {
            get {
                return this.mailboxTypeField;
            }
            set {
                this.mailboxTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MailboxTypeSpecified {
            get {
                return this.mailboxTypeFieldSpecified;
            }
            set {
                this.mailboxTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ItemIdType ItemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum MailboxTypeType {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        OneOff,
        
        /// <remarks/>
        Mailbox,
        
        /// <remarks/>
        PublicDL,
        
        /// <remarks/>
        PrivateDL,
        
        /// <remarks/>
        Contact,
        
        /// <remarks/>
        PublicFolder,
        
        /// <remarks/>
        GroupMailbox,
        
        /// <remarks/>
        ImplicitContact,
        
        /// <remarks/>
        User,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class BodyType {
        
        private BodyTypeType bodyType1Field;
        
        private bool isTruncatedField;
        
        private bool isTruncatedFieldSpecified;
        
        private string valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("BodyType")]
        public BodyTypeType BodyType1 {
            get {
                return this.bodyType1Field;
            }
            set {
                this.bodyType1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsTruncated {
            get {
                return this.isTruncatedField;
            }
            set {
                this.isTruncatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTruncatedSpecified {
            get {
                return this.isTruncatedFieldSpecified;
            }
            set {
                this.isTruncatedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum BodyTypeType {
        
        /// <remarks/>
        HTML,
        
        /// <remarks/>
        Text,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ExtendedPropertyType {
        
        private PathToExtendedFieldType extendedFieldURIField;
        
        private object itemField;
        
        /// <remarks/>
        public PathToExtendedFieldType ExtendedFieldURI {
            get {
                return this.extendedFieldURIField;
            }
            set {
                this.extendedFieldURIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Value", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Values", typeof(NonEmptyArrayOfPropertyValuesType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class NonEmptyArrayOfPropertyValuesType {
        
        private string[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Value")]
        public string[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class NonEmptyArrayOfAllItemsType {
        
        private ItemType[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Item", typeof(ItemType))]
        [System.Xml.Serialization.XmlElementAttribute("Message", typeof(MessageType))]
        public ItemType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ArrayOfRealItemsType {
        
        private ItemType[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Item", typeof(ItemType))]
        [System.Xml.Serialization.XmlElementAttribute("Message", typeof(MessageType))]
        public ItemType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum MessageDispositionType {
        
        /// <remarks/>
        SaveOnly,
        
        /// <remarks/>
        SendOnly,
        
        /// <remarks/>
        SendAndSaveCopy,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class FindItemParentType {
        
        private object itemField;
        
        private int indexedPagingOffsetField;
        
        private bool indexedPagingOffsetFieldSpecified;
        
        private int numeratorOffsetField;
        
        private bool numeratorOffsetFieldSpecified;
        
        private int absoluteDenominatorField;
        
        private bool absoluteDenominatorFieldSpecified;
        
        private bool includesLastItemInRangeField;
        
        private bool includesLastItemInRangeFieldSpecified;
        
        private int totalItemsInViewField;
        
        private bool totalItemsInViewFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Items", typeof(ArrayOfRealItemsType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int IndexedPagingOffset {
            get {
                return this.indexedPagingOffsetField;
            }
            set {
                this.indexedPagingOffsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndexedPagingOffsetSpecified {
            get {
                return this.indexedPagingOffsetFieldSpecified;
            }
            set {
                this.indexedPagingOffsetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NumeratorOffset {
            get {
                return this.numeratorOffsetField;
            }
            set {
                this.numeratorOffsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumeratorOffsetSpecified {
            get {
                return this.numeratorOffsetFieldSpecified;
            }
            set {
                this.numeratorOffsetFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AbsoluteDenominator {
            get {
                return this.absoluteDenominatorField;
            }
            set {
                this.absoluteDenominatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AbsoluteDenominatorSpecified {
            get {
                return this.absoluteDenominatorFieldSpecified;
            }
            set {
                this.absoluteDenominatorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludesLastItemInRange {
            get {
                return this.includesLastItemInRangeField;
            }
            set {
                this.includesLastItemInRangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludesLastItemInRangeSpecified {
            get {
                return this.includesLastItemInRangeFieldSpecified;
            }
            set {
                this.includesLastItemInRangeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int TotalItemsInView {
            get {
                return this.totalItemsInViewField;
            }
            set {
                this.totalItemsInViewField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalItemsInViewSpecified {
            get {
                return this.totalItemsInViewFieldSpecified;
            }
            set {
                this.totalItemsInViewFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ImItemListType {
        
        private ImGroupType[] groupsField;
        
        private PersonaType[] personasField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ImGroup", typeof(ImGroupType), IsNullable=false)]
        public ImGroupType[] Groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Persona", typeof(PersonaType), IsNullable=false)]
        public PersonaType[] Personas {
            get {
                return this.personasField;
            }
            set {
                this.personasField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class ImGroupType {
        
        private string displayNameField;
        
        private string groupTypeField;
        
        private ItemIdType exchangeStoreIdField;
        
        private ItemIdType[] memberCorrelationKeyField;
        
        private string smtpAddressField;
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public string GroupType {
            get {
                return this.groupTypeField;
            }
            set {
                this.groupTypeField = value;
            }
        }
        
        /// <remarks/>
        public ItemIdType ExchangeStoreId {
            get {
                return this.exchangeStoreIdField;
            }
            set {
                this.exchangeStoreIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemId", typeof(ItemIdType), IsNullable=false)]
        public ItemIdType[] MemberCorrelationKey {
            get {
                return this.memberCorrelationKeyField;
            }
            set {
                this.memberCorrelationKeyField = value;
            }
        }
        
        /// <remarks/>
        public string SmtpAddress {
            get {
                return this.smtpAddressField;
            }
            set {
                this.smtpAddressField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PersonaType {
        
        private ItemIdType personaIdField;
        
        private string personaType1Field;
        
        private string displayNameField;
        
        private EmailAddressType emailAddressField;
        
        private string imAddressField;
        
        private PersonaAttributionType[] attributionsField;
        
        /// <remarks/>
        public ItemIdType PersonaId {
            get {
                return this.personaIdField;
            }
            set {
                this.personaIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PersonaType")]
        public string PersonaType1 {
            get {
                return this.personaType1Field;
            }
            set {
                this.personaType1Field = value;
            }
        }
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public EmailAddressType EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
        
        /// <remarks/>
        public string ImAddress {
            get {
                return this.imAddressField;
            }
            set {
                this.imAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Attribution", typeof(PersonaAttributionType), IsNullable=false)]
        public PersonaAttributionType[] Attributions {
            get {
                return this.attributionsField;
            }
            set {
                this.attributionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public partial class PersonaAttributionType {
        
        private string idField;
        
        private ItemIdType sourceIdField;
        
        private string displayNameField;
        
        private bool isWritableField;
        
        private bool isQuickContactField;
        
        private bool isHiddenField;
        
        private FolderIdType folderIdField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public ItemIdType SourceId {
            get {
                return this.sourceIdField;
            }
            set {
                this.sourceIdField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public bool IsWritable {
            get {
                return this.isWritableField;
            }
            set {
                this.isWritableField = value;
            }
        }
        
        /// <remarks/>
        public bool IsQuickContact {
            get {
                return this.isQuickContactField;
            }
            set {
                this.isQuickContactField = value;
            }
        }
        
        /// <remarks/>
        public bool IsHidden {
            get {
                return this.isHiddenField;
            }
            set {
                this.isHiddenField = value;
            }
        }
        
        /// <remarks/>
        public FolderIdType FolderId {
            get {
                return this.folderIdField;
            }
            set {
                this.folderIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ResponseClassType {
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        Error,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ResponseCodeType {
        
        /// <remarks/>
        NoError,
        
        /// <remarks/>
        ErrorADOperation,
        
        /// <remarks/>
        ErrorADSessionFilter,
        
        /// <remarks/>
        ErrorADUnavailable,
        
        /// <remarks/>
        ErrorAccessDenied,
        
        /// <remarks/>
        ErrorAccessModeSpecified,
        
        /// <remarks/>
        ErrorAccountDisabled,
        
        /// <remarks/>
        ErrorAddDelegatesFailed,
        
        /// <remarks/>
        ErrorAddressSpaceNotFound,
        
        /// <remarks/>
        ErrorAffectedTaskOccurrencesRequired,
        
        /// <remarks/>
        ErrorAttachmentNestLevelLimitExceeded,
        
        /// <remarks/>
        ErrorAttachmentSizeLimitExceeded,
        
        /// <remarks/>
        ErrorAutoDiscoverFailed,
        
        /// <remarks/>
        ErrorAvailabilityConfigNotFound,
        
        /// <remarks/>
        ErrorBatchProcessingStopped,
        
        /// <remarks/>
        ErrorCallerIsInvalidADAccount,
        
        /// <remarks/>
        ErrorCannotCreatePostItemInNonMailFolder,
        
        /// <remarks/>
        ErrorCannotGetExternalEcpUrl,
        
        /// <remarks/>
        ErrorCannotGetSourceFolderPath,
        
        /// <remarks/>
        ErrorCannotSpecifySearchFolderAsSourceFolder,
        
        /// <remarks/>
        ErrorCannotUseFolderIdForItemId,
        
        /// <remarks/>
        ErrorCannotUseItemIdForFolderId,
        
        /// <remarks/>
        ErrorChangeKeyRequired,
        
        /// <remarks/>
        ErrorChangeKeyRequiredForWriteOperations,
        
        /// <remarks/>
        ErrorClientDisconnected,
        
        /// <remarks/>
        ErrorClientIntentInvalidStateDefinition,
        
        /// <remarks/>
        ErrorClientIntentNotFound,
        
        /// <remarks/>
        ErrorConnectionFailed,
        
        /// <remarks/>
        ErrorContainsFilterWrongType,
        
        /// <remarks/>
        ErrorContentConversionFailed,
        
        /// <remarks/>
        ErrorCorruptData,
        
        /// <remarks/>
        ErrorCreateItemAccessDenied,
        
        /// <remarks/>
        ErrorCreateManagedFolderPartialCompletion,
        
        /// <remarks/>
        ErrorCreateSubfolderAccessDenied,
        
        /// <remarks/>
        ErrorCrossSiteRequest,
        
        /// <remarks/>
        ErrorDataSizeLimitExceeded,
        
        /// <remarks/>
        ErrorDataSourceOperation,
        
        /// <remarks/>
        ErrorDistinguishedUserNotSupported,
        
        /// <remarks/>
        ErrorDuplicateInputFolderNames,
        
        /// <remarks/>
        ErrorDuplicateUserIdsSpecified,
        
        /// <remarks/>
        ErrorEmailAddressMismatch,
        
        /// <remarks/>
        ErrorExceededConnectionCount,
        
        /// <remarks/>
        ErrorExceededFindCountLimit,
        
        /// <remarks/>
        ErrorExceededSubscriptionCount,
        
        /// <remarks/>
        ErrorExpiredSubscription,
        
        /// <remarks/>
        ErrorFolderCorrupt,
        
        /// <remarks/>
        ErrorFolderExists,
        
        /// <remarks/>
        ErrorFolderNotFound,
        
        /// <remarks/>
        ErrorFolderPropertRequestFailed,
        
        /// <remarks/>
        ErrorFolderSave,
        
        /// <remarks/>
        ErrorFolderSaveFailed,
        
        /// <remarks/>
        ErrorFolderSavePropertyError,
        
        /// <remarks/>
        ErrorImpersonateUserDenied,
        
        /// <remarks/>
        ErrorImpersonationDenied,
        
        /// <remarks/>
        ErrorImpersonationFailed,
        
        /// <remarks/>
        ErrorIncorrectSchemaVersion,
        
        /// <remarks/>
        ErrorIncorrectUpdatePropertyCount,
        
        /// <remarks/>
        ErrorIndividualMailboxLimitReached,
        
        /// <remarks/>
        ErrorInsufficientResources,
        
        /// <remarks/>
        ErrorInternalServerError,
        
        /// <remarks/>
        ErrorInternalServerTransientError,
        
        /// <remarks/>
        ErrorInvalidAccessLevel,
        
        /// <remarks/>
        ErrorInvalidArgument,
        
        /// <remarks/>
        ErrorInvalidChangeKey,
        
        /// <remarks/>
        ErrorInvalidClientSecurityContext,
        
        /// <remarks/>
        ErrorInvalidExcludesRestriction,
        
        /// <remarks/>
        ErrorInvalidExpressionTypeForSubFilter,
        
        /// <remarks/>
        ErrorInvalidExtendedProperty,
        
        /// <remarks/>
        ErrorInvalidExtendedPropertyValue,
        
        /// <remarks/>
        ErrorInvalidFolderId,
        
        /// <remarks/>
        ErrorInvalidFolderTypeForOperation,
        
        /// <remarks/>
        ErrorInvalidFractionalPagingParameters,
        
        /// <remarks/>
        ErrorInvalidId,
        
        /// <remarks/>
        ErrorInvalidIdEmpty,
        
        /// <remarks/>
        ErrorInvalidIdMalformed,
        
        /// <remarks/>
        ErrorInvalidIdXml,
        
        /// <remarks/>
        ErrorInvalidIndexedPagingParameters,
        
        /// <remarks/>
        ErrorInvalidItemForOperationCreateItem,
        
        /// <remarks/>
        ErrorInvalidLicense,
        
        /// <remarks/>
        ErrorInvalidLogonType,
        
        /// <remarks/>
        ErrorInvalidMailbox,
        
        /// <remarks/>
        ErrorInvalidNetworkServiceContext,
        
        /// <remarks/>
        ErrorInvalidOperation,
        
        /// <remarks/>
        ErrorInvalidPagingMaxRows,
        
        /// <remarks/>
        ErrorInvalidParentFolder,
        
        /// <remarks/>
        ErrorInvalidPropertyForOperation,
        
        /// <remarks/>
        ErrorInvalidProxySecurityContext,
        
        /// <remarks/>
        ErrorInvalidRequest,
        
        /// <remarks/>
        ErrorInvalidRestriction,
        
        /// <remarks/>
        ErrorInvalidSchemaVersionForMailboxVersion,
        
        /// <remarks/>
        ErrorInvalidSecurityDescriptor,
        
        /// <remarks/>
        ErrorInvalidSerializedAccessToken,
        
        /// <remarks/>
        ErrorInvalidServerVersion,
        
        /// <remarks/>
        ErrorInvalidSid,
        
        /// <remarks/>
        ErrorInvalidSmtpAddress,
        
        /// <remarks/>
        ErrorInvalidValueForProperty,
        
        /// <remarks/>
        ErrorIrresolvableConflict,
        
        /// <remarks/>
        ErrorItemCorrupt,
        
        /// <remarks/>
        ErrorItemNotFound,
        
        /// <remarks/>
        ErrorMailRecipientNotFound,
        
        /// <remarks/>
        ErrorMailboxConfiguration,
        
        /// <remarks/>
        ErrorMailboxFailover,
        
        /// <remarks/>
        ErrorMailboxLogonFailed,
        
        /// <remarks/>
        ErrorMailboxMoveInProgress,
        
        /// <remarks/>
        ErrorMailboxStoreUnavailable,
        
        /// <remarks/>
        ErrorMessageDispositionRequired,
        
        /// <remarks/>
        ErrorMessageSizeExceeded,
        
        /// <remarks/>
        ErrorMimeContentConversionFailed,
        
        /// <remarks/>
        ErrorMimeContentInvalid,
        
        /// <remarks/>
        ErrorMimeContentInvalidBase64String,
        
        /// <remarks/>
        ErrorMissingArgument,
        
        /// <remarks/>
        ErrorMissingEmailAddress,
        
        /// <remarks/>
        ErrorMissingInformationEmailAddress,
        
        /// <remarks/>
        ErrorMissingInformationReferenceItemId,
        
        /// <remarks/>
        ErrorMissingRecipients,
        
        /// <remarks/>
        ErrorNameResolutionMultipleResults,
        
        /// <remarks/>
        ErrorNameResolutionNoMailbox,
        
        /// <remarks/>
        ErrorNameResolutionNoResults,
        
        /// <remarks/>
        ErrorNoPropertyTagForCustomProperties,
        
        /// <remarks/>
        ErrorNonExistentMailbox,
        
        /// <remarks/>
        ErrorParentFolderIdRequired,
        
        /// <remarks/>
        ErrorParentFolderNotFound,
        
        /// <remarks/>
        ErrorPermissionNotAllowedByPolicy,
        
        /// <remarks/>
        ErrorQuotaExceeded,
        
        /// <remarks/>
        ErrorRecipientNotFound,
        
        /// <remarks/>
        ErrorRequestAborted,
        
        /// <remarks/>
        ErrorRequestStreamTooBig,
        
        /// <remarks/>
        ErrorRequiredPropertyMissing,
        
        /// <remarks/>
        ErrorResponseSchemaValidation,
        
        /// <remarks/>
        ErrorRestrictionTooComplex,
        
        /// <remarks/>
        ErrorRestrictionTooLong,
        
        /// <remarks/>
        ErrorResultSetTooBig,
        
        /// <remarks/>
        ErrorSchemaValidation,
        
        /// <remarks/>
        ErrorServerBusy,
        
        /// <remarks/>
        ErrorServiceDiscoveryFailed,
        
        /// <remarks/>
        ErrorStaleObject,
        
        /// <remarks/>
        ErrorTimeoutExpired,
        
        /// <remarks/>
        ErrorTooManyObjectsOpened,
        
        /// <remarks/>
        ErrorUnsupportedMapiPropertyType,
        
        /// <remarks/>
        ErrorUnsupportedMimeConversion,
        
        /// <remarks/>
        ErrorUnsupportedPathForQuery,
        
        /// <remarks/>
        ErrorUnsupportedPathForSortGroup,
        
        /// <remarks/>
        ErrorUnsupportedPropertyDefinition,
        
        /// <remarks/>
        ErrorUnsupportedQueryFilter,
        
        /// <remarks/>
        ErrorUnsupportedTypeForConversion,
        
        /// <remarks/>
        ErrorValueOutOfRange,
        
        /// <remarks/>
        ErrorVirusDetected,
        
        /// <remarks/>
        ErrorWebRequestInInvalidState,
        
        /// <remarks/>
        ErrorWin32InteropError,
        
        /// <remarks/>
        ErrorWrongServerVersion,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class BaseResponseMessageType {
        
        private ArrayOfResponseMessagesType responseMessagesField;
        
        /// <remarks/>
        public ArrayOfResponseMessagesType ResponseMessages {
            get {
                return this.responseMessagesField;
            }
            set {
                this.responseMessagesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ArrayOfResponseMessagesType {
        
        private ResponseMessageType[] itemsField;
        
        private ItemsChoiceType[] itemsElementNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CreateFolderResponseMessage", typeof(FolderInfoResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("CreateItemResponseMessage", typeof(ItemInfoResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("DeleteFolderResponseMessage", typeof(ResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("EmptyFolderResponseMessage", typeof(ResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("FindFolderResponseMessage", typeof(FindFolderResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("FindItemResponseMessage", typeof(FindItemResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("GetFolderResponseMessage", typeof(FolderInfoResponseMessageType))]
        [System.Xml.Serialization.XmlElementAttribute("GetItemResponseMessage", typeof(ItemInfoResponseMessageType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public ResponseMessageType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderInfoResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemInfoResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindFolderResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindItemResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetImItemListResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AddNewImContactToGroupResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RemoveContactFromImListResponseMessageType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ResponseMessageType {
        
        private string messageTextField;
        
        private ResponseCodeType responseCodeField;
        
        private bool responseCodeFieldSpecified;
        
        private int descriptiveLinkKeyField;
        
        private bool descriptiveLinkKeyFieldSpecified;
        
        private ResponseMessageTypeMessageXml messageXmlField;
        
        private ResponseClassType responseClassField;
        
        /// <remarks/>
        public string MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
        
        /// <remarks/>
        public ResponseCodeType ResponseCode {
            get {
                return this.responseCodeField;
            }
            set {
                this.responseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResponseCodeSpecified {
            get {
                return this.responseCodeFieldSpecified;
            }
            set {
                this.responseCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int DescriptiveLinkKey {
            get {
                return this.descriptiveLinkKeyField;
            }
            set {
                this.descriptiveLinkKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescriptiveLinkKeySpecified {
            get {
                return this.descriptiveLinkKeyFieldSpecified;
            }
            set {
                this.descriptiveLinkKeyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ResponseMessageTypeMessageXml MessageXml {
            get {
                return this.messageXmlField;
            }
            set {
                this.messageXmlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ResponseClassType ResponseClass {
            get {
                return this.responseClassField;
            }
            set {
                this.responseClassField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ResponseMessageTypeMessageXml {
        
        private System.Xml.XmlElement[] anyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class FolderInfoResponseMessageType : ResponseMessageType {
        
        private BaseFolderType[] foldersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Folder", typeof(FolderType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SearchFolder", typeof(SearchFolderType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderType[] Folders {
            get {
                return this.foldersField;
            }
            set {
                this.foldersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class ItemInfoResponseMessageType : ResponseMessageType {
        
        private ArrayOfRealItemsType itemsField;
        
        /// <remarks/>
        public ArrayOfRealItemsType Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class FindFolderResponseMessageType : ResponseMessageType {
        
        private FindFolderParentType rootFolderField;
        
        /// <remarks/>
        public FindFolderParentType RootFolder {
            get {
                return this.rootFolderField;
            }
            set {
                this.rootFolderField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class FindItemResponseMessageType : ResponseMessageType {
        
        private FindItemParentType rootFolderField;
        
        /// <remarks/>
        public FindItemParentType RootFolder {
            get {
                return this.rootFolderField;
            }
            set {
                this.rootFolderField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class GetImItemListResponseMessageType : ResponseMessageType {
        
        private ImItemListType imItemListField;
        
        /// <remarks/>
        public ImItemListType ImItemList {
            get {
                return this.imItemListField;
            }
            set {
                this.imItemListField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class AddNewImContactToGroupResponseMessageType : ResponseMessageType {
        
        private PersonaType personaField;
        
        /// <remarks/>
        public PersonaType Persona {
            get {
                return this.personaField;
            }
            set {
                this.personaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class RemoveContactFromImListResponseMessageType : ResponseMessageType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public abstract partial class BaseRequestType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class FindFolderType : BaseRequestType {
        
        private FolderResponseShapeType folderShapeField;
        
        private RestrictionType restrictionField;
        
        private BaseFolderIdType[] parentFolderIdsField;
        
        private FolderQueryTraversalType traversalField;
        
        /// <remarks/>
        public FolderResponseShapeType FolderShape {
            get {
                return this.folderShapeField;
            }
            set {
                this.folderShapeField = value;
            }
        }
        
        /// <remarks/>
        public RestrictionType Restriction {
            get {
                return this.restrictionField;
            }
            set {
                this.restrictionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(FolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderIdType[] ParentFolderIds {
            get {
                return this.parentFolderIdsField;
            }
            set {
                this.parentFolderIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FolderQueryTraversalType Traversal {
            get {
                return this.traversalField;
            }
            set {
                this.traversalField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateFolderType : BaseRequestType {
        
        private TargetFolderIdType parentFolderIdField;
        
        private BaseFolderType[] foldersField;
        
        /// <remarks/>
        public TargetFolderIdType ParentFolderId {
            get {
                return this.parentFolderIdField;
            }
            set {
                this.parentFolderIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Folder", typeof(FolderType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SearchFolder", typeof(SearchFolderType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderType[] Folders {
            get {
                return this.foldersField;
            }
            set {
                this.foldersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class DeleteFolderType : BaseRequestType {
        
        private BaseFolderIdType[] folderIdsField;
        
        private DisposalType deleteTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(FolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderIdType[] FolderIds {
            get {
                return this.folderIdsField;
            }
            set {
                this.folderIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DisposalType DeleteType {
            get {
                return this.deleteTypeField;
            }
            set {
                this.deleteTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class EmptyFolderType : BaseRequestType {
        
        private BaseFolderIdType[] folderIdsField;
        
        private DisposalType deleteTypeField;
        
        private bool deleteSubFoldersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(FolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderIdType[] FolderIds {
            get {
                return this.folderIdsField;
            }
            set {
                this.folderIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DisposalType DeleteType {
            get {
                return this.deleteTypeField;
            }
            set {
                this.deleteTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DeleteSubFolders {
            get {
                return this.deleteSubFoldersField;
            }
            set {
                this.deleteSubFoldersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class CreateItemType : BaseRequestType {
        
        private TargetFolderIdType savedItemFolderIdField;
        
        private NonEmptyArrayOfAllItemsType itemsField;
        
        private MessageDispositionType messageDispositionField;
        
        private bool messageDispositionFieldSpecified;
        
        /// <remarks/>
        public TargetFolderIdType SavedItemFolderId {
            get {
                return this.savedItemFolderIdField;
            }
            set {
                this.savedItemFolderIdField = value;
            }
        }
        
        /// <remarks/>
        public NonEmptyArrayOfAllItemsType Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MessageDispositionType MessageDisposition {
            get {
                return this.messageDispositionField;
            }
            set {
                this.messageDispositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageDispositionSpecified {
            get {
                return this.messageDispositionFieldSpecified;
            }
            set {
                this.messageDispositionFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class GetItemType : BaseRequestType {
        
        private ItemResponseShapeType itemShapeField;
        
        private BaseItemIdType[] itemIdsField;
        
        /// <remarks/>
        public ItemResponseShapeType ItemShape {
            get {
                return this.itemShapeField;
            }
            set {
                this.itemShapeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemId", typeof(ItemIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseItemIdType[] ItemIds {
            get {
                return this.itemIdsField;
            }
            set {
                this.itemIdsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class FindItemType : BaseRequestType {
        
        private ItemResponseShapeType itemShapeField;
        
        private BasePagingType itemField;
        
        private RestrictionType restrictionField;
        
        private FieldOrderType[] sortOrderField;
        
        private BaseFolderIdType[] parentFolderIdsField;
        
        private ItemQueryTraversalType traversalField;
        
        /// <remarks/>
        public ItemResponseShapeType ItemShape {
            get {
                return this.itemShapeField;
            }
            set {
                this.itemShapeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IndexedPageItemView", typeof(IndexedPageViewType))]
        public BasePagingType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public RestrictionType Restriction {
            get {
                return this.restrictionField;
            }
            set {
                this.restrictionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FieldOrder", typeof(FieldOrderType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public FieldOrderType[] SortOrder {
            get {
                return this.sortOrderField;
            }
            set {
                this.sortOrderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DistinguishedFolderId", typeof(DistinguishedFolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FolderId", typeof(FolderIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
        public BaseFolderIdType[] ParentFolderIds {
            get {
                return this.parentFolderIdsField;
            }
            set {
                this.parentFolderIdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ItemQueryTraversalType Traversal {
            get {
                return this.traversalField;
            }
            set {
                this.traversalField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class GetImItemListType : BaseRequestType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class AddNewImContactToGroupType : BaseRequestType {
        
        private string imAddressField;
        
        private string displayNameField;
        
        private ItemIdType groupIdField;
        
        /// <remarks/>
        public string ImAddress {
            get {
                return this.imAddressField;
            }
            set {
                this.imAddressField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
        
        /// <remarks/>
        public ItemIdType GroupId {
            get {
                return this.groupIdField;
            }
            set {
                this.groupIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public partial class RemoveContactFromImListType : BaseRequestType {
        
        private ItemIdType contactIdField;
        
        /// <remarks/>
        public ItemIdType ContactId {
            get {
                return this.contactIdField;
            }
            set {
                this.contactIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:CreateFolderResponseMessage")]
        CreateFolderResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:CreateItemResponseMessage")]
        CreateItemResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:DeleteFolderResponseMessage")]
        DeleteFolderResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:EmptyFolderResponseMessage")]
        EmptyFolderResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:FindFolderResponseMessage")]
        FindFolderResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:FindItemResponseMessage")]
        FindItemResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:GetFolderResponseMessage")]
        GetFolderResponseMessage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.microsoft.com/exchange/services/2006/messages:GetItemResponseMessage")]
        GetItemResponseMessage,
    }
}
