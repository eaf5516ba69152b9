/*
 * Holds the fixed strings used to produce HTML conversation output: four XML namespace URIs, a
 * MIME content type, and two CSS stylesheets stored as verbatim string literals. All of them are
 * public const, and C# copies the value of a const into every assembly that references it when
 * that assembly is compiled. Changing a value here therefore does not reach other assemblies until
 * they are rebuilt.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    public static class HtmlConversationConstants
    {
        /// <summary>
        /// This holds the same URI as XmlConversationConstants.ConversationItemNamespace, but the
        /// two are separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public const string ConversationItemNamespace = "http://schemas.microsoft.com/2008/10/sip/convItems";
        /// <summary>
        /// This is the standard W3C XML Schema namespace. XML namespaces are matched by exact
        /// string comparison, so even a trailing slash would make it a different namespace.
        /// </summary>
        public const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// This is the namespace of Microsoft's XSLT extension functions (the msxsl prefix), and it
        /// must match character for character to be recognised.
        /// </summary>
        public const string MicrosoftXsltNamespace = "urn:schemas-microsoft-com:xslt";
        /// <summary>
        /// This is a URN for RTC XSLT extension functions. As with any namespace, a stylesheet
        /// prefix bound to it matches only this exact string.
        /// </summary>
        public const string MicrosoftRtcNamespace = "urn:microsoft-rtc-xslt-functions";
        public const string ContentType = "text/html; charset=utf-8";
    #region DocumentStyleContent

        // language=CSS

        public const string DocumentStyleContent = @"
@charset ""utf-8"";

body {
    margin-left: 11px;
    margin-top: 11px;
    margin-right: 11px;
    margin-bottom: 11px;
}

p {
    margin: 0;
    padding: 0;
}

.header {
    font-size: 16px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
    font-family: ""Segoe UI"";
}

.callDuration {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
}

.notes_bkg {
    background-color: #e4eefc;
    border-bottom-width: 1px;
    border-bottom-style: solid;
    border-bottom-color: #b5c4df;
    vertical-align: middle;
    padding-top: 5px;
    padding-right: 8px;
    padding-bottom: 5px;
    padding-left: 20px;
}

.notes_title {
    font-family: ""Segoe UI"";
    font-size: 12px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #15429d;
    text-decoration: none;
}

.note_message {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #15429d;
    text-decoration: none;
}

.list_name {
    font-family: ""Segoe UI"";
    font-size: 12px;
    font-style: normal;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
    line-height: 18px;
}

.list_title_company {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: uppercase;
    color: #666666;
    text-decoration: none;
}

.list_label {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 25px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #C0C0C0;
    text-decoration: none;
}

.links {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #0000FF;
    text-decoration: underline;
}

.line {
    border-top-width: 1px;
    border-top-style: solid;
    border-top-color: #b5c4df;
    height: 1px;
    background-color: #b5c4df;
}

.footer_line {
    padding-top: 30px;
    padding-bottom: 0px;
    padding-right: 0px;
    padding-left: 0px;
}

.footer {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 0px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #C0C0C0;
    text-decoration: none;
    padding-top: 11px;
    padding-bottom: 8px;
}

.header_box {
    padding-top: 11px;
    padding-bottom: 11px;
}

.contacts_box {
    padding-top: 20px;
    padding-bottom: 0px;
    padding-right: 0px;
    padding-left: 80px;
}

.list_value {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 25px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
}

.im_sender {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}

.message_timestamp {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}

.messageInfo {
    margin-left:8px;
}

.notification {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}";

    #endregion
        /// <summary>
        /// This stylesheet uses Word-style Mso class names, font-face panose descriptors and a
        /// named page. Inside a C# verbatim string, a doubled quote produces one quote, so ""Segoe
        /// UI"" becomes "Segoe UI". The WordSection1 page size of 612pt by 792pt is 8.5 by 11
        /// inches at 72pt per inch, and its 72pt margins are 1 inch on each side.
        /// </summary>
        public const string MessageStyleContent = @"
/* Font Definitions */
@font-face {
    font-family:""Cambria Math"";

    panose-1:2 4 5 3 5 4 6 3 2 4;
}

@font-face {
    font-family:""Segoe UI"";
    panose-1:2 11 5 2 4 2 4 2 2 3;
}

/* Style Definitions */
p.MsoNormal, li.MsoNormal, div.MsoNormal {
    margin-top:0cm;
    margin-right:0cm;
    margin-bottom:8.0pt;
    margin-left:0cm;
    line-height:107 %;
    font-size:11.0pt;
    font-family:""Calibri"",sans-serif;
}
.MsoChpDefault {
    font-family:""Calibri"",sans-serif;
}

.MsoPapDefault {
    margin-bottom:8.0pt;
    line-height:107 %;
}

/* Page Definitions */
@page WordSection1 {
    size: 612.0pt 792.0pt;
    margin: 72.0pt 72.0pt 72.0pt 72.0pt;
}

div.WordSection1 {
    page: WordSection1;
}";
    }
    }
