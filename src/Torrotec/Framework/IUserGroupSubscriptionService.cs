using System;
using System.Collections.Generic;

namespace Torrotec.Framework
{
    /// <summary>
    /// Stores which groups each cached user belongs to.
    /// </summary>
    public interface IUserGroupSubscriptionService
    {
        void SubscribeToGroups(Guid userId, IEnumerable<Guid> groupIds);

        void SubscribeToGroup(Guid userId, Guid groupId);

        void UnsubscribeAll(Guid userId);

        IEnumerable<GroupSubscription> Subscriptions(Guid userId);
    }
}
