// Stand-in for the FileUploader library (not available): stores uploaded images as WebP under the web root,
// using SixLabors.ImageSharp to decode and encode.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

namespace FileUploader
{
    internal sealed class WebpFileUploader : IFileUploader
    {
        private const int TestimonialMaxSize = 400;

        private readonly string _webRootPath;

        public WebpFileUploader(string webRootPath)
        {
            _webRootPath = webRootPath ?? throw new ArgumentNullException(nameof(webRootPath));
        }

        public Task<Response> UploadAsync(IFormFile file, string folder)
        {
            return SaveAsync(file, "uploads/" + folder, 0);
        }

        public Task<Response> UploadTestimonialAsync(IFormFile file, string folder)
        {
            return SaveAsync(file, "uploads/" + folder + "/testimonial", TestimonialMaxSize);
        }

        public string GetFileUrl(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            return "/" + path.Replace('\\', '/').TrimStart('/');
        }

        // Decodes the upload, shrinks it to fit maxSize when maxSize > 0, and writes it as WebP into
        // relativeFolder under the web root.
        private async Task<Response> SaveAsync(IFormFile file, string relativeFolder, int maxSize)
        {
            ArgumentNullException.ThrowIfNull(file);

            string relativePath = relativeFolder.Trim('/') + "/" + Guid.NewGuid().ToString("N") + ".webp";
            string fullPath = Path.Combine(_webRootPath, relativePath.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

            using (Stream input = file.OpenReadStream())
            using (Image image = await Image.LoadAsync(input))
            {
                if (maxSize > 0 && (image.Width > maxSize || image.Height > maxSize))
                {
                    image.Mutate(x => x.Resize(new ResizeOptions
                    {
                        Size = new Size(maxSize, maxSize),
                        Mode = ResizeMode.Max
                    }));
                }

                await image.SaveAsWebpAsync(fullPath);
            }

            return new Response
            {
                Data = new FileData
                {
                    FileName = file.FileName,
                    Path = relativePath,
                    ContentType = "image/webp"
                }
            };
        }
    }
}
