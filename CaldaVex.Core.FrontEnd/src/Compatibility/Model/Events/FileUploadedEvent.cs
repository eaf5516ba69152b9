/*
 * Describes one uploaded file for a chat: its name, FileSizeKB, file ID and batch ID. It is a
 * settable visitable event with only the implicit default constructor.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class FileUploadedEvent : ChatEvent
    {
        public string ChatId
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public int FileSizeKB
        {
            get;
            set;
        }

        public string FileId
        {
            get;
            set;
        }

        public string BatchId
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
