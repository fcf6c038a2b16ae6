/*
 * Defines a nested Status enum holding only Active = 1, and extends Identity's user and role with
 * names, a short Status and audit stamps.
 */
namespace FenteVex_Model
{
    public static class Enums
    {
        public enum Status
        {
            Active = 1
        }
    }
}

namespace FenteVex_Model.Identity
{
    using Microsoft.AspNetCore.Identity;
    using System;

    public class ApplicationUser : IdentityUser
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// These extra columns match the AspNetUsers entity's FirstName, LastName and Status
        /// fields.
        /// </summary>
        public short Status { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }

    public class ApplicationRole : IdentityRole
    {
        public string ShortDescription { get; set; }
        public short Status { get; set; }
        public DateTime? CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }
}
