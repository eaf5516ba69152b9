namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    internal static class RtfFormattedOutboundChatMessageConstants
    {
        public const string AlertGroup = @"{\*\lyncimimportant}";
        public const string ColorTableGroup = @"{\colortbl ;\red0\green0\blue0;}";
        /// <summary>
        /// Adds a third colour entry; DownloadLinkGroup and HyperlinkGroup select it with \cf3, so
        /// it must stay third.
        /// </summary>
        public const string RichColorTableGroup = @"{\colortbl ;\red0\green0\blue0;\red3\green45\blue64;}";
        /// <summary>
        /// Used verbatim and never passed through String.Format, so its single braces stay as they
        /// are.
        /// </summary>
        public const string DownloadLinkGroup = @"\cf3\f0\fs24\lang1034 {\*\lyncpict\jpegblip\picw32\pich32 FFD8FFE000104A46494600010101000000000000FFDB0043000302020302020303030304030304050805050404050A070706080C0A0C0C0B0A0B0B0D0E12100D0E110E0B0B1016101113141515150C0F171816141812141514FFDB00430103040405040509050509140D0B0D1414141414141414141414141414141414141414141414141414141414141414141414141414141414141414141414141414FFC00011080020002003012200021101031101FFC4001F0000010501010101010100000000000000000102030405060708090A0BFFC400B5100002010303020403050504040000017D01020300041105122131410613516107227114328191A1082342B1C11552D1F02433627282090A161718191A25262728292A3435363738393A434445464748494A535455565758595A636465666768696A737475767778797A838485868788898A92939495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3C4C5C6C7C8C9CAD2D3D4D5D6D7D8D9DAE1E2E3E4E5E6E7E8E9EAF1F2F3F4F5F6F7F8F9FAFFC4001F0100030101010101010101010000000000000102030405060708090A0BFFC400B51100020102040403040705040400010277000102031104052131061241510761711322328108144291A1B1C109233352F0156272D10A162434E125F11718191A262728292A35363738393A434445464748494A535455565758595A636465666768696A737475767778797A82838485868788898A92939495969798999AA2A3A4A5A6A7A8A9AAB2B3B4B5B6B7B8B9BAC2C3C4C5C6C7C8C9CAD2D3D4D5D6D7D8D9DAE2E3E4E5E6E7E8E9EAF2F3F4F5F6F7F8F9FAFFDA000C03010002110311003F00FD469EEDE3BC82DE38D5DA4477DCCE571B4A8C743FDEFD29FE75CFFCF287FEFE9FFE26A0BAFF0090D597FD709BF9C75659A8039AF17F8CAEFC26B6570DA449A8D8B3B35E359BB4935BC2AB96952209997692A4AA9DDB77150EC151AEF823C6DA1FC48F0B69BE24F0D6A516ADA26A11F996F7508233825595958064756564646019195958060407EB5A2DAEBB0C6970F71134649496D6E6481D723079423391D8E457CC3FB28D93F867F6B7FDAABC35697770DA2D95E7876F2DECDE43E54735C69F234D284FBA1DF64619C0CB796B9CE05007D5178D8D6ACBFEB84DFCE3A999AB8AF8A9F163C23F081B4BD57C6BAF5A786B4AB8F36D63BED40B24066215963DF8DA1CAA3B05272423119DA71C07FC3717C01FFA2B9E17FF00C0DFFEB5007B83357CBFFB377FC9F3FED71FEFF84FFF004DB3575BFF000DC1F00BFE8AE785BFF037FF00AD5E6FFB1CF8E340F88DFB5F7ED55E23F0BEAF6BAEE857ADE1636DA8593EF8A5DB613A36D3DF0CACA7DD4D007FFFD9} \line";
        /// <summary>
        /// Format string: {0} is the message body, and the doubled braces become literal braces, so
        /// the extra closing brace ends the group opened by StartOfRtfDocumentGroup.
        /// </summary>
        public const string EndOfRtfDocumentGroup = "{0}{{\\*\\lyncflags<rtf=1>}}}}";
        /// <summary>
        /// Format string wrapping the joined FileInfoFlag entries in a lyncflags group; doubled
        /// braces are escapes for String.Format.
        /// </summary>
        public const string EndOfDownloadLink = "{{\\*\\lyncflags<{0}>}}";
        /// <summary>
        /// Each entry ends with a comma, so several files can be concatenated; the reader splits
        /// them again on FileInfoSeparator.
        /// </summary>
        public const string FileInfoFlag = "file{0}={1}:{2}:{3}:{4},";
        public const string FontTableGroup = @"{\fonttbl{\f0\fnil Segoe UI;}{\f1\fnil Segoe UI;}}";
        public const string GeneratorGroup = @"{\*\generator Riched20 16.0.4266}";
        /// <summary>
        /// Format string: {0} is the link target placed inside quotes, {1} the visible text; every
        /// literal brace is doubled for String.Format.
        /// </summary>
        public const string HyperlinkGroup = "{{\\cf3\\f0\\fs20{{\\field{{\\*\\fldinst{{HYPERLINK \"{0}\"}}}}{{\\fldrslt{{{1}\\ul0\\cf0}}}}}}}}";
        /// <summary>
        /// Format string for a text run using colour 1 and font 0, switching back to font 1
        /// afterwards.
        /// </summary>
        public const string PlainTextGroup = "\\cf1\\f0\\fs20 {0}\\f1\r\n";
        public const string StartOfRtfDocumentGroup = @"{\rtf1\fbidis\ansi\ansicpg1252\deff0\nouicompat\deflang2057";
        /// <summary>
        /// Format string: {0} is the message content and {1} the story title text.
        /// </summary>
        public const string StoryGroup = "{{\\*\\mmathPr\\mwrapIndent1440 }}{0}{{\\*\\lyncstorytitle {1}}}";
        public const string ViewKindDefinition = @"\viewkind4\uc1\pard";
        /// <summary>
        /// Format string: the alias is bold in colour 2, and the colon separator sits in an
        /// mlignore group before bold is turned off.
        /// </summary>
        public const string SenderAliasConstant = "\\cf2\\f0\\fs20\\b {{\\senderalias {0}}}{{\\mlignore : }}\\f1\\b0\r\n";
    }
}
