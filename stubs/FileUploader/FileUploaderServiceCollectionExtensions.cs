// Stand-in for the FileUploader library (not available): registers the uploader rooted at the web root.
using Microsoft.Extensions.DependencyInjection;

namespace FileUploader
{
    public static class FileUploaderServiceCollectionExtensions
    {
        public static IServiceCollection AddFileUploader(this IServiceCollection services, string webRootPath)
        {
            services.AddSingleton<IFileUploader>(new WebpFileUploader(webRootPath));
            return services;
        }
    }
}
