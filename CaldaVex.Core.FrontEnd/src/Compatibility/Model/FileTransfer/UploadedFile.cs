/*
 * Records one stored upload: its file name, assigned id, batch id and size as a whole number of
 * kilobytes. The parameterless constructor leaves every field at its default.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

public sealed class UploadedFile
{
    public UploadedFile()
    {
    }

    public UploadedFile(string fileName, string fileId, int fileSizeKB, string batchId)
    {
        FileName = fileName;
        FileId = fileId;
        FileSizeKB = fileSizeKB;
        BatchId = batchId;
    }

    public string BatchId { get; set; }

    public string FileName { get; set; }

    public int FileSizeKB { get; set; }

    public string FileId { get; set; }
}
