// Stand-in for the FileUploader library (not available): the uploader contract the services call.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace FileUploader
{
    public interface IFileUploader
    {
        // Saves the image as WebP under uploads/{folder}/.
        Task<Response> UploadAsync(IFormFile file, string folder);

        // Saves the image as a WebP thumbnail under uploads/{folder}/testimonial/.
        Task<Response> UploadTestimonialAsync(IFormFile file, string folder);

        // Turns a stored web-root-relative path into a root-relative URL.
        string GetFileUrl(string path);
    }
}
