/*
 * Manages application user accounts: it reads one user with a role, lists users for a grid with
 * search, sorting and paging, creates or updates accounts with password and role, and soft-deletes
 * them. Listing, duplicate checks and deletion go through the EF context, while lookup, creation,
 * update, password and role changes go through the Identity UserManager. Every public method
 * catches its exceptions and reports them as Status false with the exception message instead of
 * throwing. UpsertAsync first asks IsUserExist whether another live account already holds the
 * email.
 */
using FenteVex_Data.Entity;
using FenteVex_Model.Identity;
using FenteVex_Model.Models;
using CybeVel.Contract;
using CybeVel.Helper;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Utility;

namespace CybeVel.Implementation
{
    /// <summary>
    /// Every result is wrapped in ResponseData or ResponseStatus, so callers check Status and
    /// Message rather than catching exceptions.
    /// </summary>
    public class UserService : IUserService
    {
        #region Variable

        /// <summary>
        /// Used for the direct queries over AspNetUsers, and for the soft delete that saves without
        /// going through Identity.
        /// </summary>
        private readonly FertiltyContext _context;
        private readonly ILogger<UserService> _logger;
        /// <summary>
        /// Handles lookup, creation, update, password reset and role membership.
        /// </summary>
        private readonly UserManager<ApplicationUser> _userManager;
        /// <summary>
        /// Supplies the UserId written to UpdatedBy on updates and deletes.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        #endregion

        #region Constructor

        public UserService(
            FertiltyContext context,
            UserManager<ApplicationUser> userManager,
            ICurrentUserService currentUserService,
        ILogger<UserService> logger)
        {
            _context = context;
            _userManager = userManager;
            _currentUserService = currentUserService;
            _logger = logger;
        }

        #endregion
        /// <summary>
        /// GetAsync
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ResponseData<UserModel>> GetAsync(Guid id)
        {
            ResponseData<UserModel> result = new ResponseData<UserModel>();
            try
            {
                // Blocks on the Identity calls through Result. If the id matches no user, the
                // later steps fail and the catch block reports the exception message.
                var user = _userManager.FindByIdAsync(id.ToString()).Result;
                var roles = _userManager.GetRolesAsync(user).Result;

                var model = user.ToType<UserModel>();

                // Only the first role returned is used. A user with no roles keeps the model's
                // default Role.
                if (roles.Count > 0)
                    model.Role = roles[0];

                result.Data = model;
                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// GetListAsync
        /// </summary>
        /// <param name="dtParam"></param>
        /// <returns></returns>
        public async Task<ResponseData<DataTableList<UserListModel>>> GetListAsync(DTParameters dtParam)
        {
            ResponseData<DataTableList<UserListModel>> result = new ResponseData<DataTableList<UserListModel>>();
            try
            {
                // The ToList right after the Where loads every non-deleted user and their roles
                // into memory. From here on, the search, sort, count and paging all run as LINQ to
                // Objects. Status is stored as a short and turned back into the enum through its
                // string form.
                IQueryable<UserListModel> query = _context.AspNetUsers.Include(w => w.AspNetUserRoles).ThenInclude(w => w.Role).Where(x => x.Status != Convert.ToInt16(Status.Deleted)).ToList()
                                                           .Select(x => new UserListModel()
                                                           {
                                                               Id = x.Id,
                                                               FirstName = x.FirstName,
                                                               LastName = x.LastName,
                                                               Role = x.AspNetUserRoles.Select(y => y.Role.Name).FirstOrDefault(),
                                                               Status = (Status)Enum.Parse(typeof(Status), x.Status.ToString())
                                                           }).ToList().AsQueryable();

                if (dtParam.Search != null && !string.IsNullOrEmpty(dtParam.Search.Value))
                {
                    // The trimmed, lower-cased term is written back into dtParam.Search.Value, so
                    // the caller's object is changed too. Null names and roles are matched as
                    // empty strings, so they never match a non-empty term.
                    dtParam.Search.Value = dtParam.Search.Value.Trim().ToLower();
                    query = query.Where(x => (x.FirstName ?? "").ToLower().Contains(dtParam.Search.Value) ||
                                             (x.LastName ?? "").ToLower().Contains(dtParam.Search.Value) ||
                                             (x.Role ?? "").ToLower().Contains(dtParam.Search.Value)
                                    );
                }
                // Sorting runs after the search filter and before paging, so each page is cut from
                // the sorted, filtered rows.
                query = FieldSortingUtility.EntitySortByDatatableParam(query, dtParam, FieldSortingUtility.UserFieldSort);
                // This counts the rows left after the search but before paging.
                var recordsTotal = query.Count();
                var page = new PagedResult<UserListModel>();
                // The grid sends a zero-based page index, and GetPaged receives it one-based.
                // Index 0 becomes page 1 and index 2 becomes page 3.
                page = query.GetPaged(dtParam.PageIndex == 0 ? 1 : dtParam.PageIndex + 1, dtParam.Length);
                result.Data = new DataTableList<UserListModel>()
                {
                    draw = dtParam.Draw,
                    recordsFiltered = page.RowCount,
                    recordsTotal = recordsTotal,
                    data = page.Results.AsEnumerable()
                };

                result.Status = true;
                result.Message = Messages.Success;
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, "Error User GetList");
            }

            return result;
        }

        /// <summary>
        /// UpsertAsync
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData<UserModel> UpsertAsync(UserModel model)
        {
            ResponseData<UserModel> result = new ResponseData<UserModel>();

            try
            {
                // The email is passed as the user name because both create and update set UserName
                // to the email. A Status of true means a conflicting live account exists.
                var isUserExist = IsUserExist(model.Email, model.Id);
                if (!isUserExist.Status)
                {
                    var entity = model.ToType<ApplicationUser>();
                    // Identity looks users up by the normalized fields, so they are rebuilt here
                    // with ToUpper from the incoming email.
                    entity.NormalizedEmail = entity.Email.ToUpper();
                    entity.UserName = entity.Email;
                    entity.NormalizedUserName = entity.UserName.ToUpper();

                    if (entity != null)
                    {
                        if (!string.IsNullOrEmpty(model.Id))
                        {
                            // This loads the tracked user. Only the fields assigned below are
                            // copied, so the stored password hash, security stamp and other
                            // columns stay as they are.
                            var data = _userManager.FindByIdAsync(model.Id).Result;

                            if (data != null)
                            {
                                data.FirstName = entity.FirstName;
                                data.LastName = entity.LastName;
                                data.PhoneNumber = entity.PhoneNumber;
                                data.Status = entity.Status;
                                data.Email = entity.Email;
                                data.NormalizedEmail = entity.NormalizedEmail;
                                data.UserName = entity.UserName;
                                data.NormalizedUserName = entity.NormalizedUserName;
                                // UpdatedOn is taken from the model, while UpdatedBy always comes
                                // from the current user.
                                data.UpdatedOn = model.UpdatedOn;
                                data.UpdatedBy = _currentUserService.UserId;
                            }
                            else
                            {
                                throw new Exception(Messages.NoRecordFound);
                            }

                            // A null password keeps the stored hash. Otherwise it is reset through
                            // Identity, which checks the password rules and renews the security
                            // stamp; a refused password stops the update before anything is saved.
                            var userResult = model.Password == null ? IdentityResult.Success
                                : _userManager.ResetPasswordAsync(data, _userManager.GeneratePasswordResetTokenAsync(data).Result, model.Password).Result;

                            if (userResult.Succeeded)
                                userResult = _userManager.UpdateAsync(data).Result;

                            if (userResult.Succeeded)
                            {
                                // The new role is added before the other roles are removed, so the
                                // account ends with a single role, and a role that can't be added
                                // leaves the old ones in place. GetAsync reads only the first role.
                                if (model.Role != null)
                                {
                                    var userRoles = _userManager.GetRolesAsync(data).Result;
                                    if (!userRoles.Contains(model.Role, StringComparer.OrdinalIgnoreCase))
                                        userResult = _userManager.AddToRoleAsync(data, model.Role).Result;

                                    if (userResult.Succeeded)
                                        userResult = _userManager.RemoveFromRolesAsync(data, userRoles.Where(x => !string.Equals(x, model.Role, StringComparison.OrdinalIgnoreCase))).Result;
                                }

                                result.Status = userResult.Succeeded;
                                result.Message = userResult.Succeeded ? Messages.Success : string.Join(',', userResult.Errors.Select(x => x.Description));
                                // The returned data is mapped from the incoming values, not from
                                // the reloaded stored user.
                                result.Data = entity.ToType<UserModel>();
                            }
                            else
                            {
                                result.Status = false;
                                result.Message = string.Join(',', userResult.Errors.Select(x => x.Description));
                            }
                        }
                        else
                        {
                            // New accounts are marked as confirmed, so no confirmation step is
                            // needed. CreateAsync hashes model.Password and applies Identity's
                            // password and user validation.
                            entity.EmailConfirmed = true;
                            var useResult = _userManager.CreateAsync(entity, model.Password).Result;

                            if (useResult.Succeeded)
                            {
                                // The new user is looked up again by email before the role is
                                // assigned. If AddToRoleAsync then fails, the account stays
                                // created and only the Status reports the failure.
                                var user = _userManager.Users.Where(x => x.Email == entity.Email).FirstOrDefault();
                                useResult = _userManager.AddToRoleAsync(user, model.Role).Result;

                                result.Status = useResult.Succeeded;
                                result.Message = useResult.Succeeded ? Messages.Success : string.Join(',', useResult.Errors.Select(x => x.Description));
                                result.Data = entity.ToType<UserModel>();
                            }
                            else
                            {
                                result.Status = false;
                                result.Message = string.Join(',', useResult.Errors.Select(x => x.Description));
                            }
                        }
                    }
                    else
                    {
                        result.Status = false;
                        result.Message = Messages.Error;
                    }
                }
                else
                {
                    result.Status = false;
                    result.Message = string.Format(Messages.AlreadyExist, model.Email);
                }
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// DeleteAsync
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ResponseStatus> DeleteAsync(Guid id)
        {
            var result = new ResponseStatus();

            try
            {
                // The user is loaded through the context rather than UserManager, so
                // SaveChangesAsync below writes the changes directly. No Identity validation runs
                // and the security stamp is not renewed.
                var cityToDelete = await _context.AspNetUsers.FirstOrDefaultAsync(w => w.Id == id.ToString());

                if (cityToDelete == null)
                {
                    throw new Exception(Messages.NoRecordFound);
                }
                else
                {
                    cityToDelete.Status = Convert.ToInt16(Status.Deleted);
                    var appendText = "_deleted_" + id.ToString("N") + "__";

                    if (cityToDelete.Email != null)
                    {
                        cityToDelete.Email = appendText + cityToDelete.Email;
                        // The normalized value is rebuilt from the prefixed email, so Identity
                        // lookups by the original address no longer find this row. A new account
                        // can then use that email.
                        cityToDelete.NormalizedEmail = cityToDelete.Email.ToUpper();
                    }

                    if (cityToDelete.UserName != null)
                    {
                        cityToDelete.UserName = appendText + cityToDelete.UserName;
                        cityToDelete.NormalizedUserName = cityToDelete.UserName.ToUpper();
                    }

                    cityToDelete.UpdatedBy = _currentUserService.UserId;
                    cityToDelete.UpdatedOn = DateTime.UtcNow;

                    // A null email or user name is left without a prefix. The row itself is kept
                    // and only marked Deleted.
                    await _context.SaveChangesAsync();

                    result.Status = true;
                    result.Message = string.Format(Messages.Deleted, "User");
                }

            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Returns Status true when a non-deleted user other than userId already has userName, and
        /// its Message is then Success. An exception gives Status false, which UpsertAsync reads as
        /// no match.
        /// </summary>
        private ResponseStatus IsUserExist(string userName, string userId)
        {
            var result = new ResponseStatus();

            try
            {

                // With an id, as in an update, the account's own row is excluded so it can keep
                // its current email. Without one, as in a create, any live row with that user name
                // counts.
                if (!string.IsNullOrEmpty(userId))
                {
                    result.Status = _context.AspNetUsers.Any(x => x.UserName.Equals(userName)
                                                                  && x.Id != userId && x.Status != Convert.ToInt16(Status.Deleted));
                    result.Message = result.Status ? Messages.Success : Messages.Error;
                }
                else
                {
                    result.Status = _context.AspNetUsers.Any(x => x.UserName.Equals(userName)
                                                                  && x.Status != Convert.ToInt16(Status.Deleted));
                    result.Message = result.Status ? Messages.Success : Messages.Error;
                }
            }
            catch (Exception ex)
            {
                result.Status = false;
                result.Message = ex.Message;
                _logger.LogError(ex, ex.Message);
            }
            return result;
        }
    }
}
