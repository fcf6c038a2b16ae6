using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Audit fields shared by the admin models.
    /// </summary>
    public abstract class BaseModel
    {
        public short Status { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// Stamps the user and the UTC time: both created and updated on a new record, only
        /// updated otherwise.
        /// </summary>
        public static void SetBasicValues(this BaseModel model, string userId, bool isNew = true)
        {
            var utcNow = DateTime.UtcNow;
            if (isNew)
            {
                model.CreatedBy = userId;
                model.CreatedOn = utcNow;
            }
            model.UpdatedBy = userId;
            model.UpdatedOn = utcNow;
        }

        /// <summary>
        /// Copies the members that two types share by name, through JSON. Null members are left
        /// out, so the target keeps its own defaults for them.
        /// </summary>
        public static T ToType<T>(this object source)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), settings);
        }

        /// <summary>
        /// The Name of the value's Display attribute, or the value's own name without one.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            var member = value.GetType().GetMember(value.ToString()).FirstOrDefault();
            return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
        }
    }

    public static class FriendlyUrl
    {
        /// <summary>
        /// Lower-case letters and digits joined by single hyphens, at most maxLength characters,
        /// e.g. "My First Post!" gives "my-first-post". With remapToAscii, accents are dropped.
        /// </summary>
        public static string GetFriendlyTitle(string title, bool remapToAscii = false, int maxLength = 80)
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                return string.Empty;
            }
            if (remapToAscii)
            {
                title = new string(title.Normalize(NormalizationForm.FormD)
                    .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            }
            var url = new StringBuilder();
            foreach (var c in title.Trim().ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c))
                {
                    url.Append(c);
                }
                else if (url.Length > 0 && url[url.Length - 1] != '-')
                {
                    url.Append('-');
                }
            }
            var result = url.ToString();
            if (result.Length > maxLength)
            {
                result = result.Substring(0, maxLength);
            }
            return result.Trim('-');
        }

        /// <summary>
        /// A page's key: its friendly title with underscores, e.g. "About IVF" gives "about_ivf".
        /// </summary>
        public static string GetPageKeyByTitle(string title)
        {
            return GetFriendlyTitle(title).Replace('-', '_');
        }
    }
}
