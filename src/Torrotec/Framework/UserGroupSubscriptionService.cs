/*
 * Adds and removes a user's group subscriptions in UserContext. Both subscribe methods build the
 * new row through GetGroupSubscription. It throws when the group or user id is not found and
 * returns null when the pair is already subscribed, so repeats are skipped instead of duplicated.
 * Every change method ends with one SaveChanges call. The unsubscribe methods delete all matching
 * rows, and still save when none match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrotec.Framework
{
    /// <summary>
    /// Service to manage User Group Subscriptions.
    /// </summary>
    public class UserGroupSubscriptionService : IUserGroupSubscriptionService
    {
        private UserContext userContext;

        public UserGroupSubscriptionService(UserContext userContext)
        {
            this.userContext = userContext;
        }

        /// <summary>
        /// One save covers the whole batch; if a missing group or user throws partway through, the
        /// subscriptions added earlier in the loop are not saved by this call.
        /// </summary>
        public void SubscribeToGroups(Guid userId, IEnumerable<Guid> groupIds)
        {
            foreach (Guid groupId in groupIds)
            {
                GroupSubscription groupSubscription = GetGroupSubscription(userId, groupId);

                if (groupSubscription == null)
                {
                    continue;
                }

                userContext.GroupSubscriptions.Add(groupSubscription);
            }

            userContext.SaveChanges();
        }

        public void SubscribeToGroup(Guid userId, Guid groupId)
        {
            GroupSubscription groupSubscription = GetGroupSubscription(userId, groupId);

            if (groupSubscription == null)
            {
                return;
            }

            userContext.GroupSubscriptions.Add(groupSubscription);
            userContext.SaveChanges();
        }

        /// <summary>
        /// The returned entity carries both the ids and the loaded User and Group objects, with a
        /// freshly generated Id.
        /// </summary>
        private GroupSubscription GetGroupSubscription(Guid userId, Guid groupId)
        {
            Group group = userContext.Groups.Find(groupId);

            if (group == null)
            {
                throw new Exception("Group not found");
            }

            User user = userContext.Users.Find(userId);

            if (user == null)
            {
                throw new Exception("User not found");
            }

            GroupSubscription existing = userContext.GroupSubscriptions
                .SelectWhere(" WHERE GroupId == ? & UserId == ?", groupId, userId)
                .FirstOrDefault();

            if (existing != null)
            {
                return null;
            }

            return new GroupSubscription
            {
                Id = Guid.NewGuid(),
                UserId = userId,
                User = user,
                GroupId = groupId,
                Group = group
            };
        }

        public void UnsubscribeFromGroup(Guid userId, Guid groupId)
        {
            // Removes every row for the pair, including any duplicates; an empty result removes
            // nothing.
            IEnumerable<GroupSubscription> groupSubscription = userContext.GroupSubscriptions.SelectWhere(" WHERE GroupId == ? & UserId == ?", groupId, userId);

            userContext.GroupSubscriptions.RemoveRange(groupSubscription);
            userContext.SaveChanges();
        }

        public void UnsubscribeAll(Guid userId)
        {
            IEnumerable<GroupSubscription> groupSubscriptions = userContext.GroupSubscriptions.SelectWhere(" WHERE UserId == ?", userId);

            userContext.GroupSubscriptions.RemoveRange(groupSubscriptions);
            userContext.SaveChanges();
        }

        public IEnumerable<GroupSubscription> Subscriptions(Guid userId)
        {
            // Returns the query result directly, filtered only by user id.
            return userContext.GroupSubscriptions.SelectWhere(" WHERE UserId == ?", userId);
        }
    }
}
