namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum UserConfigurationDictionaryObjectTypesType {
        
        /// <remarks/>
        DateTime,
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        Byte,
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        Integer32,
        
        /// <remarks/>
        UnsignedInteger32,
        
        /// <remarks/>
        Integer64,
        
        /// <remarks/>
        UnsignedInteger64,
        
        /// <remarks/>
        StringArray,
        
        /// <remarks/>
        ByteArray,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.FlagsAttribute()]
    public enum UserConfigurationPropertyType {
        
        /// <remarks/>
        Id = 1,
        
        /// <remarks/>
        Dictionary = 2,
        
        /// <remarks/>
        XmlData = 4,
        
        /// <remarks/>
        BinaryData = 8,
        
        /// <remarks/>
        All = 16,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum UserPhotoSizeType {
        
        /// <remarks/>
        HR48x48,
        
        /// <remarks/>
        HR64x64,
        
        /// <remarks/>
        HR96x96,
        
        /// <remarks/>
        HR120x120,
        
        /// <remarks/>
        HR240x240,
        
        /// <remarks/>
        HR360x360,
        
        /// <remarks/>
        HR432x432,
        
        /// <remarks/>
        HR504x504,
        
        /// <remarks/>
        HR648x648,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2053.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum ViewFilterType {
        
        /// <remarks/>
        All,
        
        /// <remarks/>
        Flagged,
        
        /// <remarks/>
        HasAttachment,
        
        /// <remarks/>
        ToOrCcMe,
        
        /// <remarks/>
        Unread,
        
        /// <remarks/>
        TaskActive,
        
        /// <remarks/>
        TaskOverdue,
        
        /// <remarks/>
        TaskCompleted,
        
        /// <remarks/>
        NoClutter,
        
        /// <remarks/>
        Clutter,
    }
}
