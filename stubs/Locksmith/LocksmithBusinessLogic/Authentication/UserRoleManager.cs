// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Authentication), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace LocksmithBusinessLogic.Authentication
{
    /// <summary>
    /// Permissions of the role claims that sign-in issues ("Administrator", "Guest").
    /// </summary>
    public static class UserRoleManager
    {
        // Rule: "Guest" gets the permissions whose names grant reading or plain access (ReadOnly,
        // UserRead, AnyUser, LocksmithAccess, CheckSoftwarePermissionAssigment); names that create,
        // administer or reveal the installation (CREATE_DEVICE, AdminBminsight, GetProductInfo, ...)
        // stay with "Administrator", who gets every value but NoPermission.
        private static readonly PermissionsType[] GuestPermissions =
        {
            PermissionsType.ReadOnly,
            PermissionsType.UserRead,
            PermissionsType.AnyUser,
            PermissionsType.LocksmithAccess,
            PermissionsType.CheckSoftwarePermissionAssigment
        };

        public static IList<PermissionsType> getPermissions(string role)
        {
            if (role == "Administrator")
            {
                return Enum.GetValues(typeof(PermissionsType)).Cast<PermissionsType>()
                    .Where(p => p != PermissionsType.NoPermission).ToList();
            }

            if (role == "Guest")
            {
                return GuestPermissions.ToList();
            }

            return new List<PermissionsType>();
        }
    }
}
