// Stand-in for the FileUploader library (not available): the result of an upload.
namespace FileUploader
{
    public class Response
    {
        public FileData Data { get; set; }
    }

    public class FileData
    {
        // The name the file was uploaded with.
        public string FileName { get; set; }

        // Path relative to the web root, with forward slashes, e.g. "uploads/Blog/{guid}.webp".
        public string Path { get; set; }

        public string ContentType { get; set; }
    }
}
